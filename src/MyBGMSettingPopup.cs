/*
 * Wires three music slots to play or stop the player's custom background music. Awake binds each
 * slot's OnPlay and OnStop to Play or Stop with that slot's index, so at least three slots must be
 * assigned. Play switches the sound manager to the slot's stored data and saves. Stop clears the
 * selection and returns to the default BGM.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

public class MyBGMSettingPopup : MonoBehaviour {
	public MyBGMSlot[] slots;
	public PopupClose popupClose;

	void Awake () {
		slots [0].OnPlay = () => {
			Play (0);
		};
		slots [1].OnPlay = () => {
			Play (1);
		};
		slots [2].OnPlay = () => {
			Play (2);
		};
		slots [0].OnStop = () => {
			Stop (0);
		};
		slots [1].OnStop = () => {
			Stop (1);
		};
		slots [2].OnStop = () => {
			Stop (2);
		};
	}

	public void Close () {
		Data_Manager.Instance.state = MENU_STATE.MENU;
		popupClose.Close ();
	}

	public void Play (int slot) {
		// Resets the UI of the previously chosen slot, if it is a different one, so only one slot
		// shows as playing.
		if (PlayerData.instance.selectedBgm != slot && PlayerData.instance.selectedBgm > -1) {
			slots [PlayerData.instance.selectedBgm].Stop ();
		}
		Data_Manager.Instance.m_Sound_Manager.StopBGM ();
		PlayerData.instance.selectedBgm = slot;
		Data_Manager.Instance.SetMainBGMVolume ();
		// Loads the slot's stored cell data before changing the sound set.
		// MainSceneScript.MainMusic follows the same order.
		Data_Manager.Instance.Cell_Count = PlayerData.instance.slots [PlayerData.instance.selectedBgm].bgmData;
		Data_Manager.Instance.m_Sound_Manager.ChangeSet ((SOUND_SET)PlayerData.instance.slots [PlayerData.instance.selectedBgm].musicSet);
		Data_Manager.Instance.m_Sound_Manager.StartAudioAnyway ();
		PlayerData.instance.Save ();
	}

	public void Stop (int slot) {
		// -1 marks no custom slot, which MainMusic reads as play the default BGM.
		PlayerData.instance.selectedBgm = -1;
		Data_Manager.Instance.SetMainBGMVolume ();
		Data_Manager.Instance.m_Sound_Manager.StopAllMusic ();
		Data_Manager.Instance.m_Sound_Manager.PlayBGM ();
		PlayerData.instance.Save ();
	}
}
