using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The inventory bar: its slots show, in m_items order, the items the player holds. A click on a
/// slot picks its item up (CurrentlySelectedItem); the next release elsewhere tries it on what was
/// hit, and at the end of that frame the item is put down again - flying back to its slot unless
/// something accepted it (UsedSelectedItem). Newly gained items fly into their slots. The static
/// members work on the scene's single instance.
/// </summary>
[AddComponentMenu("GUI/Inventory/Inventory Display")]
public class InventoryDisplay : MonoBehaviour, IInputListener
{
	/// <summary>
	/// Every item the bar can show, in bar order.
	/// </summary>
	public InventoryItem[] m_items = new InventoryItem[0];
	public InventoryDisplayItem[] m_slots = new InventoryDisplayItem[0];
	public float m_flightTime = 0.5f;

	static InventoryDisplay s_instance;
	static InventoryItem s_selected;
	static bool s_hidden;
	static readonly List<InventoryItem> s_forced = new List<InventoryItem>();

	readonly List<InventoryItem> m_flying = new List<InventoryItem>();
	readonly Dictionary<InventoryItem, Vector3> m_entries = new Dictionary<InventoryItem, Vector3>();
	bool m_rebuild = true;
	bool m_releasePending;
	Vector2 m_releasePosition;

	public static event System.Action<InventoryItem> SelectedItemChanged;

	public static InventoryItem CurrentlySelectedItem {
		get { return s_selected; }
		set {
			if (s_selected == value) {
				return;
			}
			s_selected = value;
			UsedSelectedItem = false;
			if (s_instance) {
				s_instance.m_rebuild = true;
			}
			if (SelectedItemChanged != null) {
				SelectedItemChanged(value);
			}
		}
	}

	/// <summary>
	/// Set by whatever accepts the selected item on a release; the item is then not put back.
	/// </summary>
	public static bool UsedSelectedItem { get; set; }

	public static bool Hidden {
		get { return s_hidden; }
	}

	public static void TurnOn()
	{
		s_hidden = false;
		if (s_instance) {
			s_instance.ShowSlots();
		}
	}

	public static void TurnOff()
	{
		s_hidden = true;
		if (s_instance) {
			s_instance.ShowSlots();
		}
	}

	/// <summary>
	/// While an item is being flown in, flown back, or forced (ItemPresentation shows it).
	/// </summary>
	public static bool IsAnimating(InventoryItem item)
	{
		return s_forced.Contains(item) || (s_instance && s_instance.m_flying.Contains(item));
	}

	public static void ForceAnimate(InventoryItem item, StateBool stateVar)
	{
		s_forced.Add(item);
	}

	public static void ForceStopAnimate(InventoryItem item, StateBool stateVar)
	{
		s_forced.Remove(item);
	}

	/// <summary>
	/// Flies the item from where it was gained (a copy of the sprite showing uv) into its slot; the
	/// slot shows it once it has arrived.
	/// </summary>
	public static Coroutine AnimateItemAcquisition(InventoryItem item, Transform from, SpriteUV uv, SpriteMaterial material, StateBool stateVar)
	{
		return s_instance.StartCoroutine(s_instance.Fly(item, from.position, uv, material));
	}

	/// <summary>
	/// The next rebuild flies the item into its slot from target.
	/// </summary>
	public static void AddAnimatingItemTargetEntry(InventoryItem item, Vector3 target)
	{
		s_instance.m_entries[item] = target;
	}

	public static void PleaseRebuildDisplay()
	{
		s_instance.m_rebuild = true;
	}

	/// <summary>
	/// A release handed on by an interloper: on a slot it is that slot's click, elsewhere it tries
	/// the selected item on hitObject.
	/// </summary>
	public static void PassInputUp(Vector2 inputPosition, GameObject hitObject)
	{
		InventoryDisplayItem slot = hitObject != null ? hitObject.GetComponent<InventoryDisplayItem>() : null;
		if (slot != null) {
			SlotClicked(slot);
		} else {
			PassInputUpListener(inputPosition, hitObject);
		}
	}

	/// <summary>
	/// The release as every input listener sees it. Releases on slots are left to the slots.
	/// </summary>
	public static void PassInputUpListener(Vector2 inputPosition, GameObject hitObject)
	{
		if (s_selected == null || (hitObject != null && hitObject.GetComponent<InventoryDisplayItem>() != null)) {
			return;
		}
		s_instance.m_releasePending = true;
		s_instance.m_releasePosition = inputPosition;
	}

	/// <summary>
	/// A click on a slot picks its item up, or puts it back when it is the one held.
	/// </summary>
	public static void SlotClicked(InventoryDisplayItem slot)
	{
		if (s_hidden || slot.Item == null) {
			return;
		}
		CurrentlySelectedItem = slot.Item == s_selected ? null : slot.Item;
	}

	public void InputUp(Vector2 inputPosition, GameObject hitObject)
	{
		PassInputUpListener(inputPosition, hitObject);
	}

	public void InputDown(Vector2 inputPosition, GameObject hitObject) {}

	public void InputDrag(Vector2 inputPosition, GameObject hitObject) {}

	protected void Awake()
	{
		s_instance = this;
	}

	protected void Start()
	{
		HybridInput.AddListener(this);
		ShowSlots();
	}

	protected void OnDestroy()
	{
		HybridInput.RemoveListener(this);
		if (s_instance == this) {
			s_instance = null;
		}
	}

	/// <summary>
	/// Puts down the item of this frame's release once the hit object has had the chance to take
	/// it, then brings the slots up to date.
	/// </summary>
	protected void LateUpdate()
	{
		if (m_releasePending) {
			m_releasePending = false;
			InventoryItem item = s_selected;
			bool used = UsedSelectedItem;
			CurrentlySelectedItem = null;
			if (item != null && !used && item.Owned) {
				Vector3 from = new Vector3(m_releasePosition.x, m_releasePosition.y, transform.position.z);
				StartCoroutine(Fly(item, from, item.m_icon, SlotMaterial()));
			}
		}
		if (m_rebuild) {
			Rebuild();
		}
	}

	/// <summary>
	/// Fills the slots with the held items in bar order; an item in flight or in hand leaves its
	/// slot empty. Items with a target entry start their flight in from it.
	/// </summary>
	protected void Rebuild()
	{
		m_rebuild = false;
		foreach (KeyValuePair<InventoryItem, Vector3> entry in new List<KeyValuePair<InventoryItem, Vector3>>(m_entries)) {
			StartCoroutine(Fly(entry.Key, entry.Value, entry.Key.m_icon, SlotMaterial()));
		}
		m_entries.Clear();
		int slot = 0;
		foreach (InventoryItem item in m_items) {
			if (item.Owned && slot < m_slots.Length) {
				m_slots[slot++].Show(item, item != s_selected && !m_flying.Contains(item));
			}
		}
		for (; slot < m_slots.Length; slot++) {
			m_slots[slot].Show(null, false);
		}
	}

	protected void ShowSlots()
	{
		foreach (InventoryDisplayItem slot in m_slots) {
			slot.gameObject.active = !s_hidden;
		}
	}

	protected SpriteMaterial SlotMaterial()
	{
		return m_slots.Length > 0 ? m_slots[0].GetComponent<Sprite>().SpriteMaterial : SpriteMaterial.AlphaBlended;
	}

	/// <summary>
	/// Where the item's slot is (the bar itself when the slots are full).
	/// </summary>
	protected Vector3 SlotPosition(InventoryItem item)
	{
		int index = 0;
		foreach (InventoryItem other in m_items) {
			if (other == item) {
				break;
			}
			if (other.Owned) {
				index++;
			}
		}
		return index < m_slots.Length ? m_slots[index].transform.position : transform.position;
	}

	protected IEnumerator Fly(InventoryItem item, Vector3 from, SpriteUV uv, SpriteMaterial material)
	{
		m_flying.Add(item);
		m_rebuild = true;
		GameObject actor = new GameObject(item.name + " flight", typeof(Sprite));
		Sprite sprite = actor.GetComponent<Sprite>();
		sprite.SpriteMaterial = material;
		sprite.SetSpriteUV(uv);
		for (float t = 0f; t < m_flightTime; t += Time.deltaTime) {
			actor.transform.position = Vector3.Lerp(from, SlotPosition(item), Mathf.SmoothStep(0f, 1f, t / m_flightTime));
			yield return null;
		}
		Destroy(actor);
		m_flying.Remove(item);
		m_rebuild = true;
	}
}
