using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StringInput : MonoBehaviour 
{
	/// <summary>
	/// PinID must equal this peg's index in the controller's CorrectPegOrder, since the controller
	/// indexes Pegs by it.
	/// </summary>
	public StringController Controller;							// Parent script to notify when selected, Attatched to string controller object.
	public int PinID;											// PegID that corresponds with the progress through the puzzle. given from controller via index.
	public List<int> Adjacents;                                 // list of adjacent PegIDs, the ones that can be linked with the current PegID
 	public Renderer GlowRenderer;
	private HoverGlow Glow;										// The hoverglow for this pin/Gameobject.
	public bool Lockinput;										// Determines if this script is currently selectable.
	private bool Used;											// Determines if this script has been selected since the last reset of the puzzle.
    public AudioClip m_SFX;

	
	// Use this for initialization
	void Start () {
		Glow = transform.GetComponent<HoverGlow>();
		Lockinput = true;
		Glow.CanGlow = false;
		Glow.enabled = false;
		GlowRenderer.enabled = false;
	}

    void OnInputUp() {
    	if(!(Controller.Complete.Value) && !(Lockinput)  && Controller.Enabled.Value) {
    		Controller.SetTarget(PinID);
    		if( m_SFX != null ) {
            	AudioManager.PlaySFX( m_SFX );	
            }
    		Used = true;
    	}
    }

    /// <summary>
    /// Skips the lock and enabled checks that player clicks go through, so the controller's hint
    /// routine can click pegs in order.
    /// </summary>
    public void Skip() {
        Controller.SetTarget(PinID);
        Used = true;
        if (m_SFX != null) {
            AudioManager.PlaySFX(m_SFX);
        }
    }

    public void Lock(int SelectedID) {
		if(!Controller.Enabled.Value) {
			Glow.enabled = false;
			Glow.CanGlow = false;
			GlowRenderer.enabled = false;
		}
		else {
			Glow.enabled = true;
			Glow.CanGlow = true;
			GlowRenderer.enabled = false;
		}
    	Lockinput = true;
    	// The selected peg locks itself; a neighbour unlocks only if it is unused and is not the
    	// peg just left, which stops doubling straight back.
    	if(SelectedID == PinID) {
			Selected();
    	}
    	else {
			for(int count = 0; count < Adjacents.Count; count ++) {
				if(Adjacents[count] == SelectedID) {
					if(!(Used)) {
			   			if(!(Controller.GetLast() == PinID) ) {
							Unlock();
					}
				}
				}
			}
    	}
    }

    public void Reset() {
    	Used = false;
    }
    
    public bool IsUsed() {
    	return Used;
    }
    
    public void Unlock() {
    	GlowRenderer.enabled = false;
    	Lockinput = false;
		Glow.CanGlow = true;
		Glow.enabled = true;
    }
    
    public void Selected() {
    	StartCoroutine( "CheckUsed" );
    	GlowRenderer.enabled = true;
		Lockinput = true;
		Glow.enabled = false;
		Glow.CanGlow = false;
    } 
    
    /// <summary>
    /// Waits one frame so every peg has finished Lock and Used is set on the clicked peg before the
    /// dead-end check runs.
    /// </summary>
    IEnumerator CheckUsed () {
    	yield return 0;
    	Controller.CheckUsed();
    }
}
