/*
 * Keeps one scene instance that shows its item list through ItemPresentation, counts pickups, and
 * then sets state flags and loads m_exitNode. Awake registers the instance and hides m_children.
 * Start runs the parade at once outside hidden object scenes; inside them, StartItemParade must be
 * called.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Show a list of items as full screen sprites.
/// Then go back to the cinematic scene when done.
/// </summary>
[AddComponentMenu("GUI/Inventory/Item Parade")]
public class ItemParade : MonoBehaviour
{
	static protected ItemParade m_instance = null;
	/// <summary>
	/// Uses Unity's object truth test, so a destroyed instance also counts as missing.
	/// </summary>
	static public bool ItemParadeExists { get { return (bool)m_instance; } }

	public const float m_initialAutoCollectDelay = .6f;
	public const float m_perItemAutoCollectDelay = .5f;

	public StateBool[] m_setToTrueWhenDone;

	public Vector2 m_maxItemSpriteSize;
	public float m_spread = 200;
	public float m_itemVerticalPosition = -40;

	public ItemParadePair[] m_items;
	public string m_exitNode;
	public float m_exitNodeDelay = 4;
	
	public Sprite m_itemPrefab;


	public GameObject[] m_children;
	public SubtitledAudio m_subtitle;
	public AudioClip[] m_appearSFX;
	public AudioClip HOCompleteClip;
	protected int m_currentSFX = 0;





	static public void StartItemParade()
	{
		if(!m_instance)
		{
			Debug.LogError("Asked for Item Parade when there is none.");
			return;
		}
		
		for(int i=0; i<m_instance.m_children.Length; i++)
		{
			m_instance.m_children[i].SetActiveRecursively(true);
		}
		
		m_instance.StartCoroutine(m_instance.Appear());
	}

	protected void Awake()
	{
		m_instance = this;
		
		for(int i=0; i<m_children.Length; i++)
		{
			m_children[i].SetActiveRecursively(false);
		}
	}

	protected void Start()
	{
		if(!HiddenObjectScene.InHiddenObjectScene())
		{
			StartItemParade();
		}
	}

	protected void OnDisable()
	{
		m_instance = null;
	}


	protected IEnumerator Appear()
	{
		if(m_subtitle)
			Subtitles.PlaySubtitle(m_subtitle);
		
		// Only levels whose name contains "HO_" play the completion clip.
		if (HOCompleteClip != null && Application.loadedLevelName.Contains("HO_"))
			AudioManager.PlaySFX(HOCompleteClip);
		
		for(int i=0; i<m_items.Length; i++)
		{
			ItemPresentation.DisplayItem(m_items[i].item, m_items[i].m_stateVariable);
		}
		
		while(ItemPresentation.IsRunning())
			yield return null;

		StartCoroutine(LeaveSceneWhenReady());
	}




	protected int m_itemsPickedUp = 0;
	protected float m_itemsFinishedTime = 0;
	/// <summary>
	/// Records the finish time once pickups reach the item count; m_instance must exist when this
	/// is called.
	/// </summary>
	static public void PickedUpItem()
	{
		m_instance.m_itemsPickedUp++;
		
		if(m_instance.m_itemsPickedUp >= m_instance.m_items.Length)
			m_instance.m_itemsFinishedTime = Time.time;
	}

	static protected IEnumerator LeaveSceneWhenReady()
	{
		// Waits until m_exitNodeDelay seconds after the last pickup and until no subtitle is
		// playing. If no pickup was counted, the finish time stays 0, so with the default delay of
		// 4 it leaves once game time passes 4 seconds.
		while(Time.time < m_instance.m_itemsFinishedTime + m_instance.m_exitNodeDelay || Subtitles.IsPlaying)
			yield return 0;

		for(int i=0; i<m_instance.m_setToTrueWhenDone.Length; i++) m_instance.m_setToTrueWhenDone[i].Value = true;
		
		SceneLoader.LoadSceneThroughBlack(m_instance.m_exitNode);
		
	}

}
