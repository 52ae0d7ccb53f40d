/*
 * When a drag ends, each child piece checks for locking, then the children are detached before the
 * puzzle re-sorts and saves.
 */
using UnityEngine;

[RequireComponent(typeof(Draggable))]
[AddComponentMenu("Activity/Jigsaw/Dragging Manager")]
public class JigsawPieceDragger : MonoBehaviour
{
	public JigsawPuzzle ParentPuzzle
	{
		get;
		set;
	}

	public void OnDragEnded()
	{
		foreach (JigsawPiece piece in GetComponentsInChildren<JigsawPiece>())
		{
			piece.OnDragEnded();
		}
		transform.DetachChildren();
		ParentPuzzle.SortPieces();
		ParentPuzzle.SaveState();
	}
}
