/*
 * Fifteen interaction kinds: four move directions, then inspect, pick-up and named actions.
 */
using UnityEngine;

public enum InteractionType
{
	MoveUp,
	MoveDown,
	MoveLeft,
	MoveRight,
	Inspect,
	PickUp,
	Curious,
	Gears,
	Flute,
	Dialog,
	GoodWand,
	BadWand,
	GreenFairy,
	PurpleFairy,
	OrangeDairy
}
