/*
 * Declares one Rewind method taking a single bool named skipped.
 */
using UnityEngine;

public interface IRewindableAction
{
	void Rewind(bool skipped);
}
