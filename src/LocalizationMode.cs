/*
 * Three localization settings, Off, Development and On, valued 0 to 2.
 */
using UnityEngine;

public enum LocalizationMode
{
	Off,
	Development,
	On
}
