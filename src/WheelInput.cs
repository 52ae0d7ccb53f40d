/*
 * On first press, hides the wheel and starts an opening attempt.
 */
using UnityEngine;

public class WheelInput : MonoBehaviour
{
	public StretchController Controller;
	public StateBool Hidden;

	private void OnInputDown()
	{
		if (!Hidden.Value)
		{
			Hidden.Value = true;
			Controller.TryOpen();
		}
	}
}
