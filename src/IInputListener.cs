/*
 * Void up, down and drag input callbacks; IManagedInput adds a priority, a wants-input flag and a
 * bool up handler.
 */
using UnityEngine;


public interface IInputListener
{
	void InputUp(Vector2 inputPosition, GameObject hitObject);
	void InputDown(Vector2 inputPosition, GameObject hitObject);
	void InputDrag(Vector2 inputPosition, GameObject hitObject);
}

public interface IManagedInput
{
	int Priority { get; }

	bool WantsInput { get; }

	bool OnManagedInputUp();
}
