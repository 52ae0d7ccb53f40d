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
	/// The generated mesh and material are not assets, so they are destroyed with the blackout.
	/// </summary>
	protected void OnDestroy()
	{
		Destroy(renderer.material);
		if (renderer.GetComponent<MeshFilter>().mesh != null)
		{
			Destroy(renderer.GetComponent<MeshFilter>().mesh);
			// Shouldn't be necessary, but just for nice behavior
			renderer.GetComponent<MeshFilter>().mesh = null;
		}
	}
}
