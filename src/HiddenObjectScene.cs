/*
 * Runs a hidden-object scene through one registered instance that the static entry points reach.
 * Start picks the findable objects: all required ones, plus seeded-shuffled optional ones grouped
 * by PrettyName, until the label list is full. It then fills the labels and restores earlier finds
 * from a saved bool array. A find plays the object's animation, shrinks or strikes out its label,
 * saves the profile, and flies the object away. Once every chosen object is found, TryFinishScene
 * hides the labels and runs the action queues. As the hint user, the scene points the hint at the
 * first unfound chosen object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Veltalia;

[AddComponentMenu("Activity/Hidden Object Scene/Hidden Object Scene")]
public class HiddenObjectScene : MonoBehaviour, IHintUser
{
	protected const float FlyAwayTime = 2.0f;
	protected const float StrikeoutTime = 0.5f;
	protected const float kOverlapRejectionThreshold = 16.0f;
	
	/// <summary>
	/// Set in Awake and OnEnable, cleared in OnDisable and OnDestroy. The static methods log an
	/// error and do nothing while it is null.
	/// </summary>
	protected static HiddenObjectScene m_instance;
	
	public HiddenObjectLabelList	m_normalLabelList;		// name is a historical accident
	public HiddenObjectLabelList	m_smallScreenLabelList;
	protected HiddenObjectLabelList	m_currentLabelList;
	
	public HOListTouchScroller 		m_smallScreenBacking;
	public Sprite					m_normalBacking;
	
	public HiddenObject[] 	m_requiredObjects;
	public HiddenObject[]	m_optionalObjects;
	public GameObject		m_hintPrefab;
	public Animation		m_hidingAnimation;
	public AudioClip[] 		m_hoFindingSounds;
	public StateBoolArray 	m_objectsFoundVar;
	public ActionQueue		m_fanfareActionQueue;
	public ActionQueue		m_actionQueue;
	public AudioClip 		m_entrySFX;
	
	public bool m_isRedux	=	false;	
	public bool m_isZoom	=	false;
	/// <summary>
	/// Raised when _GetObject or TryFinishScene starts and lowered when it runs to its end, so a
	/// nonzero value means one of them is in progress.
	/// </summary>
	public int m_canCloseZoom = 0;

	/// <summary>
	/// Seeded-shuffled order. Index i here is also index i in m_objectsFoundVar, so the same seed
	/// must produce the same order for saved flags to line up.
	/// </summary>
	protected HiddenObject[] m_chosenObjects;
	/// <summary>
	/// Counts completed finds, which drive the scene's completion.
	/// </summary>
	protected int m_objectsFound;
	/// <summary>
	/// Counts taps as they happen, so the last object is known before its animation ends.
	/// </summary>
	protected int m_objectsClicked;
	
	private bool m_saving = false;
	
	public static bool InHiddenObjectScene()
	{
		// Unity's object-to-bool conversion gives false when no instance is registered or it was
		// destroyed.
		return m_instance;
	}

	public static void GiveHOHint()
	{
		Debug.Log("GIVE HO HINT");

		if (!m_instance) {
			Debug.LogError ("GiveHOHint() called, but there is no HiddenObjectScene present and registered");
			return;
		}
		
		PinchZoom zoomScript = m_instance.GetComponent<PinchZoom>();
		
		for (int i=0; i < m_instance.m_chosenObjects.Length; i++) {
			// ChosenIndex is -1 for objects that are unchosen or already found (SetFound clears
			// it), so the hint goes to the first unfound object in shuffled order, and only one
			// hint is given.
			if (m_instance.m_chosenObjects[i].ChosenIndex < 0)
				continue;
				
			HiddenObject ho = m_instance.m_chosenObjects[i];
			Sprite s = ho.GetComponent<Sprite>();
			MeshCollider mc = ho.GetComponent<MeshCollider>();
			
			if (s != null && mc != null && s.m_collisionPolygons != null && s.m_collisionPolygons.Length > 0)
			{
				// The hint points at the first vertex of the first collision polygon, converted to
				// world space. Without polygon data it uses the object's pivot at a fixed depth.
				Vector2 localP = s.m_collisionPolygons[0].points[0];
				
				Vector3 p = ho.transform.TransformPoint(new Vector3(localP.x, localP.y, 0));

				HintHandler.ShowHint(p);
			}
			else
			{
				Vector3 p = ho.transform.position;
				p.z = -2800;
				
				HintHandler.ShowHint(p);
			}
			
			Debug.Log("### Use Hint HO (" + Application.loadedLevelName + ", " + ho.PrettyName + ") ###");
			Veltalia.HogAnalytics.useHint(Application.loadedLevelName, ho.PrettyName);
			return;
		}
	}

	public static void GetObject(HiddenObject ho)
	{
		if (!m_instance) {
			Debug.LogError ("GetObject() called, but there is no HiddenObjectScene present and registered");
			return;
		}
		
		m_instance.StartCoroutine(m_instance._GetObject(ho));
	}
	
	public static void GetAllObjects()
	{
		if (!m_instance) {
			Debug.LogError ("GetAllObjects() called, but there is no HiddenObjectScene present and registered");
			return;
		}
		
		m_instance._GetAllObjects();
	}
	
	public static Coroutine StandardItemFlydown(Transform tform)
	{
		if (!m_instance) {
			Debug.LogError ("StandardItemFlydown called, but there is no HiddenObjectScene present and registered");
			return null;
		}

		return m_instance.StartCoroutine(m_instance.StandardItemFlydownCoroutine(tform));
	}

    public HintMode GetHintMode()
    {
        return HintMode.HINT;
    }

    public HintUsageMode OnHintRequest()
    {
        HiddenObjectScene.GiveHOHint();
        return HintUsageMode.CONSUME;
    }
	
#region Monobehaviour
	protected void Awake()
	{
		m_instance = this;
	}
	
	protected void Start()
	{
		HintStatus.RegisteredHintUser = this;
		InventoryDisplay.TurnOff();
	
		// With two distinct lists, large screens use the normal list and hide the small-screen
		// list and its backing; other screens do the reverse. With one list, the normal list is
		// used.
		if (m_smallScreenLabelList && m_smallScreenLabelList != m_normalLabelList) {
			if (DisplayMetrics.LargeScreen) {
                m_currentLabelList = m_normalLabelList;
				m_smallScreenLabelList.gameObject.SetActiveRecursively(false);
				m_smallScreenBacking.gameObject.SetActiveRecursively(false);
			} else {
                m_currentLabelList = m_smallScreenLabelList;
				m_normalLabelList.gameObject.SetActiveRecursively(false);
				m_normalBacking.gameObject.SetActiveRecursively(false);
			}
		} else {
			m_currentLabelList = m_normalLabelList;
		}
		
		for (int i=0; i < m_currentLabelList.Strikeouts.Length; i++) {
			m_currentLabelList.Strikeouts[i].renderer.enabled = false;
		}
		
		// Resetting every object to -1 means anything not picked below counts as unchosen.
		for (int i=0; i < m_requiredObjects.Length; i++) {
			m_requiredObjects[i].ChosenIndex = -1;
		}
		
		for (int i=0; i < m_optionalObjects.Length; i++) {
			m_optionalObjects[i].ChosenIndex = -1;
		}

		HashSet<string> prettyNameUsed = new HashSet<string>();
		
		List<HiddenObject> desiredObjects = new List<HiddenObject>();

		// Required objects are always chosen and take the first indices before the final shuffle.
		for (int i=0; i < m_requiredObjects.Length; i++) {
			m_requiredObjects[i].ChosenIndex = desiredObjects.Count;
			desiredObjects.Add(m_requiredObjects[i]);
			prettyNameUsed.Add(m_requiredObjects[i].PrettyName);
		}
		
		int seed = StateManager.HOSeed();
		
		System.Random rnd = new System.Random(seed);
		// Seeded Fisher-Yates shuffle. With 3 optional objects, i=3 swaps slot 2 with a slot in
		// 0..2, then i=2 swaps slot 1 with a slot in 0..1.
		for (int i=m_optionalObjects.Length; i > 1; i--) {
			int j = rnd.Next() % i;
			HiddenObject tmp = m_optionalObjects[i-1];
			m_optionalObjects[i-1] = m_optionalObjects[j];
			m_optionalObjects[j] = tmp;
		}
		
		var shuffledOptional = new List<HiddenObject>(m_optionalObjects);
		
		// for each dstinct object (in prettyname), find all objects matching said name
		var currentOptional = new List<HiddenObject>();
		
		// Groups objects by PrettyName in order of each name's first appearance: the shuffled list
		// [A1,B1,A2] becomes [A1,A2,B1]; A2 is skipped when reached because it was already added.
		foreach (HiddenObject obj in shuffledOptional)
		{
			HiddenObject ho = obj;
			if (currentOptional.Exists((HiddenObject x) => { return x == ho; })) // already added pretty name for this one
				continue;

			var same = shuffledOptional.FindAll((HiddenObject x) => { return x.PrettyName == ho.PrettyName; });
			
			foreach (HiddenObject h in same)
				currentOptional.Add(h); // add all same ones
		}
		
		// Redux removes and destroys whole name groups from the front, up to Labels.Length-1
		// names. With 4 labels and [A,A,B,C,D], A, A, B and C are destroyed, and the loop stops at
		// D.
		if (m_isRedux)
		{
			int currentNames = 0;
			int maxNames = m_currentLabelList.Labels.Length -1; // may be too many anyways but doesn't hurt
			
			string lastPrettyName = String.Empty;
			List<HiddenObject> toDestroy = new List<HiddenObject>();
			
			foreach (HiddenObject obj in currentOptional)
			{
				if (currentNames >= maxNames && obj.PrettyName != lastPrettyName)
				{
					break;
					
				} else {
				
					if (obj.PrettyName != lastPrettyName)
					{
						lastPrettyName = obj.PrettyName;
						currentNames++;
					}

					toDestroy.Add(obj);
				}
			}

			foreach (HiddenObject obj in toDestroy)
			{
				Debug.Log("Destroying Object: " + obj.PrettyName);
				currentOptional.Remove(obj);
				Destroy(obj.gameObject);
			}
		}


		m_optionalObjects = currentOptional.ToArray(); // oh well
		
		if (m_isRedux)
			Array.Reverse(m_optionalObjects);
		
		List<HiddenObject> usealreadyfound = new List<HiddenObject>();

		for (int i=0; i < m_optionalObjects.Length && prettyNameUsed.Count < m_currentLabelList.Labels.Length; i++) {
			m_optionalObjects[i].ChosenIndex = desiredObjects.Count;
			desiredObjects.Add(m_optionalObjects[i]);
			prettyNameUsed.Add(m_optionalObjects[i].PrettyName);
		}
		
		for (int i=0; i < usealreadyfound.Count && prettyNameUsed.Count < m_currentLabelList.Labels.Length; i++) {
			Debug.Log("Using " + usealreadyfound [i].name + " anyways");
			usealreadyfound[i].ChosenIndex = desiredObjects.Count;
			desiredObjects.Add(usealreadyfound[i]);
			prettyNameUsed.Add(usealreadyfound[i].PrettyName);
		}
		
		m_chosenObjects = desiredObjects.ToArray();
		
		// A fresh generator with the same seed shuffles the chosen set; this order decides label
		// filling and the saved-flag indexes.
		rnd = new System.Random(seed);
		for (int i=m_chosenObjects.Length; i > 1; i--) {
			int j = rnd.Next() % i;
			HiddenObject tmp = m_chosenObjects[i-1];
			m_chosenObjects[i-1] = m_chosenObjects[j];
			m_chosenObjects[j] = tmp;
		}
		
		int unusedIndex =0;
		
		// Each chosen object adds its name to the label with the same Name. A name with no
		// matching label takes labels in order from 0.
		for (int i = 0; i < m_chosenObjects.Length; i++)
		{
			int index = System.Array.FindIndex(m_currentLabelList.Labels, (HiddenObjectLabel label) => {
				return label.Name == m_chosenObjects[i].PrettyName;
			});
			
			if (index < 0)
			{
				index = unusedIndex++;
			}
			
			m_currentLabelList.Labels[index].Add(m_chosenObjects[i].PrettyName);
		}
		
		// Flags are created only when no save exists; otherwise the saved array is reused as is.
		if (m_objectsFoundVar.Value.Length == 0) 
			m_objectsFoundVar.Value = new bool[m_chosenObjects.Length];
		
		bool[] objectsFound = m_objectsFoundVar.Value;
		
		// An unchosen object is destroyed when its name is already on the list, so no second copy
		// can be found. Otherwise only its collider is removed, leaving it visible but
		// unclickable.
		for (int i=0; i < m_optionalObjects.Length; i++) {
			if (Array.IndexOf(m_chosenObjects, m_optionalObjects[i]) < 0) {
				if (prettyNameUsed.Contains(m_optionalObjects[i].PrettyName)) {
					Destroy(m_optionalObjects[i].gameObject);
				} else {
					Destroy(m_optionalObjects[i].collider);
				}
			}
		}
		
		// Update objects and strikeouts to be disabled already, if they've found the object previously
		for (int i=0; i < m_chosenObjects.Length; i++) {
			// SetFound also strikes out emptied labels and starts a save for each restored find.
			if (objectsFound[i]) {
				SetFound(m_chosenObjects[i]);
				m_chosenObjects[i].gameObject.active = false;
				m_objectsClicked++;
				m_objectsFound++;
			}
		}
		
		for (int i=0; i < m_currentLabelList.Labels.Length; i++)
			m_currentLabelList.Labels[i].UpdateName();


		// Covers scenes that were already complete when loaded.
		StartCoroutine(TryFinishScene());
		
        if (m_entrySFX)
            AudioManager.PlaySFX(m_entrySFX);
	}
	
	protected void OnEnable()
	{
		// Re-registers after OnDisable cleared the instance, without replacing one that is already
		// registered.
		if (m_instance == null)
				{
			m_instance = this;
		}
		HintStatus.RegisteredHintUser = this;
		InventoryDisplay.TurnOff();
	}
	
	protected void OnDisable()
	{
		Debug.Log("Disable HO");
		m_instance = null;
		HintStatus.RegisteredHintUser = null;
		InventoryDisplay.TurnOn();
	}
	
	protected void OnDestroy()
	{	
		// Skips the cleanup when OnDisable has already done it.
		if (m_instance != null)
		{
			Debug.Log("Destroy HO");
			m_instance = null;
			HintStatus.RegisteredHintUser = null;
			InventoryDisplay.TurnOn();
		}
	}
#endregion
	
	protected IEnumerator _GetObject(HiddenObject ho)
	{
		m_canCloseZoom++;
	
		bool isValidObject = false;

		for (int i=0; i < m_chosenObjects.Length; i++) {
			if (m_chosenObjects[i] == ho) {
				isValidObject = true;
				break;
			}
		}
		
		if (!isValidObject) {
			Debug.LogWarning(ho.name + " is not in the list of findable objects but was found somehow anyways");
			yield break;
		}

		
		m_objectsClicked++;
		
		// With 8 chosen objects, the 8th tap makes this true, so the lockout starts before the
		// final animation.
		bool lastObject = (m_objectsClicked == m_chosenObjects.Length);
		
		if (lastObject) {
			HintStatus.RegisteredHintUser = null;
			SkippableLockout.Add();
		}
		
		// When an override exists but its clip is null, no sound plays.
		if (HiddenObjectOnFound.CheckPickupSoundOverride(ho))
		{
			AudioClip overrideSFX = HiddenObjectOnFound.GetPickupSoundOverride(ho);
			if (overrideSFX != null)
			{
				AudioManager.PlaySFX(overrideSFX, true, false);
			}
		} else
			AudioManager.PlaySFX(m_hoFindingSounds, true);

		
		ho.gameObject.layer = Layer.GetIgnore(ho.gameObject); // necessary to ignore additional mouse events!
		
		// move the object in front of the UI
		Vector3 pos = ho.transform.localPosition;
		
		// Zoom scenes use a shallower depth; StandardItemFlydownCoroutine uses the same two
		// depths.
		if (!m_isZoom)
			pos.z = (-1000);
		else 
			pos.z = (-300);
		
		ho.transform.localPosition = pos;
		ho.animation.Play();
		
		yield return new WaitForSeconds(ho.animation.clip.length);
		
		if (lastObject) {
			SkippableLockout.Subtract();
		}
		
		SetFound(ho);
		
		bool interloped = false;
		
		// A custom OnFound coroutine replaces the standard fly-down.
		if (HiddenObjectOnFound.Exists(ho)) {
			yield return HiddenObjectOnFound.OnFound(ho);
			interloped = true;
		}

		// Finds are counted only after SetFound and any OnFound handler finish.
		m_objectsFound++;
		StartCoroutine(TryFinishScene());
		
		if (!interloped) {
			yield return StandardItemFlydown(ho.transform);
		}
		
		m_canCloseZoom--;
	}
	
	protected IEnumerator TryFinishScene()
	{
		m_canCloseZoom++;
	
		if (m_objectsFound == m_chosenObjects.Length) {
			// Indexes Labels with each Strikeouts index, so the label list must be at least as
			// long as the strikeouts.
			for (int i=0; i < m_currentLabelList.Strikeouts.Length; i++) {
				m_currentLabelList.Strikeouts[i].renderer.enabled = false;
				m_currentLabelList.Labels[i].renderer.enabled = false;
			}
			
			// The lockout spans the hiding animation and fanfare. The final action queue is
			// started without being awaited.
			SkippableLockout.Add();

			m_hidingAnimation.Play();
			
			if (m_fanfareActionQueue != null) {
				yield return m_fanfareActionQueue.StartActionQueue();
			}

			InventoryDisplay.TurnOn();
			
			if (ItemParade.ItemParadeExists) {
				ItemParade.StartItemParade();
			}

			if (m_actionQueue)
				m_actionQueue.StartActionQueue();

			SkippableLockout.Subtract();
		}
		
		m_canCloseZoom--;
	}
	
	protected void SetFound(HiddenObject ho)
	{
		ho.ChosenIndex = -1;
		
		int index = System.Array.FindIndex(m_currentLabelList.Labels, (HiddenObjectLabel l) => {
			return l.Name == ho.PrettyName;
		});
		
		// Labels hold a count per name; Remove takes one off. When UpdateName reports the label
		// empty, the strikeout at the same index animates, so strikeouts run parallel to labels.
		HiddenObjectLabel label = m_currentLabelList.Labels[index];
		
		label.Remove();
		
		if (label.UpdateName()) { // it fully disappeared!

			
			StartCoroutine(AnimateStrikeout(m_currentLabelList.Strikeouts[index]));
		}

		int i = Array.IndexOf(m_chosenObjects, ho);
		m_objectsFoundVar.Value[i] = true;
		
		StartCoroutine(_Save());
	}

	protected IEnumerator _Save()
	{
		// Requests made while a save waits for the profile lock are dropped. The waiting save runs
		// after the lock clears, so it still stores the latest flags.
		if (m_saving) {
			yield break;
		}
		
		m_saving = true;
		
		while (ProfileLock.Locked) {
			yield return null;
		}
		
		ProfileManager.CurrentProfile.Save();
		
		m_saving = false;
	}

	protected void _GetAllObjects()
	{
		for (int i=0; i < m_chosenObjects.Length; i++) {
			// Found objects are deactivated at Start or by the fly-down, so only those not yet
			// found are collected.
			if (m_chosenObjects[i].gameObject.active) {
				StartCoroutine(_GetObject(m_chosenObjects[i]));
			}
		}
	}
	
	protected IEnumerator AnimateStrikeout(Sprite strikeout)
	{
		
		// On small screens the backing list first scrolls to the label, then the strikeout draws.
		if (!DisplayMetrics.LargeScreen && m_smallScreenBacking) {
			// line up the strikeout's parent (the label) which is roughly where the event started
			yield return m_smallScreenBacking.ScrollToShow(strikeout.transform.parent.localPosition);
		}
		
		strikeout.renderer.enabled = true;
		float endTime = Time.time + StrikeoutTime;
		
		// right border starts at 1 when the strikeout starts, going to 0 when it ends
		while (Time.time < endTime) {
			// Runs from 1 down to 0: 0.25 s into the 0.5 s strikeout, t is 0.5 and the right
			// border sits at half width.
			float t = (endTime - Time.time) / StrikeoutTime;
			strikeout.m_rightBorder = t;
			strikeout.SyncWithAtlas();
			yield return 1;
		}
		
		strikeout.m_rightBorder = 0;
		strikeout.SyncWithAtlas();
	}
	
	protected IEnumerator StandardItemFlydownCoroutine(Transform ho)
	{
		// standard flydown
		float startTime = Time.time;
		Vector3 startPosition = ho.localPosition;
		Vector3 endPosition = new Vector3(0.0f, -800, -1000);
		
		if (m_isZoom)
		{
			endPosition.z = -300;
		}

		while (Time.time < startTime + FlyAwayTime) {
			// Objects starting left of center spin +200 degrees about z, and the others spin -200.
			bool leftSide = startPosition.x < 0;

			float t = Mathfx.Cerp01(0.0f, 1.0f, (Time.time - startTime) / FlyAwayTime);
			ho.localPosition = Vector3.Lerp(startPosition, endPosition, t);
			ho.localEulerAngles = Vector3.Lerp(Vector3.zero, Vector3.forward * (leftSide ? 200.0f : -200.0f), t);
			yield return 1;
		}
		
		// Deactivating excludes the object from _GetAllObjects.
		ho.gameObject.active = false;
	}
}
