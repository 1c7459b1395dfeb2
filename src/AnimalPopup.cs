/*
 * Fills an animal detail popup with a character preview and localized text picked by index, then
 * shows it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AnimalPopup : MonoBehaviour
{
    public UICharacter character;
    public TextMeshProUGUI title;
    public TextMeshProUGUI description;

    public void SetCharacter(int num, int idx)
    {
        character.defaultNum = num;
        character.cellType = BlockType.Normal;
        character.SetCharacter(num, false);
        // The keys are the index offset and padded to two digits, so idx 0 reads MYPAGE_03 for the
        // title and MYPAGE_15 for the description.
        title.text = Lean.Localization.LeanLocalization.GetTranslation(string.Format("MYPAGE_{0:D2}", 3 + idx)).Text;
        description.text = Lean.Localization.LeanLocalization.GetTranslation(string.Format("MYPAGE_{0:D2}", 15 + idx)).Text;
        gameObject.SetActive(true);
    }
}
