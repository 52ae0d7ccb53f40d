/*
 * On Awake, initializes the challenge graph from an asset, loads saved settings, then destroys its
 * own object.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

[AddComponentMenu("Utilities/Static Init")]
public class StaticInit : MonoBehaviour
{
#region Inspector
	public TextAsset m_challengeGraph;
#endregion	

	private void Awake()
	{
		ChallengeGraph.Initialize(m_challengeGraph);
		GameSettings.LoadSettings();
		Destroy(gameObject);
	}
	

}
