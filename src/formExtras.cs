/*
 * Extras menu actions: two buttons open external web pages, Credits saves progress before loading
 * the credits scene, and CloseExtras closes the dialog that Main holds.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class formExtras : MonoBehaviour {
	private void Start() {}
	private void Update() {}

	public void MoreGames() {
		 Application.OpenURL("http://www.gamestudio.example/");
	}

	public void Privacy() {
		Application.OpenURL("http://www.gamestudio.example/policy/");
	}

	public void Credits() {
		Main.main.Save();
		Loading.instance.LoadLevel("credits", true);
	}

	public void CloseExtras() {
		Dialogs.CloseDialog(Main.main.formExtras);
	}
}
