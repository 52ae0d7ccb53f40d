using UnityEngine;

public class StrategyGuideThumbnailBlackout : MonoBehaviour
{
	public StrategyGuideThumbnailBlackout()
	{ }
	
	/// <summary>
	/// Resets every thumbnail under the same parent, since the blackout does not record which one
	/// created it.
	/// </summary>
	void OnButtonPressed()
	{
		foreach(Transform sibling in transform.parent)
		{
			StrategyGuideThumbnail guide = sibling.GetComponent<StrategyGuideThumbnail>();
			if (guide != null)
			{
				guide.Reset();
			}
		}
	}
	
	/// <summary>
	/// The generated mesh is not an asset, so it is destroyed with the blackout.
	/// </summary>
	protected void OnDestroy()
	{
		if (renderer.GetComponent<MeshFilter>().mesh != null)
		{
			Destroy(renderer.GetComponent<MeshFilter>().mesh);
			// Shouldn't be necessary, but just for nice behavior
			renderer.GetComponent<MeshFilter>().mesh = null;
		}
	}
}
