using UnityEngine;

/// <summary>
/// The HUD's skip button for skippable sequences; the busy indicator steps aside while the pointer
/// is over it.
/// </summary>
[AddComponentMenu("GUI/Skip Button")]
public class SkipButton : MonoBehaviour
{
	private static SkipButton s_instance;

	public static bool IsHovered()
	{
		return s_instance && HybridInput.LastHovered == s_instance.gameObject;
	}

	protected void Awake()
	{
		s_instance = this;
	}
}
