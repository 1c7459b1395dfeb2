// Stand-in for the Google Analytics plug-in (GoogleAnalyticsV4), which cannot be had here: reports are logged.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    static GoogleAnalyticsV4 instance;

    public string bundleVersion;

    /// <summary>The instance set in Awake; null before one wakes.</summary>
    public static GoogleAnalyticsV4 getInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    public void LogException(string exceptionDescription, bool isFatal)
    {
        Debug.Log("Analytics exception (fatal " + isFatal + "): " + exceptionDescription);
    }
}
