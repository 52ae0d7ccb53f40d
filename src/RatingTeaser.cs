/*
 * Shows a rating prompt in its own scene. ShowTeaser records the current node name, clears the
 * SystemGUI state stack, logs an event and loads the teaser scene; OnGUI then draws the teaser
 * text with Not Now and Rate buttons. Not Now or Escape loads the recorded scene again. ShowTeaser
 * acts only while an instance exists, set in Awake and cleared in OnDestroy.
 */
using UnityEngine;

[AddComponentMenu("GUI/RatingTeaser")]
public class RatingTeaser : MonoBehaviour
{
    #region Constants
    [Localizable]
    public const string kNotNowText = "Not Now";

    [Localizable]
	public const string kRateText = "Rate";

	protected const string kAdapterClass = "com.torreno.primate.BFGLibAdapter";
	protected const string kAdapterMethod = "setCallbackNames";
    #endregion

    #region Member Variables and Properties
	protected static RatingTeaser m_instance;

    /// <summary>
    /// Kept static so the flag and the return scene survive the scene load that ShowTeaser starts.
    /// </summary>
    protected static bool Showing { get; set; }
    protected static string ReturnScene { get; set; }
	
    public TaggedText m_teaserText;
    public GUISkin m_skin;
    public Rect m_boxRect;
    public string m_teaserScene;
    #endregion

    #region Static Public Interface
    public static void ShowTeaser()
    {
        if(m_instance != null)
        {
            ReturnScene = Node.CurrentNode.NodeName;
            SystemGUI.SetStateStack(new string[0]);
            Showing = true;
			BFGLib.FlurryEvent("Rating teaser");
            SceneLoader.LoadSceneThroughWhite(m_instance.m_teaserScene);
        }
    }
    #endregion

    #region Monobehaviour and Handler Methods
    protected void Awake()
    {
        // The latest instance to wake replaces any earlier one.
        m_instance = this;
    }

    protected void OnDestroy()
    {
        m_instance = null;
    }

    protected virtual void Update()
    {
        if(Showing && Input.GetKeyDown(KeyCode.Escape))
        {
            StopShowing();
        }
    }

    protected void OnGUI()
    {
        if(!Showing) return;

        GUI.skin = m_skin;
        GUI.matrix = Screenx.AdjustedMatrix;

        GUILayout.BeginArea(m_boxRect, GUI.skin.box);

        GUILayout.Label(LocalText.Get(m_teaserText.text));
        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        
        // Each button is at least a third of the box width, so the two buttons, split by flexible
        // space, sit at opposite edges of one row.
        if(GUILayout.Button(LocalText.Get(kNotNowText), GUILayout.MinWidth(m_boxRect.width/3)))
        {
			BFGLib.LogRateMainMenuCanceled();
            StopShowing();
        }

        GUILayout.FlexibleSpace();
        
        if(GUILayout.Button(LocalText.Get(kRateText), GUILayout.MinWidth(m_boxRect.width/3)))
        {
        }

        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }
    #endregion

    // Helper methods
    protected void StopShowing()
    {
        Showing = false;
        SceneLoader.LoadSceneThroughWhite(ReturnScene);
    }

	#region External Callbacks

	//called from androids AdapterClass to show teaser
	public void AndroidShowTeaser(string unused)
	{
		ShowTeaser();
	}
	#endregion
}
