/*
 * Empties the SystemGUI state stack when this object starts.
 */
using UnityEngine;

public class CEMenuLauncher : MonoBehaviour {
	void Start () {
		SystemGUI.SetStateStack(new string[0]);
	}
}
