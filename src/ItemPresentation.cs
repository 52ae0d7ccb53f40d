/*
 * Shows collected items one at a time in a popup. DisplayItem appends an item and its StateBool to
 * two parallel static queues and, if no presentation is running, starts _RunPresentation on the
 * single instance. That coroutine takes over input as the interloper and shows the window with an
 * intro animation. For each queue head it sets the icon, name and text, then waits in _GetItem
 * until a tap calls CollectItem or another interloper takes input. _GetItem sets the StateBool,
 * animates the item to the inventory or journal and dequeues it. Once the queue is empty, the
 * outro plays, registered prompt launchers fire, and everything is hidden and input released.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemPresentation : MonoBehaviour, IInputInterloper
{
	protected static ItemPresentation s_instance;
	
	public GameObject m_blackout;
	public GameObject m_window;
	
	public Sprite m_activeItem;
	public PixelCorrectSpriteText m_itemName;
	public PixelCorrectSpriteText m_altText;
	
	public TaggedText m_defaultAltText;
	
	public AudioClip m_itemPickup;
	public AudioClip m_itemToHud;
	
	/// <summary>
	/// Parallel queues: index 0 of each describes the same pending item, and they are added to and
	/// removed from together.
	/// </summary>
	private static List<InventoryItem> s_items = new List<InventoryItem>();
	private static List<StateBool> s_stateBools = new List<StateBool>();
	private static bool s_runningPresentation = false;
	
	/// <summary>
	/// True while no item is waiting to be collected; _GetItem sets it false while it waits.
	/// </summary>
	private static bool s_collectedItem = true;
	
	List<PromptableLauncher> m_onGetItemPromptLaunchers = new List<PromptableLauncher>();
	

	
	protected void Awake()
	{
		// A second instance leaves the static state alone and sets nothing up.
		if (s_instance != null) {
		} else {
			s_instance = this;
			Layer.SetLayerRecursive(s_instance.gameObject, Layers.IgnoreRaycast);
			
			// Starts hidden: blackout alpha 0, sprites tinted fully transparent, renderers off and
			// window deactivated. _RunPresentation undoes this and then restores it.
			Color bgAlpha = m_blackout.renderer.material.color;
			bgAlpha.a = 0.0f;
			m_blackout.renderer.material.color = bgAlpha;
			
			m_activeItem.m_tintColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);
			m_window.GetComponent<Sprite>().m_tintColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);
			
			m_activeItem.renderer.enabled = false;
			m_altText.renderer.enabled = false;
			m_itemName.renderer.enabled = false;
			m_window.renderer.enabled = false;
			m_blackout.renderer.enabled = false;
			
			m_window.SetActiveRecursively(false);
		}
	}
	
	public static void RegisterPromptLauncher(PromptableLauncher pl)
	{
		// Duplicates are ignored, and s_instance must already exist.
		if (!s_instance.m_onGetItemPromptLaunchers.Contains(pl)) {
			s_instance.m_onGetItemPromptLaunchers.Add(pl);	
		}
	}
	
	private void LaunchRegisteredPromptLaunchers()
	{
		// Walks backwards so RemoveAt on destroyed launchers does not skip the next entry.
		for (int i = m_onGetItemPromptLaunchers.Count-1; i >= 0; i--) {
			if (m_onGetItemPromptLaunchers[i] != null) {
				Debug.Log("Firing PL: " + m_onGetItemPromptLaunchers[i].gameObject.name);
				m_onGetItemPromptLaunchers[i].OnGetItem();
			} else {
				// remove lost PLs
				Debug.Log("Removing Lost PL");
				m_onGetItemPromptLaunchers.RemoveAt(i);
			}
		}
	}
	
	public static bool HasCollectedItems()
	{
		return s_collectedItem;
	}
	
	public static void DisplayItem(InventoryItem item, StateBool sBool)
	{
		
		// A null item is allowed and is treated as a journal page further on.
		s_items.Add(item);
		s_stateBools.Add(sBool);
		
		// force the animation/particle
		InventoryDisplay.ForceAnimate(item, sBool);
		
		// If a presentation is already running, its loop picks this item up later.
		if (!s_runningPresentation) {
			s_instance.StartCoroutine(s_instance._RunPresentation());
		}
	}
	
	public static bool isHolding(InventoryItem item, StateBool sBool)
	{
		// True when both are queued somewhere, not necessarily at the same index.
		if (s_items.Contains(item) && s_stateBools.Contains(sBool)) {
			return true;
		}
		return false;	
	}
	
	public static bool IsRunning()
	{
		return s_runningPresentation;
	}
	
	private IEnumerator _RunPresentation()
	{
		int itemsAwarded = 0;
		
		s_runningPresentation = true;
		
		HybridInput.RegisterInterloper(s_instance);
		
		m_window.SetActiveRecursively(true);
		Layer.SetLayerRecursive(s_instance.gameObject, Layers.Default);
		
		m_activeItem.renderer.enabled = true;
		m_altText.renderer.enabled = true;
		m_itemName.renderer.enabled = true;
		m_window.renderer.enabled = true;
		m_blackout.renderer.enabled = true;
		
		m_activeItem.SyncTintColorStart();
		m_window.GetComponent<Sprite>().SyncTintColorStart();
		
		
		// intro animation
		m_window.animation.Stop();
		m_window.animation["ItemPresentation-Intro"].normalizedTime = 0.0f;
		m_window.animation["ItemPresentation-Intro"].weight = 1.0f;
		m_window.animation["ItemPresentation-Intro"].enabled = true;
		m_window.animation.Sample();
		m_window.animation["ItemPresentation-Intro"].enabled = false;
		m_window.animation["ItemPresentation-Intro"].weight = 0.0f;
		m_window.animation.Play("ItemPresentation-Intro");
		
		
		while(s_items.Count > 0) {
			
			// Unity's object bool test covers null items, which fall back to the default pickup
			// sound.
			if (s_items[0] && s_items[0].m_grabSound != null) {
				AudioManager.PlaySFX(s_items[0].m_grabSound);
			} else if (m_itemPickup != null) {
				AudioManager.PlaySFX(m_itemPickup);
			}
			
			// we want to set the sprite UV to the current item
			if (s_items[0] && s_items[0].m_largeIcon != null) {
				m_activeItem.SetSpriteUV(s_items[0].m_largeIcon);
			} else {
				m_activeItem.SetSpriteUV(s_items[0] ? s_items[0].m_icon : null);
			}
			
			m_itemName.Text = s_items[0] ? LocalText.Get(s_items[0].m_name) : string.Empty;
			
			// An empty presentation text, or no item (a journal page), falls back to the default alt
			// text.
			if (!s_items[0] || s_items[0].m_presentationText == string.Empty) {
				m_altText.Text = LocalText.Get(m_defaultAltText.text);
			} else {
				m_altText.Text = LocalText.Get(s_items[0].m_presentationText);	
			}

			
			// Swap animation
			if (itemsAwarded > 0) {
				// The swap crossfade plays only from the second item on; the first item is covered
				// by the intro.
				m_window.animation.CrossFade("ItemPresentation-Swap");
			}
			
			// activate the icon animation
			if (s_items[0] && s_items[0].m_iconAnimation != null) {
				m_activeItem.gameObject.GetComponent<SpriteAnimation>().m_sequence = s_items[0].m_iconAnimation;
				m_activeItem.gameObject.GetComponent<SpriteAnimation>().m_secondsPerFrame = s_items[0].m_secondsPerFrame;
				m_activeItem.gameObject.GetComponent<SpriteAnimation>().m_loop = s_items[0].m_loop;
				m_activeItem.gameObject.GetComponent<SpriteAnimation>().Play();
			}
			
			// _GetItem removes the head, so the loop ends once nothing more has been queued.
			yield return StartCoroutine(_GetItem());
			itemsAwarded++;
		}
		
		
		// OUTRO_animation
		m_window.animation.CrossFade("ItemPresentation-Outro", 0.1f);
		// Waits until no animation is playing before firing launchers and hiding the window.
		while(m_window.animation.isPlaying) {
			yield return null;
		}
		s_instance.LaunchRegisteredPromptLaunchers();
		
		m_activeItem.SyncTintColorStop();
		m_window.GetComponent<Sprite>().SyncTintColorStop();
		
		Layer.SetLayerRecursive(s_instance.gameObject, Layers.IgnoreRaycast);
		
		m_activeItem.renderer.enabled = false;
		m_altText.renderer.enabled = false;
		m_itemName.renderer.enabled = false;
		m_window.renderer.enabled = false;
		m_blackout.renderer.enabled = false;
		
		m_window.SetActiveRecursively(false);
		
		HybridInput.RegisterInterloper(null);
		
		s_runningPresentation = false;
	}
	
	
	private IEnumerator _GetItem()
	{
		// The wait ends when CollectItem runs or when another object becomes the current
		// interloper.
		s_collectedItem = false;
		
		while(s_collectedItem == false) {
			if (HybridInput.CurrentInterloper != s_instance) {
				s_collectedItem = true;	
			}
			yield return null;	
		}
	
		// stop the particle effect
		InventoryDisplay.ForceStopAnimate(s_items[0], s_stateBools[0]);
		
		// Captured before the tint is cleared so the acquisition animation uses the icon that was
		// shown.
		SpriteUV uv = m_activeItem.GetSpriteUV();
		SpriteMaterial mat = m_activeItem.SpriteMaterial;
		
		s_stateBools[0].Value = true;
		
		
		// Resets the icon animation so a later item without its own animation does not inherit
		// this one.
		if (m_activeItem.gameObject.GetComponent<SpriteAnimation>().m_sequence != null) {
			m_activeItem.gameObject.GetComponent<SpriteAnimation>().Stop();
			m_activeItem.gameObject.GetComponent<SpriteAnimation>().m_sequence = null;
			m_activeItem.gameObject.GetComponent<SpriteAnimation>().m_secondsPerFrame = 0.5f;
			m_activeItem.gameObject.GetComponent<SpriteAnimation>().m_loop = false;
		}
		
		
		Color noAlpha = m_activeItem.m_tintColor;
		noAlpha.a = 0.0f;
		m_activeItem.m_tintColor = noAlpha;
		
		if (s_items[0] && s_items[0].m_recieveSound != null) {
			AudioManager.PlaySFX(s_items[0].m_recieveSound);
		} else if (m_itemToHud != null) {
			AudioManager.PlaySFX(m_itemToHud);
		}
		
		
		// Real items animate into the inventory display and are reported as earned; null entries
		// go to the journal instead.
		if (s_items[0]){
			InventoryDisplay.AnimateItemAcquisition(s_items[0], m_activeItem.transform, uv, mat, s_stateBools[0]);
			Debug.Log("### Get Item (" + s_items[0].m_name + ") ###");
			Veltalia.HogAnalytics.earnItem(s_items[0].m_name);
		}else{
			BookButton.CollectJournalItem(m_activeItem.transform, uv, mat);
		}
		
		s_items.RemoveAt(0);
		s_stateBools.RemoveAt(0);
	}
	
	public static void CollectItem()
	{
		if (!s_collectedItem) {
			s_collectedItem = true;	
		}
	}

	protected void OnDestroy()
	{
		// Releases input only if this popup holds it.
		if (HybridInput.CurrentInterloper != null && HybridInput.CurrentInterloper == s_instance) {
			HybridInput.RegisterInterloper(null); // fallback
		}
		// The running presentation dies with the popup, so its queue and flag are let go too.
		if (s_instance == this) {
			s_items.Clear();
			s_stateBools.Clear();
			s_runningPresentation = false;
		}
	}
	
	/// <summary>
	/// Any input release collects the current item. InputDown and InputDrag return false.
	/// </summary>
	public bool InputUp(Vector2 inputPosition, GameObject hitObject)
	{
		CollectItem();
		return true;
	}
	
	public bool InputDown(Vector2 inputPosition, GameObject hitObject)
	{
		return false;	
	}
	
	public bool InputDrag(Vector2 inputPosition, GameObject hitObject)
	{
		return false;
	}
}
