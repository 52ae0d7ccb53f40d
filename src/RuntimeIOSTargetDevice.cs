/*
 * Three device targets: iPhone only, iPad only, or both.
 */
using UnityEngine;

public enum RuntimeIOSTargetDevice {
	iPhoneOnly,
	iPadOnly,
	iPhoneAndiPad
}
