/// <summary>
/// The beat sets in album order; the int value is what SELECTED_BEAT, slots and stages store.
/// </summary>
public enum SOUND_SET
{
    SET_A,
    SET_B,
    SET_C,
    SET_D,
    SET_E,
    SET_F,
    SET_G,
    SET_H,
    SET_I,
    SET_J,
    SET_K
}
