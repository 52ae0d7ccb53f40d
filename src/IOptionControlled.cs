/*
 * Declares one parameterless OnOptionChange callback with no return value.
 */
using UnityEngine;

public interface IOptionControlled
{
	void OnOptionChange();
}
