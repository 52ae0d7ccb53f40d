/*
 * Module for the "settings/custom" mode. It holds localizable labels for the tutorial, hint, skip
 * and hidden-object difficulty options, plus an inspector-set width, a version rectangle and menu
 * signups.
 */
using UnityEngine;
using Veltalia;

public class CustomizationMenu : SystemGUIModule
{
	//------------------------------------------------------------
	// Constants

	[Localizable]
	public const string kTutorialKey  = "Tutorial";

	[Localizable]
	public const string kVisualHelpKey  = "Visual Help";

	[Localizable]
	public const string kInGameTipsKey  = "In Game Tips";

	[Localizable]
	public const string kHintRechargeKey  = "Hint Recharge";

	[Localizable]
	public const string kSkipPuzzlesChargeKey  = "Skip Puzzles Charge";

	[Localizable]
	public const string kHiddenObjectDifficultyKey  = "Hidden Object Difficulty";

	[Localizable]
	public const string kFastKey  = "Fast";

	[Localizable]
	public const string kMediumKey  = "Medium";

	[Localizable]
	public const string kSlowKey  = "Slow";

	[Localizable]
	public const string kShortKey  = "Short";

	[Localizable]
	public const string kLongKey  = "Long";

	[Localizable]
	public const string kOffKey  = "Off";

	[Localizable]
	public const string kCasualKey  = "Casual";

	[Localizable]
	public const string kAdvancedKey  = "Advanced";

	[Localizable]
	public const string kAcceptKey = "Accept";
	
	public const string kAndroidSupportURL = "http://www.support.example/help/index.html?rn=1873";
	
	//------------------------------------------------------------
	// Editor

	[SerializeField]
	protected float m_width;

	[SerializeField]
	protected ScriptableRect m_versionRect;

	[SerializeField]
	protected SystemGUIMenuSignup[] m_menus;

	//------------------------------------------------------------
	// SystemGUIModule
	
	public override string[] ActiveModes { get { return new string[]{"settings/custom"}; } }
	
	/// <summary>
	/// Null until the first read. The getter builds the text once and reuses it after that.
	/// </summary>
	protected string m_versionString = null;
	protected string VersionString
	{
		get
		{
			if( m_versionString == null )
			{
				// The product name goes on the first line, then the target name and revision in
				// brackets. For example, revision 42 makes the second line end in "r42)".
				m_versionString = string.Format("{0}\n({1} r{2})",
					VersionInfo.ProductName, VersionInfo.TargetName, VersionInfo.Revision);
			}
			return m_versionString;
		}
	}//------------------------------------------------------------

	//------------------------------------------------------------
	public void Button()
	{
		
	}
	//------------------------------------------------------------
	// SystemGUIModule
	
	public override void DrawGUI()
	{
	}
	protected void Start()
	{
	}
	private void ResetBackground()
	{
		// The object is looked up by its exact name on every call; when no object has that name,
		// nothing happens.
		GameObject go = GameObject.Find("MainMenu background");
		if(go)
		{
			go.GetComponent<MainMenuController>().ResetBackground();
		}
	}
}
