/*
 * Declares one parameterless Skip method with no return value.
 */
using UnityEngine;

public interface ISkippable
{
	void Skip();
}
