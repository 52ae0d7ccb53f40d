/*
 * Declares two parameterless callbacks, for lockout enable and disable.
 */
using UnityEngine;

public interface ILockoutWatcher 
{
	void OnLockoutEnable();
	
	void OnLockoutDisable();
}
