using UnityEngine;
using System.Collections;

/// <summary>
/// Custom behaviour of one hidden object when found, on the object itself: a pickup sound in place
/// of the scene's finding sounds (none when the clip is empty), and/or an action queue that runs in
/// place of the standard fly-down, after which the object is hidden.
/// </summary>
[AddComponentMenu("Activity/Hidden Object Scene/Hidden Object On Found")]
public class HiddenObjectOnFound : MonoBehaviour
{
	public bool m_overridePickupSound;
	public AudioClip m_pickupSound;
	public ActionQueue m_onFoundQueue;

	public static bool CheckPickupSoundOverride(HiddenObject ho)
	{
		HiddenObjectOnFound onFound = ho.GetComponent<HiddenObjectOnFound>();
		return onFound != null && onFound.m_overridePickupSound;
	}

	public static AudioClip GetPickupSoundOverride(HiddenObject ho)
	{
		return ho.GetComponent<HiddenObjectOnFound>().m_pickupSound;
	}

	/// <summary>
	/// Whether the object has its own found sequence.
	/// </summary>
	public static bool Exists(HiddenObject ho)
	{
		HiddenObjectOnFound onFound = ho.GetComponent<HiddenObjectOnFound>();
		return onFound != null && onFound.m_onFoundQueue != null;
	}

	/// <summary>
	/// Runs the object's found sequence (on the queue's object); ends once it has and the object is
	/// hidden.
	/// </summary>
	public static Coroutine OnFound(HiddenObject ho)
	{
		HiddenObjectOnFound onFound = ho.GetComponent<HiddenObjectOnFound>();
		return onFound.m_onFoundQueue.StartCoroutine(onFound._OnFound());
	}

	protected IEnumerator _OnFound()
	{
		yield return m_onFoundQueue.StartActionQueue();
		gameObject.active = false;
	}
}
