/*
 * Input callbacks returning bool, each given the input position and hit object.
 */
using UnityEngine;


public interface IInputInterloper
{
	bool InputUp(Vector2 inputPosition, GameObject hitObject);
	bool InputDown(Vector2 inputPosition, GameObject hitObject);
	bool InputDrag(Vector2 inputPosition, GameObject hitObject);
}
