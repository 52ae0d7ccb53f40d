/*
 * Four wand actions: start, reset, drop and use, valued 0 to 3.
 */
using UnityEngine;

public enum WandActionType
{
	StartWand,
	ResetWand,
	DropWand,
	UseWand
}
