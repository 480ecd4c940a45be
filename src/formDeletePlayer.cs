/*
 * Confirmation dialog for removing a player. OK removes the entry selected in MainMenu_Players,
 * makes the last remaining player active, refreshes that list and closes the dialog; Cancel only
 * closes it.
 */
using DarkTonic.MasterAudio;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formDeletePlayer : MonoBehaviour {
	private void Start() {}
	private void Update() {}

	public void DeletePlayerOk() {
		Main.main.SaveData.playerList.RemoveAt(MainMenu_Players.instance.SelectedIndex);
		Main.main.SaveData.ActivePlayerIndex = Main.main.SaveData.playerList.Count - 1;
		MainMenu_Players.instance.UpdatePlayerList();
		Dialogs.CloseDialog(GetComponent<Dialog>());
	}

	public void DeletePlayerCancel() {
		Dialogs.CloseDialog(GetComponent<Dialog>());
	}
}
