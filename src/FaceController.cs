using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Drives the sequence puzzle: the faces sing an ever longer prefix of TargetFaces, and the player
/// must repeat it in order.
/// </summary>
public class FaceController : MonoBehaviour, IMetaStateControlled, IHintUser
{
	bool isRegistered;
	private const string MinigameName = "Face";

	// Handle the link to the owning MetaState.  
	protected MetaState m_controller;
	bool m_setCurrentState = false;
	
	public HintMode GetHintMode() {
        return HintMode.SKIP;
    }
	public HintUsageMode OnHintRequest() {
		StartCoroutine("Skip");
		return HintUsageMode.CONSUME;
	}
	public MetaState Controller
	{
		get 
		{
			//Make sure to attempt to search for the controller if our value is missing at edit-time
			if ( (Application.isEditor && !Application.isPlaying) || !m_controller)
			{
				m_controller = MetaState.FindController( transform);
			}
			return m_controller;
		}
		set { m_controller = value;}
	}
	
	[Metastate.MetastateInfo]
	public MinigameInfo[] m_stateInfo = new MinigameInfo[0];

	public void SyncToMetaState()
	{
	}
	
	public MinigameInfo CurrentStateInfo()
	{
		return m_stateInfo[Controller.State];
	}
	
	// Respond to MetaState
	public void OnMetaStateChange()
	{
		if( Controller == null)
		{
			Debug.LogWarning( name + " cannot handle callback without MetaState component");
			return;
		}
		
		if( Controller.State >= m_stateInfo.Length)
		{
			Debug.LogWarning( name + " lacks info for state " + Controller.State + ", is it synced?");
			return;
		}
		
		// Skip first call as this object hasn't been created in its current state yet
		if( !m_setCurrentState)
		{
			m_setCurrentState = true;
			return;
		}
	}

	//Order of faces we are looking for order of sounds played during minigame
	public List<GameObject> TargetFaces;
	//Everytime we play a sequence, we update to show the next one
	public int MaxPosition;
	int CurrentPosition;
	//Where we are in sequence selecting now
	int CurrentIndex;
	public TaggedText Instructions;
	//Fires on completion
	public ActionQueue CompletedBool;
	public StateBool EnabledBool;
	public StateBool Complete;
	public List<StateBool> FaceBools;
	//List for holding gameplay inputs that can happen while sequence is being played
	List<int> FaceStack = new List<int>();
	//Lock when a sequence is playing/awwww plays
	bool Locked;
	//First press starts, stop wubbing if disabled
	bool Started;
	//Lock gameplay when skipping
	bool SkipGame;

	//* SKIP *\\
	IEnumerator Skip()
    {
      if (SkipGame){yield break;}

      SkippableLockout.Add();
      
      HintStatus.RegisteredHintUser = null;
	  
	  // Setting SkipGame first makes Awwww and ShowMe exit at once, and UpdateMinigame refuses
	  // input.
	  SkipGame = true;
      isRegistered = false;
      yield return null;
      CompletedBool.StartActionQueue();
	  
	  Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
      // SkipGame is true, so this reports the minigame as not completed by play.
      Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
      
      SkippableLockout.Subtract();
	}
	
	void Update()
	{
		if (!SkipGame && Zoomup.Current != null && !isRegistered && Zoomup.Current.name == CurrentStateInfo().ZoomupName && CurrentStateInfo().enabled && !CurrentStateInfo().completed)
        {
			//Need static reference so zoomup can find it :/
			HintStatus.RegisteredHintUser = this;
			isRegistered = true;
			HintInstruction.ShowText(Instructions);
			
			//If enabled bool is on before zoomup is opened awwww gets skipped. This could cause problems on levels were it is
			//on by default, but could also fix problems on levels were it is supposed to be on by default and isn't?
			if(EnabledBool.Value && Started && !SkipGame)
			{
				StartCoroutine("Awwww");
			}

			Debug.Log("### Start Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
			Veltalia.HogAnalytics.startMinigame(MinigameName, DifficultyManager.GetDifficultyString());
		}
		else if(isRegistered)
		{
			if(Zoomup.Current == null || Zoomup.Current.name != CurrentStateInfo().ZoomupName || !(CurrentStateInfo().enabled) || CurrentStateInfo().completed)
			{
				isRegistered = false;
				HintStatus.RegisteredHintUser = null;
			}
		}
		
		//Check enabled setting and start game if its set
		if(EnabledBool.Value && !Started && !SkipGame && !Complete.Value)
		{
			Started = true;
			StartCoroutine("Awwww");
		}
	}
	
	//Main gameplay loop, called by face skin id
	public void UpdateMinigame(GameObject Face)
	{
		//Lock inputs if completed or skipping
		if(!EnabledBool.Value || SkipGame)
		{
			return;
		}
		
		//Match clicked id against target face order via gameobject
		if(TargetFaces[CurrentIndex] == Face)
		{
			//Check if the sequence is currently being played
			if(Locked)
			{
				//Add these inputs to a stack to resolve later
				FaceStack.Add(CurrentIndex);
				//Allow for fast inputs that need to be queued fully
				CurrentIndex++;
			}
			//Otherwise carry on as normal
			else
			{
				//Lock all inputs while face sequenced is strumming
				Locked = true;
				//Go through sequence to confirm correct input is given
				StartCoroutine("CloseMouth",CurrentIndex);
				//Allow repeat presses on current input until sequence has played back
				CurrentIndex++;
			}
		}
		//Otherwise play fail animation
		else
		{
			//Play fail animation for failed clicks, this will proc awwww causing the player to start back at the beggining of the sequence
			StartCoroutine("Awwww");
		}
	}
	
	//Main gameplay function handles closing mouths to get correct score
	IEnumerator CloseMouth(int index)
	{
		Appearance.CrossfadeTime = 0.1f;
		FaceBools[index].Value = true;
		yield return new WaitForSeconds(0.5f);
		Appearance.CrossfadeTime = 0.1f;
		FaceBools[index].Value = false;
		yield return new WaitForSeconds(0.1f);
		Appearance.CrossfadeTime = 0.0f;
		
		//CurrentPosition is the index for getting each order of faces
		//The index is where we are in the clicked sequence and allows for repeat presses
		//We only trigger sequence played if the current position matches the index position
		if(index == CurrentPosition)
		{
			//Increase current position for sequencing faces
			CurrentPosition++;
			
			//Completeness check
			if(CurrentPosition == MaxPosition)
			{
				//Fire off completed action queue
				CompletedBool.StartActionQueue();
				
				Debug.Log("### End Minigame ( " + MinigameName + ", " + DifficultyManager.GetDifficultyString() + ") ###");
				Veltalia.HogAnalytics.endMinigame(MinigameName, DifficultyManager.GetDifficultyString(), !SkipGame);
			}
			//Otherwise replay sequence with increased order
			else
			{
				StartCoroutine("ShowMe");
			}
		}
		//If the clicked index doesn't match the current position, we play back the queued sequence still
		else
		{
			//Play back queued sequence without incrimenting player position
			if(FaceStack.Count > 0)
			{
				StartCoroutine("CloseMouth",FaceStack[0]);
				FaceStack.RemoveAt(0);
			}
			Locked = false;
		}
	}
	
	//Fail state sequence, does not increment current index
	IEnumerator Awwww()
	{
		if(SkipGame){yield break;}
		
		FaceStack.Clear();
		CurrentIndex = 0;
		
		Appearance.CrossfadeTime = 0.1f;
		// Touches every face, so TargetFaces must be at least as long as FaceBools.
		for(int i = 0; i < FaceBools.Count; i++)
		{
			FaceBools[i].Value = true;
			//Lame!
			//Seems that unity doesnt like to play animations while gameobjects are being turned on/off?
			//So we replay the animation via message on start
			TargetFaces[i].SendMessage("Yell", SendMessageOptions.DontRequireReceiver);
		}
		yield return new WaitForSeconds(0.75f);
		Appearance.CrossfadeTime = 0.1f;
		for(int i = 0; i < FaceBools.Count; i++)
		{
			FaceBools[i].Value = false;
		}
		
		yield return new WaitForSeconds(0.1f);
		Appearance.CrossfadeTime = 0.0f;
		
		//Restart game
		CurrentPosition = 0;
		StartCoroutine("ShowMe");
		//Just in case
		FaceStack.Clear();
	}
	
	//The main function for playing sequences based on CurrentPosition
	IEnumerator ShowMe()
	{
		if(SkipGame){yield break;}
		
		CurrentIndex = 0;
		
		yield return new WaitForSeconds(1.0f);
		// The loop is inclusive, so CurrentPosition 2 plays faces 0, 1 and 2.
		for(int i = 0; i <= CurrentPosition; i++)
		{
			Appearance.CrossfadeTime = 0.1f;
			FaceBools[i].Value = true;
			//Lame!
			//Seems that unity doesnt like to play animations while gameobjects are being turned on/off?
			//So we replay the animation via message on start
			TargetFaces[i].SendMessage("Yell", SendMessageOptions.DontRequireReceiver);
			yield return new WaitForSeconds(0.5f);
			Appearance.CrossfadeTime = 0.1f;
			FaceBools[i].Value = false;
			yield return new WaitForSeconds(0.1f);
			Appearance.CrossfadeTime = 0.0f;
		}
		
		//Unlock sequencer
		if(!SkipGame)
		{
			Locked = false;
		}
	}
}
