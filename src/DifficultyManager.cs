/*
 * Holds the gameplay settings: glint delay, hint recharge, minigame time, text clues, custom
 * cursor, tutorials, particle quality, extras unlock and a strat index. Each setting is a field on
 * a scene component and is reached through a static property that reads and writes the first
 * instance to run Awake, so no static accessor may be used before that. The numeric setters fall
 * back to the serialized default when a value lies outside its min–max range. Settings are saved
 * and loaded as "key=value" lines through the profile interfaces. Two serialized presets, default
 * and advanced, are compared field by field to report Casual, Advanced or Custom.
 */
using UnityEngine;
using System;

public class DifficultyManager : MonoBehaviour, IProfileDependent, IProfileData
{
    // Static data
    private static DifficultyManager s_instance;

    // Serialized data
	public bool m_isBFG = false;
    public float m_glintMin;
    public float m_glintMax;
    public float m_glintDefault;
    public float m_glintAdvanced;
        /// <summary>
        /// The current delay. InitDefaults and InitAdvanced write it directly; every other write
        /// goes through s_glintDelay, which checks the range.
        /// </summary>
        protected float m_glintDelay;

    public float m_hintMin;
    public float m_hintMax;
    public float m_hintDefault;
    public float m_hintAdvanced;
        protected float m_hintRecharge;

    public float m_minigameMin;
    public float m_minigameMax;
    public float m_minigameDefault;
    public float m_minigameAdvanced;
        protected float m_minigameTime;
	public bool m_textCluesDefault;
	public bool m_textCluesAdvanced;
	public SubtitledAudio[] m_altSubtitles;
        protected bool m_textClues;
        /// <summary>
        /// A rolling counter used by s_altSubtitle to step through m_altSubtitles.
        /// </summary>
        private static int s_fakeRandom = 0;

	public bool m_customCursorDefault;
	public bool m_customCursorAdvanced;
		protected bool m_customCursor;
	
		
	public bool m_tutorialsEnabledDefault;
	public bool m_tutorialsEnabledAdvanced;
		protected bool m_tutorialsEnabled;
	
	/// <summary>
	/// A 0–1 scale applied to particle emission rates; it is not saved with the profile.
	/// </summary>
	protected float m_quality = 1f;

    protected bool m_unlockedExtras;

    protected int m_stratIndex;

    public static bool s_isBFG { get { return s_instance.m_isBFG; } set { s_instance.m_isBFG = value; } }

    /// <summary>
    /// The range is returned as x = min and y = max; GlintController treats a delay equal to y as
    /// "periodic glints off".
    /// </summary>
    public static Vector2 s_glintRange { get { return new Vector2(s_instance.m_glintMin, s_instance.m_glintMax); } }
    public static float s_glintDelay
    {
        get { return s_instance.m_glintDelay; }
        set
        {
            // An out-of-range value is replaced by the default rather than moved to the nearest
            // bound: with min 5, max 30 and default 10, setting 40 stores 10.
            if (s_instance.m_glintMin <= value && value <= s_instance.m_glintMax)
                s_instance.m_glintDelay = value;
            else
                s_instance.m_glintDelay = s_instance.m_glintDefault;
        }
    }

    public static Vector2 s_hintRange { get { return new Vector2(s_instance.m_hintMin, s_instance.m_hintMax); } }
    public static float s_hintRecharge
    {
        get { return s_instance.m_hintRecharge; }
        set
        {
            if (s_instance.m_hintMin <= value && value <= s_instance.m_hintMax)
                s_instance.m_hintRecharge = value;
            else
                s_instance.m_hintRecharge = s_instance.m_hintDefault;
        }
    }

    public static Vector2 s_minigameRange { get { return new Vector2(s_instance.m_minigameMin, s_instance.m_minigameMax); } }
    public static float s_minigameTime
    {
        get { return s_instance.m_minigameTime; }
        set
        {
            if (s_instance.m_minigameMin <= value && value <= s_instance.m_minigameMax)
                s_instance.m_minigameTime = value;
            else
                s_instance.m_minigameTime = s_instance.m_minigameDefault;
        }
    }
	
	public static bool s_textClues
	{
		get { return s_instance.m_textClues; }
		set { s_instance.m_textClues = value; }
	}
	
	public static SubtitledAudio s_altSubtitle
	{
		get
		{
            // Each read advances the counter by 1 or 2, because the int Random.Range excludes its
            // maximum, and takes it modulo the array length. With four subtitles a counter of 7
            // gives index 3. The reset above 100 keeps the counter small. The array must not be
            // empty.
            if (s_fakeRandom > 100)
            {
                s_fakeRandom = 0;
            }
            s_fakeRandom += UnityEngine.Random.Range(1, 3);
            return s_instance.m_altSubtitles[s_fakeRandom % s_instance.m_altSubtitles.Length];
		}
	}
	
	public static bool s_customCursor
	{
		get { return s_instance.m_customCursor; }
		set { s_instance.m_customCursor = value; }
	}
	
	public static bool s_tutorialsEnabled
	{
		get { return s_instance.m_tutorialsEnabled; }
		set { s_instance.m_tutorialsEnabled = value; }
	}
	
	public static float s_quality 
	{ 
		get { return s_instance.m_quality; } 
		set 
		{  
			// The value is clamped to [0, 1]. Every active ParticleQualityController then rescales
			// its emitter; controllers that have not started yet pick the value up in their own
			// Start.
			if(value <= 0.0f) {s_instance.m_quality = 0.0f;}
			else if(value >= 1.0f) {s_instance.m_quality = 1.0f;}
			else {s_instance.m_quality = value;}
			
			ParticleQualityController[] controllers = FindObjectsOfType(typeof(ParticleQualityController)) as ParticleQualityController[];
			foreach(ParticleQualityController controller in controllers)
				controller.SetQuality();
		}
	}

    public static bool s_unlockedExtras
    {
        get { return s_instance.m_unlockedExtras; }
        set { s_instance.m_unlockedExtras = value; }
    }

    public static int s_stratIndex
    {
        get { return s_instance.m_stratIndex; }
        set { s_instance.m_stratIndex = value; }
    }

    /// <summary>
    /// These are the keys written to the save lines; renaming one makes existing saves ignore that
    /// setting.
    /// </summary>
    public const string tutorialsEnabled = "TutorialsEnabled";
    public const string textClues = "TextCluesEnabled";
    public const string glintDelay = "GlintDelay";
    public const string hintRecharge = "HintRecharge";
    public const string minigameTime = "MinigameTime";
    public const string customCursor = "CustomCursor";
    public const string unlockedExtras = "UnlockedExtras";
    public const string stratIndex = "StratIndex";

    public string FileName { get { return "difficulty"; } }

    /// <summary>
    /// Writes eight lines with the invariant culture, so floats always use '.'. Bools come out as
    /// "True"/"False", which bool.TryParse reads back. Quality and m_isBFG are not written.
    /// </summary>
    public string[] SaveToStrings()
    {
        return new string[8] { tutorialsEnabled + "=" + m_tutorialsEnabled.ToString(System.Globalization.CultureInfo.InvariantCulture),
                               textClues + "=" + m_textClues.ToString(System.Globalization.CultureInfo.InvariantCulture),
                               glintDelay + "=" + m_glintDelay.ToString(System.Globalization.CultureInfo.InvariantCulture),
                               hintRecharge + "=" + m_hintRecharge.ToString(System.Globalization.CultureInfo.InvariantCulture),
                               minigameTime + "=" + m_minigameTime.ToString(System.Globalization.CultureInfo.InvariantCulture),
                               customCursor + "=" + m_customCursor.ToString(System.Globalization.CultureInfo.InvariantCulture),
                               unlockedExtras + "=" + m_unlockedExtras.ToString(System.Globalization.CultureInfo.InvariantCulture),
                               stratIndex + "=" + m_stratIndex.ToString(System.Globalization.CultureInfo.InvariantCulture) 
        };
    }

	public void LoadFromStrings(string[] strings)
    {
		// Defaults are applied first so that keys missing from the file keep their preset values.
		// InitDefaults leaves the cursor and the strat index alone, so they are set here: true,
		// and -1 when no strat index is stored. Extras keep their current value unless a line sets
		// them.
		InitDefaults();
        s_customCursor = true;
        s_stratIndex = -1;
		for(int i = 0; i < strings.Length; i++)
		{
			// A value that contains '=' splits into more than two parts and is skipped with a
			// warning; unknown keys fall through the switch silently.
			string[] sides = strings[i].Split('=');
			if (sides.Length != 2)
            {
                Debug.LogWarning("Invalid line in difficulty: " + strings[i]);
				continue;
			}
			switch (sides[0])
			{
			case tutorialsEnabled:
				bool enableTut;
				if (bool.TryParse(sides[1], out enableTut))
					s_tutorialsEnabled = enableTut;
				break;
			case textClues:
				bool enableTC;
				if (bool.TryParse(sides[1], out enableTC))
					s_textClues = enableTC;
				break;
			case glintDelay:
				float gDelay;
				// The float keys parse with the invariant culture, and their setters fall back to
				// the default when the value is out of range.
				if (float.TryParse(sides[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out gDelay))
					s_glintDelay = gDelay;
				break;
			case hintRecharge:
				float hRecharge;
				if (float.TryParse(sides[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out hRecharge))
					s_hintRecharge = hRecharge;
				break;
			case minigameTime:
				float mTime;
				if (float.TryParse(sides[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out mTime))
					s_minigameTime = mTime;
				break;
			case customCursor:
				bool enableCurs = true;
				if (bool.TryParse(sides[1], out enableCurs))
					s_customCursor = enableCurs;
                // The hardware cursor is reset after every customCursor line, even when the value
                // fails to parse. Any exception is logged and swallowed so that the remaining
                // lines still load.
                try
                {
                    CursorController.ResetHardCursor();
                }
                catch(Exception ex)
                {
                    Debug.Log("Caught the HWC  exception: " + ex.ToString());
                }
				break;
            case unlockedExtras:
                bool unlocked = false;
                if (bool.TryParse(sides[1], out unlocked))
                    s_unlockedExtras = unlocked;
                break;
            case stratIndex:
                int readStrat = -1;
                if (int.TryParse(sides[1], out readStrat))
                    s_stratIndex = readStrat;
                break;
			}
		}
    }

    /// <summary>
    /// Restores the default preset and locks the extras again; the cursor, quality and strat index
    /// are left as they are.
    /// </summary>
    public void ProfileReset()
    {
        s_instance.InitDefaults();
        s_unlockedExtras = false;
    }

	public static void SetDefault(){ s_instance.InitDefaults(); }
	public static void SetAdvanced(){ s_instance.InitAdvanced(); }
	/// <summary>
	/// Starts from the advanced preset and lowers the glint delay by 0.1 so the settings no longer
	/// match it. If that takes the delay below m_glintMin, the setter stores the default delay
	/// instead.
	/// </summary>
	public static void SetCustom(){ s_instance.InitAdvanced(); s_glintDelay -= 0.1f;}
	
	/// <summary>
	/// The default preset is checked first, so it wins when both presets hold identical values. The
	/// float comparisons are exact, so any adjusted value reports Custom.
	/// </summary>
	public static DifficultyType GetDifficulty(){ if(s_instance.IsDefault()) return DifficultyType.Casual; else if(s_instance.IsAdvanced()) return DifficultyType.Advanced; return DifficultyType.Custom; }
	public static string GetDifficultyString(){ if(s_instance.IsDefault()) return "Casual"; else if(s_instance.IsAdvanced()) return "Advanced"; return "Custom"; }
	
	
	/// <summary>
	/// Only the first instance becomes s_instance, but every instance initializes its own fields
	/// and registers itself with the profile system.
	/// </summary>
	protected void Awake()
	{
		if(s_instance == null) { s_instance = this; }
		
		InitDefaults();
		// Set here because InitDefaults does not touch the cursor setting.
		m_customCursor = m_customCursorDefault;

        UserProfile.RegisterData(this);
        ProfileManager.RegisterDependent(this);
    }
	
	/// <summary>
	/// The presets cover five settings only; the cursor, quality, extras and strat index are left
	/// unchanged.
	/// </summary>
	private void InitDefaults()
	{
		m_tutorialsEnabled = m_tutorialsEnabledDefault;
		m_textClues = m_textCluesDefault;
		m_glintDelay = m_glintDefault;
        m_hintRecharge = m_hintDefault;
		m_minigameTime = m_minigameDefault;
	}
	
	private void InitAdvanced()
	{
		m_tutorialsEnabled = m_tutorialsEnabledAdvanced;
		m_textClues = m_textCluesAdvanced;
		m_glintDelay = m_glintAdvanced;
        m_hintRecharge = m_hintAdvanced;
		m_minigameTime = m_minigameAdvanced;
		
	}
	
	private bool IsDefault()
	{
		if(m_tutorialsEnabled == m_tutorialsEnabledDefault &&
		   m_textClues == m_textCluesDefault &&
		   m_glintDelay == m_glintDefault &&
           m_hintRecharge == m_hintDefault &&
		   m_minigameTime == m_minigameDefault)
			return true;
		return false;
	}
	
	private bool IsAdvanced()
	{
		if(m_tutorialsEnabled == m_tutorialsEnabledAdvanced &&
		   m_textClues == m_textCluesAdvanced &&
		   m_glintDelay == m_glintAdvanced &&
           m_hintRecharge == m_hintAdvanced &&
		   m_minigameTime == m_minigameAdvanced)
			return true;
		return false;
	}
}
