/*
 * Runs an in-game strategy guide book through static members backed by one scene instance:
 * chapters hold pages, and each page is a prefab that is instantiated under m_pageParent only
 * while the book is open. Awake registers the instance and numbers every page in sequence across
 * chapters. Setting Open plays open or close sounds, reports real transitions to analytics,
 * restores the saved page and then lets UpdateStrategy build or tear down the book. Setting Page
 * checks the value against the full-game or demo range, stores it, saves the profile and redraws.
 * Open and Page dereference s_instance, so they need Awake to have run first.
 */
using UnityEngine;

/// <summary>
/// An empty menu path keeps this component out of Unity's Add Component menu.
/// </summary>
[AddComponentMenu("")]
public class StrategyGuide : MonoBehaviour 
{
	public static StrategyGuide s_instance;
	
	// Open / Close
	static bool s_open = false;
	public static bool Open
	{
		get { return s_open; }
		set
		{
			// This only warns; the code below still runs.
			if (s_instance == null) Debug.LogWarning("Trying to open/close strategy guide, but there's no instance yet.");	
			
			if (value == false)
			{
				// The close sound plays only when the book was actually open, so closing a closed
				// book stays silent.
				if (s_open && s_instance.m_closeSounds.Length > 0)
				{
					AudioManager.PlaySFX(s_instance.m_closeSounds);	
				}
				
				// Only a real close reports to analytics, as only a real open does.
				if (s_open)
				{
					Debug.Log("### Close Strategy Guide (" + Application.loadedLevelName + ") ###");
					Veltalia.HogAnalytics.closeStrategyGuide(Application.loadedLevelName);
				}
			}
			else if (value == true)
			{
				if (s_open == false && s_instance.m_openSounds.Length > 0)
				{
					AudioManager.PlaySFX(s_instance.m_openSounds);
				}
				
				// Reassigning the stored page runs the Page setter, which validates, saves and
				// redraws it. s_open is still false here, so no page-turn sound plays on opening.
				Page = s_instance.m_pageIndex.Value;
				
				if (s_open == false)
				{
					Debug.Log("### Open Strategy Guide (" + Application.loadedLevelName + ") ###");
					Veltalia.HogAnalytics.openStrategyGuide(Application.loadedLevelName);
				}
			}
			
			// s_open changes only after the checks above, so they can compare the old state with
			// the new one; UpdateStrategy then reads the new state.
			s_open = value;
			s_instance.UpdateStrategy();
		}
	}
	
	// Paging
	public StateInt m_pageIndex;
	public AudioClip[] m_openSounds;
	public AudioClip[] m_closeSounds;
	public AudioClip[] m_turnPageSounds;
	int m_totalPages;
	public static int Page 
	{
		get { return s_instance.m_pageIndex.Value; }
		set
		{
			// The upper bound is m_totalPages in the full game and m_demoMaxPage + 1 in the demo.
			// For example, with 12 pages and m_demoMaxPage 5, the full game accepts 0 to 11 and
			// the demo accepts 0 to 5.
			if (value >= 0 && value < (s_instance.m_fullGameOption.Value ? s_instance.m_totalPages : s_instance.m_demoMaxPage+1))
			{
				s_instance.m_pageIndex.Value = value;
				// Saves the current profile after every accepted page change.
				ProfileManager.CurrentProfile.Save();
			
				if (s_open && s_instance.m_turnPageSounds.Length > 0)
				{
					AudioManager.PlaySFX(s_instance.m_turnPageSounds);
				}
				
				s_instance.UpdateStrategy();
			}
			else
			{
				// An out-of-range page in the demo pushes the "demolockout" GUI state. In the full
				// game it is dropped silently.
				if(!s_instance.m_fullGameOption.Value)
				{
					SystemGUI.PushState("demolockout");
				}
			}
		}
	}
	
	/// <summary>
	/// Searches chapters and then pages in order, so the first page with a matching name wins. The
	/// jump goes through the Page setter, so the demo limit still applies. If no page matches, it
	/// logs a warning and the page is unchanged.
	/// </summary>
	public static void SetPageByName(string name)
	{
		foreach(StrategyGuideChapter chapter in s_instance.m_chapters)
		{
			foreach(StrategyGuidePage page in chapter.m_pages)
			{
				if(page.m_name == name) 
				{
					Page = page.m_pageNumber;
					return;
				}
			}
		}
		Debug.LogWarning("Did not find page: " + name);
		
	}
	
	public static bool NavLeft { get { return Page > 0; } }
	/// <summary>
	/// This uses m_totalPages even in the demo, so Next stays available at the demo limit, and
	/// pressing it there triggers the lockout.
	/// </summary>
	public static bool NavRight { get { return Page < s_instance.m_totalPages - 1; } }
	
	// Book Geometry
	public GameObject m_baseStrategyGuide;
	public Transform m_baseParent;
	StrategyGuideBase m_base;
	public Transform m_pageParent;
	public StrategyGuideChapter[] m_chapters;

	// Things
	public OptionBool m_fullGameOption;
	public int m_demoMaxPage;
	
	///////////////////////////////
	// Functions
	
	public static void Hide () 
	{
		if (s_instance != null) Open = false;
	}
	
	public static void Show()
	{
		if (s_instance != null) Open = true;
	}
	
	protected void Awake()
	{
		if (s_instance != null)
		{
			Debug.LogWarning("Multiple instances of StrategyGuide singleton.");
		}
		else
		{
			s_instance = this;
		}
		
		InitializeStrategyGuide();
		
		// Closes the guide when the game exits to the title screen.
		SystemGUI.OnExitToTitleCleanup += Hide;

		InteractTip.Suppressors.Add(() => Book.Open);
	}

	protected void Start () {
	    
	}
	
	/// <summary>
	/// Gives each chapter its starting page and each page its global number. For example, chapters
	/// of 3 and 2 pages get starts 0 and 3, pages 0 to 4, and m_totalPages 5. This relies on
	/// m_totalPages starting at zero, because the count only adds to it.
	/// </summary>
	protected void InitializeStrategyGuide()
	{
		int page = 0;
		for(int i = 0; i < m_chapters.Length; ++i)
		{
			// Initialize pages
			m_chapters[i].m_pageIndex = page;
			m_totalPages += m_chapters[i].m_pages.Length;
			
			for(int j = 0; j < m_chapters[i].m_pages.Length; ++j)
			{
				m_chapters[i].m_pages[j].m_pageNumber = page;
				page++;
			}
		}
	}
	
	/// <summary>
	/// While open, it instantiates the base book prefab once, only when m_baseParent is empty,
	/// caches its StrategyGuideBase and redraws the page. While closed, it destroys everything
	/// under both parents.
	/// </summary>
	protected void UpdateStrategy()
	{
		if (Open)
		{
			// Get base
			if (m_baseParent.childCount == 0)
			{
				GameObject NewStrategyGuide = (GameObject)Instantiate(m_baseStrategyGuide);
				NewStrategyGuide.transform.parent = m_baseParent;
				NewStrategyGuide.transform.localPosition = Vector3.zero;
				m_base = NewStrategyGuide.GetComponentInChildren<StrategyGuideBase>();
			}
			
			UpdatePage();
		}
		else
		{
			// Clear page
			if (m_pageParent.childCount != 0)
			{
				foreach(Transform child in m_pageParent)
				{
					// Unity's Destroy is deferred to the end of the frame, so the child list stays
					// intact while it is being iterated.
					Destroy(child.gameObject);
				}
			}
			
			// Clear base
			if (m_baseParent.childCount != 0)
			{
				m_base = null;
				foreach(Transform child in m_baseParent)
				{
					Destroy(child.gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Clears the current page, then finds the chapter containing Page. With chapter starts 0 (3
	/// pages) and 3 (2 pages), Page 4 fails both tests for chapter 0; in chapter 1 it gives
	/// effectivePage 1 and shows pages[1] numbered "5".
	/// </summary>
	protected void UpdatePage()
	{
		// Clear page
		if (m_pageParent.childCount != 0)
		{
			foreach(Transform child in m_pageParent)
			{
				Destroy(child.gameObject);
			}
		}
		
		// Show page
		for(int i = 0; i < m_chapters.Length; ++i)
		{
			// The title branch shows pages[0], so its page number equals the chapter start.
			if (Page == m_chapters[i].m_pageIndex) // Show title page
			{
				GameObject NewPage = (GameObject)Instantiate(m_chapters[i].m_pages[0].m_prefab);
				NewPage.transform.parent = m_pageParent;
				NewPage.transform.localPosition = Vector3.zero;
				
				// The title text has its escapes interpreted and is then passed through the
				// localisation lookup. A missing title clears the field to empty instead of
				// leaving the previous chapter's text.
				if (m_base != null && m_chapters[i].m_chapterTitle != null) m_base.SetChapterTitle(LocalText.Get(Stringx.InterpretEscapeStrings(m_chapters[i].m_chapterTitle.text)));
				else if (m_base != null) m_base.SetChapterTitle(string.Empty);
				if (m_base != null && m_chapters[i].m_pages[0].m_pageTitle != null) m_base.SetPageTitle(LocalText.Get(Stringx.InterpretEscapeStrings(m_chapters[i].m_pages[0].m_pageTitle.text)));
				else if (m_base != null) m_base.SetPageTitle(string.Empty);
				
				// Update page number with effective page
				if (m_base != null) m_base.SetPageNumber(m_chapters[i].m_pageIndex); // Total page number

				break;
			}
			else if (Page < m_chapters[i].m_pageIndex + m_chapters[i].m_pages.Length) // Somewhere in this chapter
			{
				int effectivePage = Page - m_chapters[i].m_pageIndex;
				GameObject NewPage = (GameObject)Instantiate(m_chapters[i].m_pages[effectivePage].m_prefab);
				NewPage.transform.parent = m_pageParent;
				NewPage.transform.localPosition = Vector3.zero;
				
				if (m_base != null && m_chapters[i].m_chapterTitle != null) m_base.SetChapterTitle(LocalText.Get(Stringx.InterpretEscapeStrings(m_chapters[i].m_chapterTitle.text)));
				else if (m_base != null) m_base.SetChapterTitle(string.Empty);
				if (m_base != null && m_chapters[i].m_pages[effectivePage].m_pageTitle != null) m_base.SetPageTitle(LocalText.Get(Stringx.InterpretEscapeStrings(m_chapters[i].m_pages[effectivePage].m_pageTitle.text)));
				else if (m_base != null) m_base.SetPageTitle(string.Empty);
				
				// Update page number with effective page
				if (m_base != null) m_base.SetPageNumber(m_chapters[i].m_pages[effectivePage].m_pageNumber); // Total page number

				break;
			}
		}
	}
}

/// <summary>
/// Chapters and pages are serialized data edited in the Inspector. Their hidden index fields are
/// computed in Awake.
/// </summary>
[System.Serializable]
public class StrategyGuideChapter
{
	public string m_name;
	public TaggedText m_chapterTitle;
	public StrategyGuidePage[] m_pages;
	
	[HideInInspector]
	public int m_pageIndex;
}

[System.Serializable]
public class StrategyGuidePage
{
	public string m_name;
	public TaggedText m_pageTitle;
	public GameObject m_prefab;
	
	[HideInInspector]
	public int m_pageNumber;
}
