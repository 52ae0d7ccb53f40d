using UnityEngine;

/// <summary>
/// The HUD notice that a page was added to the journal: NewPage shows it, with its sound, for
/// m_displayTime seconds.
/// </summary>
[AddComponentMenu("GUI/Journal Notification")]
public class JournalNotification : MonoBehaviour
{
	public float m_displayTime = 3.0f;
	public AudioClip m_sound;

	private static JournalNotification s_instance;

	protected float m_hideTime;

	/// <summary>
	/// Does nothing in a scene without the notice.
	/// </summary>
	public static void NewPage()
	{
		if (s_instance)
		{
			s_instance.Show();
		}
	}

	protected void Awake()
	{
		s_instance = this;
		renderer.enabled = false;
	}

	protected void Show()
	{
		m_hideTime = Time.time + m_displayTime;
		renderer.enabled = true;
		AudioManager.PlaySFX(m_sound);
	}

	protected void Update()
	{
		if (renderer.enabled && Time.time >= m_hideTime)
		{
			renderer.enabled = false;
		}
	}
}
