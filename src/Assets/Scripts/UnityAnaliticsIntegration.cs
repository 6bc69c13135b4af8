/*
 * Starts the Unity Analytics SDK with a project ID when the object starts.
 */
using UnityEngine;

public class UnityAnaliticsIntegration: MonoBehaviour
{
	void Start ()
	{
		UnityEngine.Cloud.Analytics.UnityAnalytics.StartSDK ("YOUR_UNITY_ANALYTICS_PROJECT_ID");
	}
}
