/*
 * Hands its own transform to the controller when input is released.
 */
using UnityEngine;

public class TabletPiece : MonoBehaviour {
	public TabletController Controller;
	public char Letter1;
	public char Letter2;
	public char Letter3;

	void OnInputUp() {
		Controller.SetTablet(transform);
	}
}
