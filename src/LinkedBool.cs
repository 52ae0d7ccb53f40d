using UnityEngine;

/// <summary>
/// A true/false setting for one MetaState state (kept in step by MetaState.StandardSync).
/// </summary>
[System.Serializable]
public class LinkedBool : IMetaStateLinked
{
	public int msiID;
	public bool val;

	public int StateID
	{
		get { return msiID; }
		set { msiID = value; }
	}
}
