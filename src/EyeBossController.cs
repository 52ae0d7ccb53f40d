/*
 * Runs a boss minigame in which an eye floats left and right between MinX and MaxX while trees
 * grown through EyeBossInput either narrow its range or hit it. Block compares the eye's edges
 * with a tree's edges. A tree clear of the eye becomes a new bound; a tree overlapping it calls
 * Hit. A normal hit stops the float, takes one health after two seconds and restarts the float
 * with full bounds, and the hit that brings Health to zero runs _Complete. A hint starts Skip,
 * which tries all three trees at once, and any hit during a skip leads straight to completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EyeBossController : MonoBehaviour, IMetaStateControlled, IHintUser
{
    private const string MinigameName = "Eye Boss";
    bool isRegistered = false;
    protected MetaState m_controller;
    private bool m_setCurrentState = false;
	public TaggedText Instructions;
    public StateBool Complete;
    public ActionQueue CompleteQueue;

    bool SkipGame = false;
    
	public Animation EyeAnim;
	public int MaxHealth = 3;
	/// <summary>
	/// Hits left; EyeHit lowers it and ends the game at zero.
	/// </summary>
	private int Health = 3;
    public Sprite HealthBar;
	
	/// <summary>
	/// Set by Hit to end the FloatAround loop on its next frame; FloatAround clears it when it
	/// starts again.
	/// </summary>
	bool EndFloat = false;
	/// <summary>
	/// False moves the eye toward +x and true toward -x; FloatAround flips it at each bound.
	/// </summary>
	bool Direction = false;
    /// <summary>
    /// Lets _Complete run once, even when several HitSkip runs start it because more than one tree
    /// hit the eye during a skip.
    /// </summary>
    bool isComplete = false;
	
	/// <summary>
	/// Current float range; Update and HitEnd reset it to LowX and HighX, and Block narrows it.
	/// </summary>
	float MinX;
	float MaxX;
	public float LowX;
	/// <summary>
	/// X centres of the trees; TreeWidth and EyeWidth serve as half-widths in Block's edge tests.
	/// </summary>
	public float Tree1X;
	public float Tree2X;
	public float Tree3X;
	public float HighX;
	public float TreeWidth;
	public float EyeWidth;
	
	public StateBool Tree1;
	public StateBool Tree2;
	public StateBool Tree3;
	public EyeBossInput TreeInput1;
	public EyeBossInput TreeInput2;
	public EyeBossInput TreeInput3;
	bool FirstTree;
	bool SecondTree;
	
	public AudioClip CompleteClip;
	public AudioClip SwapClip;
	public AudioClip HitEyeClip;
    public float hitDelay = 0.0f;   
	
	public ActionQueue ResetEye;    
    
    public HintMode GetHintMode()
	{
		return HintMode.SKIP;
	}
	public HintUsageMode OnHintRequest()
	{
		HintStatus.RegisteredHintUser = null;
		StartCoroutine("Skip");
		return HintUsageMode.CONSUME;
	}
	
	public MetaState Controller
    {
        get
        {
            if ((Application.isEditor && !Application.isPlaying) || !m_controller)
            {
                m_controller = MetaState.FindController(transform);
            }
            return m_controller;
        }
        set
        {
            m_controller = value;
        }
    }
	
	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];

	public void SyncToMetaState()
    {
    }

	public MinigameInfo CurrentStateInfo()
    {
        return m_stateInfo[Controller.State];
    }
    public void OnMetaStateChange()
    {
        if (Controller == null)
        {
            Debug.LogWarning(name + " cannot handle callback without MetaState component");
            return;
        }
        if (Controller.State >= m_stateInfo.Length)
        {
            Debug.LogWarning(name + " lacks info for state " + Controller.State + ", is it synced?");
            return;
        }
        if (!m_setCurrentState)
        {
            m_setCurrentState = true;
        }
        else
        {
        }
    }

    /// <summary>
    /// Marks the game skipped and grows every remaining tree. Completion comes through Hit's skip
    /// branch for any tree that overlaps the eye. The lockout covers the 2.5 second wait and the
    /// completion sound.
    /// </summary>
    IEnumerator Skip()
    {
        if (SkipGame)
        {
            yield break;
        }
        SkippableLockout.Add();
        HintStatus.RegisteredHintUser = null;
        SkipGame = true;

        // Try does nothing for a tree already grown, burnt or locked.
        TreeInput1.Try();
        TreeInput2.Try();
        TreeInput3.Try();

        yield return new WaitForSeconds(2.5f);

        if (CompleteClip != null)
        {
            AudioManager.PlaySFX(CompleteClip);
        }

        SkippableLockout.Subtract();
    }
	
	public void Block(int TreeID)
	{
		if(TreeID == 0)
		{
			// Tree 1 bounds the eye only from the left. With Tree1X 100, TreeWidth 10 and EyeWidth
			// 20, an eye at 150 has its left edge at 130 > 110 and MinX becomes 130, while an eye
			// at 125 is hit.
			if(transform.position.x - EyeWidth > Tree1X + TreeWidth)
			{
				MinX = Tree1X + TreeWidth + EyeWidth;
				if(!FirstTree)
				{
					FirstTree = true;
				}
				else
				{
					SecondTree = true;
				}
			}
			else
			{
				Hit();
			}
		}
		else if(TreeID == 1)
		{
			// The middle tree bounds from whichever side the eye is on: it raises MinX when the
			// eye is to its right and lowers MaxX when the eye is to its left. Overlap is a hit.
			if(transform.position.x - EyeWidth > Tree2X + TreeWidth)
			{
				MinX = Tree2X + TreeWidth + EyeWidth;
				if(!FirstTree)
				{
					FirstTree = true;
				}
				else
				{
					SecondTree = true;
				}
			}
			else if(transform.position.x + EyeWidth < Tree2X - TreeWidth)
			{
				MaxX = Tree2X - TreeWidth - EyeWidth;
				if(!FirstTree)
				{
					FirstTree = true;
				}
				else
				{
					SecondTree = true;
				}
			}
			else
			{
				Hit();
			}
		}
		else if(TreeID == 2)
		{
			// Tree 3 bounds only from the right, lowering MaxX.
			if(transform.position.x + EyeWidth < Tree3X - TreeWidth)
			{
				MaxX = Tree3X - TreeWidth - EyeWidth;
				if(!FirstTree)
				{
					FirstTree = true;
				}
				else
				{
					SecondTree = true;
				}
			}
			else
			{
				Hit();
			}
		}
	}
	
	IEnumerator _HitSFX()
    {
        yield return new WaitForSeconds(hitDelay);
        AudioManager.PlaySFX(HitEyeClip);
    }

	/// <summary>
	/// Both branches stop the float. During a skip the bar's right border is set to 0 and HitSkip
	/// completes after one second; otherwise EyeHit takes one health.
	/// </summary>
	void Hit()
	{
		if(HitEyeClip != null)
		{
           StartCoroutine(_HitSFX());
		}
		if(SkipGame)
		{
			EndFloat = true;
			HealthBar.m_rightBorder = 0;
			HealthBar.SyncWithAtlas();
			//finished the skip
			StartCoroutine("HitSkip");
		}
		else
		{
			//done in the minigame
			EndFloat = true;
			StartCoroutine("EyeHit");
		}
	}
	
	/// <summary>
	/// After two seconds, lowers Health and sets the bar's right border to 1 - 0.33 × Health: 0.34
	/// with two left, 0.67 with one, 1 at zero.
	/// </summary>
	IEnumerator EyeHit()
	{
		yield return new WaitForSeconds(2);
        Health--;
		HealthBar.m_rightBorder = 1-.33f*Health;
		HealthBar.SyncWithAtlas();
		if(Health > 0)
		{
			EyeAnim.Play("EyeHit");
			StartCoroutine("HitEnd");
		}
		else
		{
            StartCoroutine(_Complete());
		}
	}

    /// <summary>
    /// Waits while ProfileLock is locked before starting the completion queue and the end-of-game
    /// analytics, which receive false after a skip.
    /// </summary>
    IEnumerator _Complete()
    {
        if(isComplete)
        {
            yield break;
        }
        isComplete = true;
        while (ProfileLock.Locked)
        {
            yield return null;
        }
		CompleteQueue.StartActionQueue ();
        Debug.Log("### End Minigame ( Eye Boss, " + DifficultyManager.GetDifficultyString() + ") ###");
        Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
		yield break;
    }

	IEnumerator HitSkip()
	{
		yield return new WaitForSeconds(1);
		Appearance.CrossfadeTime = 0.2f;
        StartCoroutine(_Complete());
	}
	
	/// <summary>
	/// After the hit clip, restores the full LowX to HighX range, dropping any tree bounds, and
	/// restarts the float.
	/// </summary>
	IEnumerator HitEnd()
	{
		yield return new WaitForSeconds(EyeAnim.GetClip("EyeHit").length);
		MinX = LowX;
		MaxX = HighX;
		EyeAnim.Play("EyeHover");
		StartCoroutine("FloatAround");
	}
	
	/// <summary>
	/// Each frame covers deltaTime × 1.85 of a 100-unit step, about 3.1 units per frame at 60
	/// frames per second. Reaching or passing MinX or MaxX snaps the eye to that bound and reverses
	/// it.
	/// </summary>
	IEnumerator FloatAround()
	{
		EndFloat = false;
		float smooth = 1.85f;
		while(!EndFloat)
		{
			if(!Direction)
			{
				transform.position = Vector3.Lerp(transform.position, new Vector3 (transform.position.x+100, transform.position.y, transform.position.z), Time.deltaTime * smooth);
			}
			else
			{
				transform.position = Vector3.Lerp(transform.position, new Vector3 (transform.position.x-100, transform.position.y, transform.position.z), Time.deltaTime * smooth);
			}
			if(MaxX <= transform.position.x)
			{
				transform.position = new Vector3 (MaxX, transform.position.y, transform.position.z);
				Direction = true;
			}
			if(MinX >= transform.position.x)
			{
				transform.position = new Vector3 (MinX, transform.position.y, transform.position.z);
				Direction = false;
			}
			yield return 0;
		}
	}

	/// <summary>
	/// Registers once while the game is incomplete; a skip clears the hint user but leaves
	/// isRegistered true, so registration does not repeat. It unregisters when Complete turns true.
	/// </summary>
	void Update() 
	{
        if (!isRegistered && !Complete.Value) 
        {
        	HintStatus.RegisteredHintUser = this;
			HintInstruction.ShowText(Instructions);
			isRegistered = true;
			MinX = LowX;
			MaxX = HighX;
			StartCoroutine("FloatAround");
            Debug.Log("### Start Minigame ( Eye Boss, " + DifficultyManager.GetDifficultyString() + ") ###");
            Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
	    }
	    else if (isRegistered && Complete.Value) 
        {
            isRegistered = false;
            HintStatus.RegisteredHintUser = null;
        }
	}
	
	/// <summary>
	/// When the game is incomplete, Reset waits for ProfileLock to release and then starts
	/// ResetEye.
	/// </summary>
	void Start()
	{
		if(!Complete.Value)
		{
			StartCoroutine("Reset");
		}
	}
	
	IEnumerator Reset()
	{
		while(ProfileLock.Locked)
		{
			yield return null;
		}
		ResetEye.StartActionQueue();
	}
}
