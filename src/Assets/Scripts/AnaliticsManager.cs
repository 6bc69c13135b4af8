/*
 * Sends Unity Analytics custom events. Start keeps the holder object alive across scene loads and
 * starts the SDK. getInstance creates a holder GameObject carrying this component only when the
 * static field is null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class AnaliticsManager : MonoBehaviour
{
    public AnaliticsManager() { }
    static AnaliticsManager _instance = new AnaliticsManager();
    public static AnaliticsManager getInstance()
    {
        if (_instance == null)
        {
            GameObject managerHolder = new GameObject("UnityAnaliticsManager");
            _instance = managerHolder.AddComponent<AnaliticsManager>();
        }
        return _instance;
    }
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_PROJECT_ID");
    }

    public void sendCustomEvent(string eventName, Dictionary<string, object> eventParams = null)
    {
        // A null parameter set becomes an empty dictionary before forwarding.
        if (eventParams == null)
        {
            eventParams = new Dictionary<string, object>();
        }
        UnityAnalytics.CustomEvent(eventName, eventParams);
    }
}
