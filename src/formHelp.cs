/*
 * Shows a sequence of translated help messages beside one of five hero portraits. Show takes the
 * hero number, the list of term tags, a position and a callback; it displays the first tag's
 * translation and keeps the rest. Each CloseHelp call shows the next remaining tag. After the last
 * one, CloseHelp stores the show-help toggle in the player's save data, closes the dialog and
 * invokes the callback.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formHelp : MonoBehaviour {
	public TextMeshProUGUI labelHelp;

	public System.Action onCompleted;

	public Image Hero1;
	public Image Hero2;
	public Image Hero3;
	public Image Hero4;
	public Image Hero5;

	public Toggle ShowHelp;

	private int CurrentChar;

	public List<Token> HelpTokens = new List<Token>();

	public List<string> Tags = new List<string>();

	void Start() {}
	void Update() {}

	public void OnDisable() {
		// The hint arrow and any tokens in HelpTokens are returned to the Board layer, and the
		// list is emptied.
		if (LevelInterface.instance.HintArrow) {
			LevelInterface.instance.HintArrow.gameObject.layer = LayerMask.NameToLayer("Board");
		}

		foreach (Token t in HelpTokens) {
			t.gameObject.layer = LayerMask.NameToLayer("Board");
		}
		HelpTokens.Clear();
	}

	public void Show(int Char, string[] _Tags, float X, float Y, System.Action _onCompleted) {
		ShowHelp.isOn = Main.main.player.SaveData.ShowHelp;

		Hero1.gameObject.SetActive(false);
		Hero2.gameObject.SetActive(false);
		Hero3.gameObject.SetActive(false);
		Hero4.gameObject.SetActive(false);
		Hero5.gameObject.SetActive(false);

		// Char selects a portrait from 1 to 5; any other value leaves all five hidden.
		Hero1.gameObject.SetActive(Char == 1);
		Hero2.gameObject.SetActive(Char == 2);
		Hero3.gameObject.SetActive(Char == 3);
		Hero4.gameObject.SetActive(Char == 4);
		Hero5.gameObject.SetActive(Char == 5);

		CurrentChar = Char;

		Tags.Clear();
		Tags.AddRange(_Tags);

		transform.localPosition = new Vector3(X, Y, transform.localPosition.z);

		onCompleted = _onCompleted;

		// _Tags must hold at least one entry; the first is shown and removed, so Tags keeps only
		// the messages still to come.
		labelHelp.text = LocalizationManager.GetTermTranslation(Tags[0]);
		Tags.RemoveAt(0);

		Dialogs.ShowDialog(gameObject);
	}

	public void CloseHelp() {
		if (Tags.Count > 0) {
			MasterAudio.PlaySound("sfx-click");
			// Calls Show again with the remaining tags. ShowDialog returns early for a dialog
			// already in Modals, so only the text and portrait change.
			Show(CurrentChar, Tags.ToArray(), transform.localPosition.x, transform.localPosition.y, onCompleted);

		} else {
			Main.main.player.SaveData.ShowHelp = ShowHelp.isOn;

			Dialogs.CloseDialog(gameObject);
			if (onCompleted != null)
				onCompleted();
		}
	}
}
