using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One mission box of the stage's top info: the animal of a block target (uid > 0) or the icon of
/// the single mission (uid 0), and what is left of it.
/// Scene (prefab): character = UICharacter child; icon = Image child; count = TextMeshProUGUI
/// child; animator = Animator (trigger "action" when a piece arrives).
/// </summary>
public class StageMissionBox : MonoBehaviour
{
    public UICharacter character;
    public Image icon;
    public TextMeshProUGUI count;
    public Animator animator;

    [System.NonSerialized] public int uid;
    [System.NonSerialized] public int left;

    public void SetLeft(int left)
    {
        this.left = Mathf.Max(0, left);
        count.text = this.left.ToString();
    }
}
