/*
 * Same single OnOptionChange callback as IOptionControlled, as a separate type.
 */
using UnityEngine;

public interface IOptionListener
{
	void OnOptionChange();
}
