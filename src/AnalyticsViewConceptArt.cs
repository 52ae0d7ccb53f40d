/*
 * Logs and reports a concept-art view to analytics each time this object is enabled.
 */
using UnityEngine;

public class AnalyticsViewConceptArt : MonoBehaviour {

	void OnEnable () 
	{
		Debug.Log("### View Concept Art ###");
		Veltalia.HogAnalytics.viewConceptArt();
	}
}
