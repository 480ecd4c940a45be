/*
 * Lets the current player choose relaxed or challenge mode with two toggles. On enable it clears
 * both, remembers the saved mode and switches on the toggle whose index equals that mode's numeric
 * value. Ok stores the choice and saves; Cancel restores the remembered mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class formGameMode : MonoBehaviour {
	private GameMode oldGameMode;

	public bool CreatingPlayer;
	public List<Toggle> Group = new List<Toggle>();
	public Toggle cbRelaxed;

	private void Start() {}

	
	private void FixedUpdate() {}

	public void OnEnable() {
		Group[0].isOn = false;
		Group[1].isOn = false;

		oldGameMode = Main.main.player.SaveData.GameMode;
		Group[(int) Main.main.player.SaveData.GameMode].isOn = true;
	}

	public void Ok() {
		// Only cbRelaxed is read; when it is off, the mode becomes challenge.
		Main.main.player.SaveData.GameMode = cbRelaxed.isOn ? GameMode.gmRelaxed : GameMode.gmChallenge;

		CreatingPlayer = false;
		Main.main.Save();
		Dialogs.CloseDialog(GetComponent<Dialog>());
	}

	public void Cancel() {
		Main.main.player.SaveData.GameMode = oldGameMode;
		Dialogs.CloseDialog(GetComponent<Dialog>());
	}
}
