using UnityEngine;

/// <summary>
/// Launches an action queue when prompted. A prompt that comes while an item presentation is
/// on screen is held until the presentation has ended (ItemPresentation then calls OnGetItem).
/// </summary>
[AddComponentMenu("Action/Promptable Launcher")]
public class PromptableLauncher : MonoBehaviour
{
	public ActionQueue m_actionQueue;

	protected bool m_prompted;

	public void Prompt()
	{
		m_prompted = true;
		if (ItemPresentation.IsRunning()) {
			ItemPresentation.RegisterPromptLauncher(this);
		} else {
			Launch();
		}
	}

	/// <summary>
	/// Called at the end of every item presentation once registered; launches only a held prompt.
	/// </summary>
	public void OnGetItem()
	{
		if (m_prompted) {
			Launch();
		}
	}

	protected void Launch()
	{
		m_prompted = false;
		m_actionQueue.StartActionQueue();
	}
}
