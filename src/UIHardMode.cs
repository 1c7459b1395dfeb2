using UnityEngine;

/// <summary>
/// Hard mode's opening: CheckOpen is true once, when a normal stage with id 99 was first starred.
/// Accepting its popup sets IsHardmodeAction, and the reloaded main screen switches to hard mode.
/// </summary>
public class UIHardMode : MonoBehaviour
{
    public static bool IsHardmodeAction;

    public GameObject hardModeOpenPopup;

    void Awake()
    {
        if (IsHardmodeAction)
        {
            IsHardmodeAction = false;
            PlayerData.instance.isHardMode = true;
            PlayerData.instance.UpdateLastOpenLevel();
            PlayerData.instance.Save();
        }
    }

    public bool CheckOpen()
    {
        if (!PlayerData.instance.canHardMode || PlayerData.instance.isHardModeOpened)
            return false;
        PlayerData.instance.isHardModeOpened = true;
        PlayerData.instance.Save();
        return true;
    }
}
