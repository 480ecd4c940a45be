/*
 * Drives the player-selection dialog. Toggles named Player1 to Player5 under Background show the
 * saved players' names, the current player's toggle is switched on, and SelectedIndex tracks the
 * chosen list index. Ok writes SelectedIndex back as the active player, Delete opens a
 * confirmation naming the selected player, and New opens the create-player form. The static
 * instance lets the delete form refresh this list after removing a player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu_Players : MonoBehaviour {
	public Button btDelete;
	public Button btNew;
	public TMPro.TextMeshProUGUI deleteplayertext;
	public Dialog dialogDeletePlayer;

	public static MainMenu_Players instance;

	public GameObject Background;
	public ToggleGroup ToggleGroup;

	public List<Toggle> PlayersList = new List<Toggle>();
	public int SelectedIndex = -1;
	private void Start() {
		instance = this;
	}

	private void OnEnable() {
		UpdatePlayerList();
	}

	public void UpdatePlayerList() {
		// Starts from the saved active index; a name match with the current player below overrides
		// it.
		if (Main.main.SaveData.playerList.Count > 0)
			SelectedIndex = Main.main.SaveData.ActivePlayerIndex;

		// Switch-off is allowed while every toggle is cleared and reset, and is forbidden again at
		// the end.
		ToggleGroup.allowSwitchOff = true;
		foreach (Toggle t in PlayersList) {
			t.gameObject.SetActive(true);
			t.isOn = false;
		}

		// i numbers the next button and advances only when a PlayerN child is found, while
		// playerIndex counts list entries. A missing child therefore leaves i unchanged, and later
		// players look up the same missing name.
		int i = 1;
		int playerIndex = 0;
		foreach (Player Player in Main.main.SaveData.playerList) {
			Transform playerButton = Background.gameObject.transform.FindChild("Player" + i);
			if (playerButton) {
				playerButton.transform.FindChild("ButtonLabel").GetComponent<TMPro.TextMeshProUGUI>().text = Player.SaveData.Name;
				// With no current player, the toggle states stay as they were cleared above.
				if (Main.main.player != null)
					if (Player.SaveData.Name == Main.main.player.SaveData.Name) {
						playerButton.GetComponent<Toggle>().isOn = true;
						SelectedIndex = playerIndex;
					} else {
						playerButton.GetComponent<Toggle>().isOn = false;
					}
				playerButton.gameObject.GetComponent<Toggle>().interactable = true;
				playerButton.gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>().enabled = true;
				i++;
			} 
			playerIndex++;
		}

		// Buttons after the last filled one are blanked, made non-interactive and hidden; with
		// three players, for example, this covers Player4 and Player5.
		for (; i <= 5; i++) {
			Background.gameObject.transform.FindChild("Player" + i).transform.gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>().enabled = false;
			Background.gameObject.transform.FindChild("Player" + i).transform.gameObject.GetComponent<Toggle>().interactable = false;
			Background.gameObject.transform.FindChild("Player" + i).transform.gameObject.GetComponent<Toggle>().isOn = false;
			Background.gameObject.transform.FindChild("Player" + i).transform.gameObject.SetActive(false);
		}

		UpdateButtonStates();
		ToggleGroup.allowSwitchOff = false;
	}

	private void UpdateButtonStates() {
		// Limits the list to five players and keeps at least one: New needs fewer than 5, and
		// Delete needs more than 1.
		btNew.interactable = Main.main.SaveData.playerList.Count < 5;
		btDelete.interactable = Main.main.SaveData.playerList.Count > 1;
	}

	public void New() {
		Dialogs.ShowDialog(MainMenu.instance.formCreatePlayer, 0f, ShowDialogEffect.Move);
	}

	public void Ok() {
		Main.main.SaveData.ActivePlayerIndex = SelectedIndex;
		Dialogs.CloseDialog(gameObject.GetComponent<Dialog>());
	}

	public void Delete() {
		// SelectedIndex must be a valid list index here; the translated term is used as a format
		// string that receives the player's name.
		deleteplayertext.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("areyousuredeleteplayer"), Main.main.SaveData.playerList[SelectedIndex].SaveData.Name);
		Dialogs.ShowDialog(dialogDeletePlayer, 0f, ShowDialogEffect.Move);
	}

	private void FixedUpdate() {}

	/// <summary>
	/// Called from a toggle to record the selected list position, which Ok then commits.
	/// </summary>
	public void SetSelectedIndex(int index) {
		SelectedIndex = index;
	}
}
