using UnityEngine;
using System;

/// <summary>
/// Holds inspector attributes of the MetaState system. (Not MetaState: the lower-case s is part of
/// the name the callers use.)
/// </summary>
public static class Metastate
{
	/// <summary>
	/// Marks an array with one entry per MetaState state, so the inspector keeps it in step with
	/// the controller's states.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class MetastateInfoAttribute : Attribute
	{
	}
}
