/*
 * Flips a StateBool on each press, playing an optional sound and setting a 0.3 second crossfade
 * first.
 */
using UnityEngine;

public class LeverInput : MonoBehaviour
{
	public StateBool LeverBool;
	public AudioClip m_sfx;
	
	private void OnInputDown()
	{
		if (m_sfx != null)
		{
			AudioManager.PlaySFX (m_sfx);
		}

		if (LeverBool.Value)
		{
			Appearance.CrossfadeTime = 0.3f;
			LeverBool.Value = false;
		}
		else
		{
			Appearance.CrossfadeTime = 0.3f;
			LeverBool.Value = true;
		}
	}
}
