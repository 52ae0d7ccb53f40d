/*
 * Keeps one journal singleton. Its static Open property plays sounds, shows the book or fades it
 * out, and reports analytics. OnStateChange runs from StateManager subscriptions made in Start,
 * and again on every ShowBook. It gives each page a recency, then SortJournalPages builds the
 * display order and m_maxPage. The Page setter loads the prefab at that sorted index and refreshes
 * the page number and arrow buttons. SaveToStrings and LoadFromStrings persist one recency per
 * page in m_journalPageData order, and m_newJournalPage makes the next ShowBook jump to the newest
 * page.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The journal book: shows the collected pages, newest last, and tracks their flags
/// </summary>
[AddComponentMenu("")]
public class Book : MonoBehaviour, IStateListener, IProfileData
{ 
	#region static members
	/// <summary>
	/// Set true in ShowBook and false only in HideBook, which runs after the fade-out clip ends, so
	/// Open still reads true while the book fades out.
	/// </summary>
	private static bool m_bookVisibility = false;
	private static Book m_instance;
	public static bool Open
	{
		get
		{
			return m_bookVisibility;
		}
		set 
		{ 
		    if (m_instance == null)
		    {
		    	Debug.LogWarning("Trying to open/close book, but there's no instance yet.");
		    }
			// Only real transitions act, so setting Open to the value it already has does nothing.
			if (value == true && m_bookVisibility == false)
			{
				if (m_instance.m_bookOpenSound != null)
				{
					AudioManager.PlaySFX(m_instance.m_bookOpenSound);
				}
				
				ShowBook();
                Debug.Log("### Open Journal (" + Application.loadedLevelName + ") ###");
                Veltalia.HogAnalytics.openJournal(Application.loadedLevelName);
            }
			if (value == false && m_bookVisibility == true)
			{
				if (m_instance.m_bookCloseSound != null)
				{
					AudioManager.PlaySFX(m_instance.m_bookCloseSound);	
				}

                // Closing does not hide at once: WaitTime hides the root only after the parent's
                // "Fade Out" clip has had time to play.
                m_instance.transform.parent.animation.Play("Fade Out");
				
                m_instance.StartCoroutine(WaitTime());

                Debug.Log("### Close Journal (" + Application.loadedLevelName + ") ###");
                Veltalia.HogAnalytics.closeJournal(Application.loadedLevelName);
            }
		}
	}

	/// <summary>
	/// Waits for the length of the "Fade Out" clip, then deactivates the whole book hierarchy.
	/// </summary>
	private static IEnumerator WaitTime()
	{
		yield return new WaitForSeconds( m_instance.transform.parent.animation.GetClip("Fade Out").length );
		HideBook();
	}
	
	public static Transform InstanceTransform { get { return m_instance.transform; } }
	
	public string FileName { get { return "journal"; } } // State file name
	#endregion
	
	
	#region members
    private static GameObject m_currentPageObject = null;
    protected static bool m_newJournalPage = false;
    protected JournalPageData[] m_journalsDisplaySorted = null;

    /// <summary>
    /// The setter stores any value. A value from 0 to m_maxPage loads that sorted page and shows a
    /// 1-based number, so index 2 shows "3". Any other value clears the page and the number. The
    /// arrows are refreshed either way.
    /// </summary>
    protected int Page
    {
        get 
		{
            return m_currentPage;
        }
        set 
		{
            m_currentPage = value;
            if (m_currentPage >= 0 && m_currentPage <= m_maxPage)
            {
                LoadJournalPage(m_journalsDisplaySorted[m_currentPage]);
                if (m_pageNumber != null)
                {
                    m_pageNumber.Text = (m_currentPage + 1).ToString();
                }
            }
            else
            {
                LoadJournalPage(null);
                if (m_pageNumber != null)
                {
                    m_pageNumber.Text = string.Empty;
                }
            }
            CheckPageButtons();
        }
    }

	/// <summary>
	/// Clears the shown page and deactivates the root, and does nothing while there is no instance.
	/// It runs on exit to title and at the start of LoadFromStrings.
	/// </summary>
	public static void ResetAndHide()
	{
		if (m_instance != null)
		{
			m_instance.LoadJournalPage(null);
			HideBook();
		}
	}

	/// <summary>
	/// m_maxPage is the last sorted index with a non-negative recency, so it is the newest page.
	/// When nothing has been collected it is -1, which the Page setter treats as out of range.
	/// </summary>
	public static void ShowMostRecentJournalEntry()
	{
		m_instance.Page = m_instance.m_maxPage;
	}
	
	public static void NextPage()
    {
        m_instance.Page = m_instance.Page + 1;
    }

    public static void PrevPage()
    {
        m_instance.Page = m_instance.Page - 1;
    }

    private static void HideBook()
    {
		m_bookVisibility = false;
		// Deactivating transform.root switches off this component's object and everything under
		// the same root.
		m_instance.transform.root.gameObject.SetActiveRecursively(false); 
    }

    private static void ShowBook()
    {
		m_bookVisibility = true;
		m_instance.transform.root.gameObject.SetActiveRecursively(true);
		// Recencies and the sort are refreshed before the jump below, so pages collected while the
		// book was hidden are included.
		m_instance.OnStateChange();

		if (m_newJournalPage)
		{
			Book.ShowMostRecentJournalEntry();
			m_newJournalPage = false;
		}
	}


	/// <summary>
	/// Recency -2 means there is no flag and the page is never shown, and -1 means not yet
	/// collected. A page collected for the first time gets m_maxPage+1, so it sorts last: with
	/// pages 0..2 shown, the next one gets 3.
	/// </summary>
	public void OnStateChange()
	{
		for (int i = 0; i < m_journalPageData.Length; ++i)
		{
			JournalPageData data = m_journalPageData[i];
			if (!data.m_var)
			{
				data.Recency = -2; // Never display
			}
			else if (!data.m_var.Value)
			{
				data.Recency = -1; // Not collected yet
			}
			else if (data.Recency < 0)
			{
				data.Recency = m_maxPage + 1;
				// Flags restored by a state load still get a recency, but they do not count as new
				// pages.
				if (!StateManager.Loading)
				{
					m_newJournalPage = true;
				}

                Debug.Log("### New Journal Entry (" + data.m_name + ") ###");
                Veltalia.HogAnalytics.collectJournalNote(data.m_name);
            }
		}
		SortJournalPages();
	}
	
	/// <summary>
	/// Returns one string per entry in inspector order, including -2 and -1 values, so
	/// LoadFromStrings can match entries by index.
	/// </summary>
	public string[] SaveToStrings()
	{
		string[] ret = new string[m_journalPageData.Length];
		for (int i = 0; i < m_journalPageData.Length; ++i)
		{
			ret[i] = m_journalPageData[i].Recency.ToString();
		}
		return ret;
	}
	
	/// <summary>
	/// strings[i] is read back into m_journalPageData[i]. Setting m_newJournalPage afterwards makes
	/// the next opening show the newest page.
	/// </summary>
	public void LoadFromStrings( string[] strings )
	{
		ResetAndHide();
		
		for (int i = 0; i < strings.Length; ++i)
		{
			m_journalPageData[i].Recency = int.Parse(strings[i]);
		}
		
		m_newJournalPage = true;
		
		SortJournalPages();
	}


    #region inspector_settable
    public AudioClip m_bookOpenSound;
	public AudioClip m_bookCloseSound;
    public AudioClip[] m_pageTurnSound;
    public GameObject m_journalItems;
    public GUISkin m_guiSkin; // Skin used for GUI
    public JournalPageData[] m_journalPageData;
    public BookPageButton m_pageLeftButton;
    public BookPageButton m_pageRightButton;
    public PixelCorrectSpriteText m_pageNumber;
    #endregion

    protected int m_currentPage = 0;
    protected int m_maxPage = 0;
    #endregion


    #region Unity functions
    protected void Awake()
    {
        if (m_instance != null)
        {
        	Debug.LogWarning("Multiple instances of Book singleton.");
        }
        else
        {
            m_instance = this;
        }
        
        UserProfile.RegisterData(this);
        
        // Static events keep this delegate after the object is gone, and ResetAndHide checks the
        // instance before using it.
        SystemGUI.OnExitToTitleCleanup += ResetAndHide;

        HintStatus.OnHint += delegate()
        {
            Open = false;
        };

        InteractTip.Suppressors.Add(delegate()
        {
            return Open;
        });
    }
    
    private void Start()
    {
        // Pages without a flag get no notifications and keep recency -2 from OnStateChange.
        foreach (JournalPageData data in m_journalPageData)
        {
            if (data.m_var != null)
            {
                StateManager.Subscribe(data.m_var, this);
            }
        }
        
        CheckPageButtons();
    }
    #endregion
    
    #region Private and protected methods
    /// <summary>
    /// The page object is static, so only one page object exists at a time. A null page only
    /// destroys the old one.
    /// </summary>
    protected void LoadJournalPage(JournalPageData jp)
    {        
        if (m_currentPageObject)
        {     
			Destroy(m_currentPageObject);
        }
        
        if (jp != null)
        {	
            // Hack to fix page turn bug
            Vector3 scale = transform.localScale;
            // The book's local position and scale are set to zero and one while the page is
            // created and parented, then restored after it.
            Vector3 position = transform.localPosition;
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            
            m_currentPageObject = (GameObject)Instantiate(jp.m_prefab, Vector3.zero, Quaternion.identity);
            m_currentPageObject.transform.parent = m_journalItems.transform;

            // Plays a turn sound only when clips are assigned. It also plays when the book is
            // first opened onto a page.
            if (m_pageTurnSound.Length > 0)
            {
                AudioManager.PlaySFX(m_pageTurnSound);
            }
            
            transform.localPosition = position;
            transform.localScale = scale;
        }
    }

    /// <summary>
    /// Sorts a copy, so m_journalPageData keeps inspector order for saving. With recencies [-1, 1,
    /// 0], the sorted order is 0, 1, -1 and m_maxPage becomes 1.
    /// </summary>
    protected void SortJournalPages()
    {
        m_journalsDisplaySorted = new JournalPageData[m_journalPageData.Length];
        m_journalPageData.CopyTo(m_journalsDisplaySorted, 0);
        System.Array.Sort( m_journalsDisplaySorted, (x, y) => { return x.CompareTo(y); } );
        m_maxPage = System.Array.FindLastIndex( m_journalsDisplaySorted, x => x.Recency >= 0 );
    }

    /// <summary>
    /// The left arrow shows past the first page and the right arrow shows before the newest one.
    /// With m_maxPage -1, both stay hidden.
    /// </summary>
    protected void CheckPageButtons()
    {
        m_pageLeftButton.Show = (Page > 0);
        m_pageRightButton.Show = (Page < m_maxPage);
    }
    #endregion
}
