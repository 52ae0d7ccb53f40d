/*
 * Plays a title card once: blackout, strikeout and each text sprite fade in over m_timeIn, hold
 * for m_hold, fade out over m_timeOut, then the object destroys itself. Start launches the single
 * coroutine, which keeps a SkippableLockout count raised for the whole animation and lowers it
 * just before the destroy.
 */
using UnityEngine;
using System.Collections;

public class CETitle : MonoBehaviour {
    public PixelCorrectSpriteText[] m_text = new PixelCorrectSpriteText[0];
    public GameObject m_blackout;
    public GameObject m_strikeout;
    public float m_timeIn=0.5f;
    public float m_hold=1;
    public float m_timeOut=.5f;
    private bool m_running=false;
    
    void Start() {
        if (!m_running) {
                m_running = true;
                StartCoroutine(_DisplayTitle());
        }
    }
    
    IEnumerator _DisplayTitle() {
       
        // The authored alpha is doubled because the formulas below peak at half the target at
        // progress 0.5; authored alpha 0.6 gives 1.2, so the peak is 0.6 again.
        var blackoutTarget = m_blackout.renderer.material.color.a*2;
        
        m_blackout.renderer.material.color = new Color(0, 0, 0, 0);
        m_strikeout.renderer.material.color = new Color(0, 0, 0, 0);      
        
        foreach( PixelCorrectSpriteText text in m_text ) {
            text.renderer.material.color = new Color(1,1,1,0);
        }
           
        Layer.SetLayerRecursive(this.gameObject, Layers.IngameUI);
       
	    SkippableLockout.Add();
        
        var time = 0f;   
        var progress=0f;  
        var duration = m_timeIn+m_hold+m_timeOut;
        while( time < duration){
	        time += Time.deltaTime;
	        
	        // progress runs 0 to 0.5 over the fade-in, stays 0.5 through the hold and runs 0.5 to
	        // 1 over the fade-out; with 0.5, 1, 0.5 seconds, time 1.75 gives 0.75, so text alpha
	        // is 0.5.
	        if(time<m_timeIn){
		        progress=time/m_timeIn/2;
	        }else if( time >= duration-m_timeOut){
		        progress=.5f+(time-duration+m_timeOut)/m_timeOut/2;
	        }else{
		        progress=.5f;
	        }
	        
	        m_blackout.renderer.material.color = new Color(0, 0, 0, progress>.5 ? (1-progress)*(blackoutTarget) : progress*(blackoutTarget) );
	        m_strikeout.renderer.material.color = new Color(0, 0, 0, progress>.5 ? (1-progress)*(blackoutTarget)*.5f : progress*(blackoutTarget)*.5f );

            foreach(PixelCorrectSpriteText text in m_text) {
                text.renderer.material.color = new Color(1,1,1,progress>.5 ? 2*(1-progress) : 2*progress );
            }

            yield return null;
        }
        
        m_running = false;

	    SkippableLockout.Subtract();
        
        Destroy(this.gameObject);
    }
}
