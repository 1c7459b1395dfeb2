// Stand-in for Google Play Games and the native bridge (Native_Manager, UnityEngine.Social), which cannot be had here: type "A", reports are logged, the local user is signed in.
using UnityEngine;

public class Native_Manager
{
    public static Native_Manager Instance { get; } = new Native_Manager();

    /// <summary>The build's A/B type.</summary>
    public static string GetTypeAB()
    {
        return "A";
    }

    public void ReportAchievement(ACHIEVEMENT achievement)
    {
        Debug.Log("Achievement " + achievement);
    }

    public void ReportBestStage(int stage)
    {
        Debug.Log("Best stage " + stage);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class SignedInUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated
            {
                get { return true; }
            }
        }

        public static SocialPlatforms.ILocalUser localUser { get; } = new SignedInUser();
    }
}
