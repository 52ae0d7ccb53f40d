using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Activity/Jigsaw/Puzzle Piece")]
public class JigsawPiece : MonoBehaviour
{
	public InventoryItem m_item;
	public StateInt m_itemConsumedCountVar;

	/// <summary>
	/// Has the piece shown up yet? It is instantiated before then (but disabled) because of clusterization.
	/// </summary>
	public bool Placed
	{
		get
		{
			return m_placed;
		}
		set
		{
			m_placed = value;
			if (m_placed)
			{
				// A placed piece is moved to the puzzle's loose-piece depth and made clickable and
				// visible; placing also re-sorts the pieces.
				transform.position = new Vector3(transform.position.x, transform.position.y, ParentPuzzle.m_loosePieceZ);
				Layer.SetLayerRecursive(gameObject, Layer.GetDefault(gameObject));
				foreach (Renderer rend in GetComponentsInChildren<Renderer>())
					rend.enabled = true;
				Timestamp = Time.time;
				ParentPuzzle.SortPieces();
			}
			else
			{
				Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject));
				foreach (Renderer rend in GetComponentsInChildren<Renderer>())
					rend.enabled = false;
			}
		}
	}
	protected bool m_placed;

	public bool AbsoluteInPlace
	{
		get
		{
			// True once the cluster's root has locked to itself, which happens only when the root
			// has reached its goal.
			return ClusterRoot.LockedTo == ClusterRoot;
		}
	}

	/// <summary>
	/// The piece it is locked to, null if not locked.
	/// </summary>
	public JigsawPiece LockedTo
	{
		get;
		protected set;
	}

	/// <summary>
	/// The puzzle this belongs to.
	/// </summary>
	public JigsawPuzzle ParentPuzzle
	{
		get;
		set;
	}

	/// <summary>
	/// How recently was this placed for sorting purposes (calculated)
	/// </summary>
	public float Timestamp
	{
		get;
		set;
	}

	/// <summary>
	/// Is this part of an assembly with others not locked to it off in the water?
	/// </summary>
	public bool FloatingAssembly
	{
		get;
		set;
	}

	/// <summary>
	/// Is this part of an assembly with a consistent non-rotated offset from the first? (all in right position)
	/// </summary>
	public bool AbsoluteAssembly
	{
		get;
		set;
	}

	/// <summary>
	/// The index of the piece in the puzzle's piece array
	/// </summary>
	public int Index
	{
		get;
		set;
	}

	/// <summary>
	/// Whether or not to show this if it is lockedIn
	/// </summary>
	public bool isLockedIn = false;

	/// <summary>
	/// The root transform of the piece cluster this belongs to.
	/// </summary>
	public JigsawPiece ClusterRoot
	{
		// Follows LockedTo up to the root, which locks to itself or to nothing, and re-parents
		// this piece under the root as it goes.
		get
		{
			JigsawPiece root = this;
			if (root.LockedTo != this && root.LockedTo != null)
				root = root.LockedTo.ClusterRoot;

			if (root != this && transform.parent != root.transform)
				transform.parent = root.transform;

			return root;
		}
	}

	/// <summary>
	/// How many pieces are in the cluster.
	/// </summary>
	public int ClusterSize
	{
		get
		{
			return m_clusterSize;
		}
		set
		{
			m_clusterSize = value;
		}
	}

	[SerializeField]
	protected Vector2 m_goalPoint; // The local coordinates this prefers to be at
	protected bool m_locked;
	public JigsawPiece[] m_joinsWith = new JigsawPiece[0];

	protected float m_threshold = 24f; // Game units it can be off by before locking
	protected int m_clusterSize = 1;

	public Vector2 GoalPoint
	{
		get
		{
			if (ParentPuzzle.m_finalPieceParent != null)
			{
				Transform parent = ParentPuzzle.m_finalPieceParent.transform;
				// Goal is turned into an offset relative to the final parent's position, so it
				// follows that parent's rotation and scale but not where it sits.
				return parent.TransformPoint(m_goalPoint) - parent.position;
			}
			return m_goalPoint;
		}
		protected set
		{
			m_goalPoint = value;
		}
	}

	public void OnInputDown(Vector2 position)
	{
		if (!AbsoluteInPlace)
		{
			ParentPuzzle.Drag(this, position);
		}
	}

	public void OnDragEnded()
	{
		CheckProximity();
		ParentPuzzle.SortPieces();
	}

	[ContextMenu("Anchor Goal Here")]
	public void SetGoalAtCurrent()
	{
		if (transform.parent == null)
		{
			m_goalPoint = new Vector2(transform.position.x, transform.position.y);
		}
		else
		{
			// Stores the local point shifted by the parent's position, the reverse of the
			// GoalPoint getter's subtraction only when the parent has no rotation or scale.
			m_goalPoint = transform.parent.InverseTransformPoint(transform.position) + transform.parent.position;
		}
	}

	/// <summary>
	/// Checks our proximity to an assembled or locked down piece to see if we should lock on.
	/// </summary>
	public void CheckProximity()
	{
		if (FloatingAssembly)
		{
			bool foundOne = false;
			for (int i = 0; i < m_joinsWith.Length; i++)
			{
				if (m_joinsWith[i].Placed)
				{
					// Two pieces join when their gap differs from the gap between their goals by
					// under m_threshold (24) units; e.g. goals 100 apart and pieces 110 apart, off
					// by 10, will join.
					Vector2 goalDistance = GoalPoint - m_joinsWith[i].GoalPoint;
					Vector2 actualDistance = transform.position - m_joinsWith[i].transform.position;
					if ((goalDistance - actualDistance).magnitude < m_threshold)
					{
						JigsawPiece newRoot = m_joinsWith[i].ClusterRoot;
						JigsawPiece oldRoot = ClusterRoot;
						if (newRoot != oldRoot) //if we are not already in the right cluster
						{
							// Locks the whole old cluster by its root, so every piece in it
							// follows under the new root.
							oldRoot.LockTo(newRoot);
							foundOne = true; 
						}
					}
				}
			}
			if (foundOne)
			{
				ParentPuzzle.CorrectPlacementSFX();
				ParentPuzzle.CheckCompleted();
			}
		}
		// Only a cluster root near its own goal locks down in place; a non-root checks only for
		// joining.
		if (AbsoluteAssembly && ClusterRoot == this)
		{
			if ((GoalPoint - new Vector2(transform.position.x, transform.position.y)).magnitude < m_threshold)
			{
				isLockedIn = true;
				ParentPuzzle.CorrectPlacementSFX();
				LockTo(this);
				ParentPuzzle.CheckCompleted();
			}
		}
	}

	public void MoveToGoalPoint()
	{
		transform.position = new Vector3(GoalPoint.x, GoalPoint.y, transform.position.z);
	}

	public void LockTo(JigsawPiece jp)
	{
		if (jp == this)
		{
			MoveToGoalPoint();
		}
		else if (jp != null)
		{
			// Always merges into the other cluster's root, adding its size; the newest timestamp
			// is kept for sorting.
			jp = jp.ClusterRoot;
			jp.ClusterSize += this.ClusterSize;
			jp.Timestamp = Mathf.Max(Timestamp, jp.Timestamp);
			transform.parent = jp.transform;
			// Snaps into place using the goal gap, so a join removes the small error that the
			// threshold allowed.
			transform.position = jp.transform.position + (Vector3)(GoalPoint - jp.GoalPoint);
		}
		LockedTo = jp;
	}

	public Coroutine FlyToGoalPoint()
	{
		return StartCoroutine(FlyToGoalPointCoroutine());
	}

	protected IEnumerator FlyToGoalPointCoroutine()
	{
		Vector3 start = transform.position;
		Vector3 end = new Vector3(GoalPoint.x, GoalPoint.y, transform.position.z);
		// The flight takes about one second whatever the distance; t may stop short of 1, so
		// LockTo puts the piece exactly on its goal.
		for (float t = 0; t < 1; t += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(start, end, t);
			yield return 0;
		}
		LockTo(this);
		ParentPuzzle.SaveState();
	}
}
