/*
 * An empty MonoBehaviour; attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

public class MyBGMInGamePopup : MonoBehaviour {
	

}
