/*
 * Other code can fly a sprite copy of a collected journal item toward this button. The call plays
 * the added sound, and the coroutine smoothsteps the copy's position and scale over a time based
 * on distance and m_attractRate. It then destroys the copy and plays the button's animation.
 * Pressing the button toggles Book.Open, and Update shows the new-entry glow only while the GUI is
 * visible and the book is closed.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Button that opens and closes the book; collected journal pages fly to it
/// </summary>
[AddComponentMenu("GUI/Book Button")]
public class BookButton : MonoBehaviour
{
	public Sprite m_newEntryGlow;
	public AudioClip m_journalItemAdded;
    public float m_attractRate;
	
    /// <summary>
    /// Set by every Awake, so the last button to wake is the one used.
    /// </summary>
    protected static BookButton s_instance = null;

    public static Coroutine CollectJournalItem(Transform trans, SpriteUV spriteUV, SpriteMaterial material)
	{
		AudioManager.PlaySFX(s_instance.m_journalItemAdded);
		return s_instance.StartCoroutine(s_instance._CollectJournalItem(trans, spriteUV, material));
	}
	
	protected void Awake()
	{
		s_instance = this;
	}

	private void OnButtonPressed()
	{
		bool open = !Book.Open;
		Book.Open = open;
		if (open)
		{
			// PlayQueued starts "Fade In" only after the animations already playing have finished.
			Book.InstanceTransform.parent.animation.PlayQueued("Fade In");
        }
	}

	private void Update()
	{
        if (m_newEntryGlow)
		{
			m_newEntryGlow.renderer.enabled = GameGUIManager.Visible && !Book.Open;
		}
	}

	private IEnumerator _CollectJournalItem(Transform trans, SpriteUV spriteUV, SpriteMaterial material)
	{
		if (trans == null)
		{
        	Debug.LogWarning("Can't animate acquisition without transform.");
			yield break;
        }
		
		GameObject actor = new GameObject("Journal Pickup Actor", new System.Type[]{typeof(Sprite)});
        Sprite sprite = actor.GetComponent<Sprite>();
        sprite.SpriteMaterial = material;
        sprite.SetSpriteUV(spriteUV);
        sprite.transform.position = trans.position;
		sprite.transform.localScale = trans.localScale;
		sprite.transform.eulerAngles = trans.eulerAngles;

		Vector3 startScale = actor.transform.localScale;
		Vector3 endScale = startScale * 0.25f;

		Vector3 start = actor.transform.position;
		// The flight starts 20 units below the button's z.
		start.z = transform.position.z - 20;
		float distance = (start - transform.position).magnitude;
		// The speed is constant on average: 100 units at an m_attractRate of 200 takes 0.5
		// seconds.
		float duration = distance / m_attractRate;
        
        float param = 0;
        while (param < duration)
        {
			// If something else destroys the copy, the flight stops early.
			if (!actor)
			{
				break;	
			}
			
            float progress = param / duration;
			actor.transform.position = Vector3.Lerp(start, transform.position, Mathf.SmoothStep(0, 1, progress));
			actor.transform.localScale = Vector3.Lerp(startScale, endScale, Mathf.SmoothStep(0, 1, progress));
            yield return null;
            param += Time.deltaTime;
        }
		if (actor)
		{
			Destroy(actor);
		}
		// Plays the button's default animation even when the flight ended early.
		animation.Play();
	}
}
