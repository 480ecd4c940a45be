/*
 * Shows a custom cursor image that follows the mouse on the UI canvas. It is deactivated on
 * iPhone, Android and WP8 players. Whenever the loaded level changes, it is hidden and its
 * particle effect stopped; once the mouse moves horizontally, it is shown again and the particles
 * restart.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class GameCursor : MonoBehaviour {
	public Image Image;

	private Vector2 pos;
	public int LastScene = -1;

	private void Start() {
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ||
		    Application.platform == RuntimePlatform.WP8Player) {
			gameObject.SetActive(false);
		}
		Image.enabled = false;
	}

	private void Update() {
		if (Application.loadedLevel != LastScene) {
			Image.enabled = false;
			GetComponentInChildren<ParticleSystem>().Stop();
			LastScene = Application.loadedLevel;
		}

		if (Input.GetAxis("Mouse X") != 0) {
			if (!Image.enabled)
				GetComponentInChildren<ParticleSystem>().Play();

			Image.enabled = true;
		}

		// The mouse's screen position is converted into the canvas's local coordinates, then back
		// to world space, and passed to Utils.Translate with a Z argument of -100.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(Main.main.MainConfig.Canvas.transform as RectTransform, Input.mousePosition, Main.main.MainConfig.Canvas.worldCamera, out pos);
			
		transform.position = Utils.Translate(Main.main.MainConfig.Canvas.transform.TransformPoint(pos), 0, 0, -100);
	}
}
