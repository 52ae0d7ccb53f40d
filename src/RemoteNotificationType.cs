/*
 * Powers of two, so values combine bitwise: Badge with Alert gives 5.
 */
using UnityEngine;

public enum RemoteNotificationType
{
	None = 0,
	Badge = 1,
	Sound = 2,
	Alert = 4,
}
