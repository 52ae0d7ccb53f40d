/*
 * Eight transition kinds: NONE first, then surfaces such as dirt and stone.
 */
using UnityEngine;

public enum TransitionType
{
	NONE,
	DIRT,
	GRASS,
	GROUND,
	LEAVES,
	STONE,
	WOODFLOOR,
	TOYBOX
}
