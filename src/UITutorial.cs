using UnityEngine;

public enum TutorialEnum
{
    NONE,
    TOUCH_LEFT,
    TOUCH_RIGHT,
    TOUCH_UP,
    TOUCH_DOWN
}

/// <summary>
/// A swipe tutorial: while it shows, Touch_Manager lets only the asked swipe through; that swipe
/// or the back key ends it for good.
/// </summary>
public class UITutorial : MonoBehaviour
{
    public static UITutorial currentTutorial;

    public Touch_Manager touchManager;
    public TutorialEnum swipe = TutorialEnum.TOUCH_LEFT;

    void OnEnable()
    {
        currentTutorial = this;
        touchManager.tutorialFilter = swipe;
        touchManager.tutorialComplete = CloseForce;
    }

    void OnDisable()
    {
        currentTutorial = null;
        touchManager.tutorialFilter = TutorialEnum.NONE;
    }

    public void CloseForce()
    {
        PlayerPrefs.SetInt("TUTORIAL", 1);
        gameObject.SetActive(false);
    }
}
