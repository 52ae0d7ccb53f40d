/*
 * Three requirement levels; None is the zero default.
 */
using UnityEngine;

public enum ProfileLockRequirement
{
	None,
	Requires,
	Consumes
}
