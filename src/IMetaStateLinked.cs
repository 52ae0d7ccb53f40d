using UnityEngine;

/// <summary>
/// Interface for anything that is linked to a MetaState by its ID.
/// </summary>
public interface IMetaStateLinked
{
	/// <summary>
	/// Must match the ID of the MetaState it links to.
	/// </summary>
	int StateID { get; set; }
}
