/// <summary>
/// Effect sounds played through Data_Manager.Play_SFX; the value indexes its clip table.
/// </summary>
public enum SFX
{
    BUTTON_SOUND,
    COIN_SOUND,
    MISSION_FLY,
    RESULT_SOUND,
    REWARDCLICK
}
