/*
 * Closes the mirror by looking up the object named "Mirror Button" on every call and invoking its
 * PressButton, which toggles the mirror rather than only closing it.
 */
using UnityEngine;

public class MirrorClose : MonoBehaviour
{
	public MirrorButton Button;
	
	void OnButtonPressed()
	{
		Button = GameObject.Find ("Mirror Button").GetComponent<MirrorButton>();		
		Button.PressButton();			
	}
	
	public void CloseMirror()
	{
		Button = GameObject.Find ("Mirror Button").GetComponent<MirrorButton>();		
		Button.PressButton();			
	}
}
