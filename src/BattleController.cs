/*
 * Runs the boss fight. Start launches Grab, which takes one GrabItems entry after each ten seconds
 * of unpaused play, lowering BellaHealth and redrawing BellaHealthBar. It stops when Complete is
 * set or after twelve grabs, and in the second case KickPlayer runs. Separately, Update counts the
 * true entries of HOArray and, each time the count crosses 4, 8 or 12, lowers Health and redraws
 * HealthBar through Hit. CompleteQueue ends the story once ProfileLock is free.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleController : MonoBehaviour, IMetaStateControlled {
    protected MetaState m_controller;
    private bool m_setCurrentState = false;
    public StateBool Complete;
    public StateBool Hand;
    public StateBoolArray HOArray;
    public Sprite HealthBar;
    
    public Sprite BellaHealthBar;
    
    private int Health = 3;
    
    private int BellaHealth = 12;
    
    public MinigameInfo[] m_stateInfo = new MinigameInfo[0];
    
    public int MaxHealth = 3;
    
    private int DefeatCount = 0;
    
    public List<Transform> GrabItems;
    
    public StateBool GrabMagic;
    
    private int GrabCount = 0;
    
    private float WaitTime = 10.0f;
    
    // our MetaState's parent GameObject
    public MetaState Controller {
        get {
            // Looks up the MetaState again on every read in edit mode. In play mode it does so
            // only when the cached reference is null or destroyed, which Unity's bool test on an
            // Object reports as false.
            if(((Application.isEditor && !Application.isPlaying) || !m_controller)) {
                m_controller = MetaState.FindController(transform);
            }
            return m_controller;
        }
        set {
            m_controller = value;
        }
    }
    // required to implement IMetaStateControlled
    public void SyncToMetaState() {
    
    }
    
    public MinigameInfo CurrentStateInfo() {
        // There is no bounds check here, so a state at or past m_stateInfo.Length throws.
        // OnMetaStateChange warns and returns in that case instead.
        return m_stateInfo[Controller.State];
    }
   
    // Should handle the callback for change of metastate.
    public void OnMetaStateChange() {
        if(Controller == null) {
            Debug.LogWarning(name+" cannot handle callback without MetaState component");
            return;
        }
        if(Controller.State >= m_stateInfo.Length) {
            Debug.LogWarning(name+" lacks info for state "+Controller.State+", is it synced?");
            return;
        }
        
        if(!m_setCurrentState) {
            m_setCurrentState = true;
        } else {
            
        }
        
    }
    
    public ActionQueue ResetWitch;
    
    private IEnumerator Grab() {
        
        float RunningTime = 0.0f;
		
		// Skips one frame, then waits for ProfileLock to clear before ResetWitch starts.
		yield return 0;
		
		while(ProfileLock.Locked)
			yield return null;
		
		ResetWitch.StartActionQueue();
        
        while(!Complete.Value) {
        
            RunningTime = 0.0f;
            
            // Time only counts while the book, the strategy guide and the system GUI are all
            // closed. Those menus pause the timer rather than resetting it.
            while(WaitTime > RunningTime) {
               if (!Book.Open && !StrategyGuide.Open && SystemGUI.GetCurrentMode() == null) {
                    RunningTime += Time.deltaTime;
                }
                    
                
                yield return null;
            }
            
            if(Complete.Value) {
                yield break;
            }
            
            
            AudioManager.PlaySFX(m_grabItemSFX);
            // GrabCount picks the item, so GrabItems needs at least twelve entries. The glow takes
            // that item's x and y with a fixed z of -950.
            GameObject Glow = (GameObject)Instantiate(GlowPrefab, new Vector3(GrabItems[GrabCount].position.x, GrabItems[GrabCount].position.y, -950.0f), Quaternion.identity);
            
            yield return 0;
            
            GrabMagic.Value = true;
            yield return new WaitForSeconds(1.6f);
            GrabItems[GrabCount].gameObject.active = false;
            
            // Damage reads BellaHealth 1.5 seconds later. After the first grab it is 11, giving a
            // right border of 1 - 0.083 * 11 = 0.087. At 0 the border reaches 1.
            BellaHealth--;
            GrabCount++;
            
            StartCoroutine("Damage");
            
            // Twelve grabs match BellaHealth's starting value of 12. KickPlayer then runs after
            // the same frame and ProfileLock wait used at the start.
            if(GrabCount == 12) {
                
                yield return 0;
				
				while(ProfileLock.Locked)
					yield return null;
				
				KickPlayer.StartActionQueue();
                yield break;
            }
        }
    }
    
    public ActionQueue KickPlayer;
	
	public ActionQueue CompleteGame;
    
    public UnityEngine.AudioClip m_grabItemSFX;
    
    public GameObject GlowPrefab;
    
	public IEnumerator _Complete() {
		while(ProfileLock.Locked) {
			yield return null;
		}
		CompleteGame.StartActionQueue();
		Debug.Log("### End Main Story ###");
		Veltalia.HogAnalytics.endMainStory();
	}
	
	public void CompleteQueue() {
		StartCoroutine(_Complete());
	}
    
    private void Start() {
        StartCoroutine("Grab");
    }
    
    private void Awake() {
        HOArray.Reset();
    }
    
    private void Update() {
        // Recounts HOArray from scratch each frame and acts only when the count rose since the
        // last frame.
        int OldCount = DefeatCount;
        
        DefeatCount = 0;
        for(int q = 0; q < HOArray.Value.Length; q++) {
            if(HOArray.Value[q]) {
                DefeatCount++;
            }
        }
        
        if(OldCount < DefeatCount) {
            Debug.Log("Count Changed - " + DefeatCount);
            
            // Only one branch runs per rise. A jump from 3 to 9 in one frame takes this branch and
            // sets Health to 2. The 8 threshold is then never crossed on a later frame, because
            // OldCount is already 9.
            if(OldCount < 4 && DefeatCount >= 4) {
                Hand.Value = true;
                StartCoroutine("Hit");
                Health = 2;
            }
            else if(OldCount < 8 && DefeatCount >= 8) {
                Hand.Value = true;
                StartCoroutine("Hit");
                Health = 1;
            }
            else if(OldCount < 12 && DefeatCount >= 12) {
                Hand.Value = true;
                StartCoroutine("Hit");
                Health = 0;
                // Forces every entry true, so later frames see no further rise.
                for(int q = 0; q < HOArray.Value.Length; q++) {
                    if(!HOArray.Value[q]) {
                        HOArray.Value[q] = true;
                    }
                }
            }
        }
    }
    
    private IEnumerator Damage() {
        yield return new WaitForSeconds(1.5f);
        
        BellaHealthBar.m_rightBorder = 1.0f - (0.083f * BellaHealth);
        BellaHealthBar.SyncWithAtlas();
    }
    
    private IEnumerator Hit() {
        yield return new WaitForSeconds(3.5f);
        
        // Health values of 2, 1 and 0 give right borders of 0.34, 0.67 and 1.0.
        HealthBar.m_rightBorder = 1.0f - (0.33f * Health);
        HealthBar.SyncWithAtlas();
    }
}
