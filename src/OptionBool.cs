using UnityEngine;

/// <summary>
/// A product option such as "full version" or "collector's edition" (an asset; off unless set).
/// m_layer says where the value lives: Build, fixed in the asset; Global, in the player prefs;
/// Profile, in the player prefs under the current profile's name. Setting it tells OptionManager.
/// </summary>
public class OptionBool : ScriptableObject
{
	public OptionLayer m_layer = OptionLayer.Build;
	[SerializeField]
	protected bool m_value;

	public bool Value
	{
		get { return m_layer == OptionLayer.Build ? m_value : PlayerPrefs.GetInt(PrefsKey, m_value ? 1 : 0) != 0; }
		set
		{
			if (m_layer == OptionLayer.Build) m_value = value;
			else PlayerPrefs.SetInt(PrefsKey, value ? 1 : 0);
			OptionManager.NotifySubscribers(this);
		}
	}

	protected string PrefsKey
	{
		get
		{
			UserProfile p = m_layer == OptionLayer.Profile ? ProfileManager.CurrentProfile : null;
			return "Option." + (p != null ? p.Name + "." : "") + name;
		}
	}
}
