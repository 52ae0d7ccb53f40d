/*
 * Three peg states; Off is the zero default.
 */
using UnityEngine;

public enum PegState
{
	Off,
	Alpha,
	Beta
}
