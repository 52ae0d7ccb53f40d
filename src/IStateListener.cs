/*
 * Declares one parameterless OnStateChange callback with no return value.
 */
using UnityEngine;

public interface IStateListener 
{
	void OnStateChange();
}
