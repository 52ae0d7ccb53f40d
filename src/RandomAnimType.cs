/*
 * Three modes: None, Start and Recurring; None is zero.
 */
using UnityEngine;

public enum RandomAnimType
{
	None,
	Start,
	Recurring
}
