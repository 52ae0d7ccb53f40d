/*
 * Values are set by hand: LandscapeRight is 3, LandscapeLeft 4.
 */
using UnityEngine;

public enum UIInterfaceOrientation {
	Portrait = 1,
	PortraitUpsideDown = 2,
	LandscapeLeft = 4,
	LandscapeRight = 3,
}
