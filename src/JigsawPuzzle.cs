using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Jigsaw minigame. A piece with an inventory item shows up (Placed) when the player uses that
/// item on m_catcher; pieces are dragged a cluster at a time through m_dragger, join each other
/// and lock onto their goals, and the puzzle completes when every piece is locked in place.
/// Progress is kept in m_state, one entry a piece, space separated: "x" not placed, "p" placed
/// and loose, otherwise the index of the piece it is locked to (its own: locked on its goal).
/// </summary>
[AddComponentMenu("Activity/Jigsaw/Puzzle")]
public class JigsawPuzzle : Puzzle, ICaughtItemUser
{
	public JigsawPiece[] m_pieces;
	public JigsawPieceDragger m_dragger;
	public ItemCatcher m_catcher;
	public StateString m_state;
	/// <summary>
	/// Goal points are offsets in this object's frame when it is set.
	/// </summary>
	public GameObject m_finalPieceParent;
	/// <summary>
	/// Depth of the bottom cluster; each later one lies m_sortStep nearer the camera.
	/// </summary>
	public float m_loosePieceZ = -900f;
	public float m_sortStep = 1f;
	public bool m_floatingAssembly = true;
	public bool m_absoluteAssembly = true;
	public AudioClip m_correctPlacementSFX;

	protected override void Start()
	{
		m_dragger.ParentPuzzle = this;
		if (m_catcher)
			m_catcher.User = this;
		for (int i = 0; i < m_pieces.Length; i++)
		{
			m_pieces[i].ParentPuzzle = this;
			m_pieces[i].Index = i;
			m_pieces[i].FloatingAssembly = m_floatingAssembly;
			m_pieces[i].AbsoluteAssembly = m_absoluteAssembly;
		}
		string[] saved = m_state.Value.Split(' ');
		for (int i = 0; i < m_pieces.Length; i++)
		{
			// Without a saved entry only the pieces that need no item are there.
			string entry = i < saved.Length ? saved[i] : string.Empty;
			m_pieces[i].Placed = entry != "x" && (entry != string.Empty || m_pieces[i].m_item == null);
			int lockedTo;
			if (int.TryParse(entry, out lockedTo))
			{
				m_pieces[i].isLockedIn = lockedTo == i;
				m_pieces[i].LockTo(m_pieces[lockedTo]);
			}
		}
		Active = !Array.TrueForAll(m_pieces, p => p.AbsoluteInPlace);
		base.Start();
	}

	/// <summary>
	/// Starts dragging the piece's cluster, on top of the others.
	/// </summary>
	public void Drag(JigsawPiece piece, Vector2 position)
	{
		JigsawPiece root = piece.ClusterRoot;
		root.Timestamp = Time.time;
		SortPieces();
		m_dragger.transform.position = root.transform.position;
		root.transform.parent = m_dragger.transform;
		m_dragger.GetComponent<Draggable>().OnInputDown(position);
	}

	/// <summary>
	/// Stacks the placed clusters in depth: locked ones at the bottom, loose ones by Timestamp with
	/// the newest nearest the camera.
	/// </summary>
	public void SortPieces()
	{
		List<JigsawPiece> roots = new List<JigsawPiece>(Array.FindAll(m_pieces, p => p.Placed && p.ClusterRoot == p));
		roots.Sort((a, b) => a.AbsoluteInPlace != b.AbsoluteInPlace ? (a.AbsoluteInPlace ? -1 : 1) : a.Timestamp.CompareTo(b.Timestamp));
		for (int i = 0; i < roots.Count; i++)
		{
			Vector3 position = roots[i].transform.position;
			roots[i].transform.position = new Vector3(position.x, position.y, m_loosePieceZ - i * m_sortStep);
		}
	}

	public void CorrectPlacementSFX()
	{
		if (m_correctPlacementSFX)
			AudioManager.PlaySFX(m_correctPlacementSFX);
	}

	public void CheckCompleted()
	{
		if (Array.TrueForAll(m_pieces, p => p.AbsoluteInPlace))
			StartCoroutine(OnCompleted());
	}

	public void SaveState()
	{
		string[] entries = new string[m_pieces.Length];
		for (int i = 0; i < m_pieces.Length; i++)
		{
			JigsawPiece piece = m_pieces[i];
			entries[i] = !piece.Placed ? "x" : piece.LockedTo == null ? "p" : piece.LockedTo.Index.ToString();
		}
		m_state.Value = string.Join(" ", entries);
	}

	public override bool HelpAvailable
	{
		get { return Array.Exists(m_pieces, p => p.Placed && !p.AbsoluteInPlace); }
	}

	/// <summary>
	/// Flies one loose cluster onto its goal.
	/// </summary>
	public override void OnHelpRequest()
	{
		StartCoroutine(FlyHome(Array.Find(m_pieces, p => p.Placed && !p.AbsoluteInPlace).ClusterRoot));
	}

	/// <summary>
	/// Places every piece and flies each loose cluster onto its goal; the last to land completes.
	/// </summary>
	public override void Skip()
	{
		foreach (JigsawPiece piece in m_pieces)
			if (!piece.Placed)
				piece.Placed = true;
		foreach (JigsawPiece piece in m_pieces)
			if (piece.ClusterRoot == piece && !piece.AbsoluteInPlace)
				StartCoroutine(FlyHome(piece));
	}

	private IEnumerator FlyHome(JigsawPiece root)
	{
		yield return root.FlyToGoalPoint();
		root.isLockedIn = true;
		CorrectPlacementSFX();
		CheckCompleted();
	}

	/// <summary>
	/// Places the first missing piece that wants the item.
	/// </summary>
	public bool ItemUsed(InventoryItem item)
	{
		JigsawPiece piece = Array.Find(m_pieces, p => !p.Placed && p.m_item == item);
		if (piece == null)
			return false;
		piece.Placed = true;
		if (piece.m_itemConsumedCountVar)
			piece.m_itemConsumedCountVar.Value++;
		SaveState();
		return true;
	}

	public List<InventoryItem> DesiredItems()
	{
		List<InventoryItem> items = new List<InventoryItem>();
		foreach (JigsawPiece piece in m_pieces)
			if (!piece.Placed && piece.m_item && !items.Contains(piece.m_item))
				items.Add(piece.m_item);
		return items;
	}
}
