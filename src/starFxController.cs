using UnityEngine;

/// <summary>
/// The result screen's star effects; ResultStagePopup only holds the reference.
/// </summary>
public class starFxController : MonoBehaviour
{
}
