/*
 * Error dialog reached through the static instance set in Awake; Show puts the text into its label
 * and opens it as a modal.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formError : MonoBehaviour {

	public static formError instance;

	public TextMeshProUGUI message;

	void Awake() {
		instance = this;
	}

	private void Update() {}

	public void Show(string text) {
		message.text = text;
		Dialogs.ShowDialog(gameObject);
		
	}
}
