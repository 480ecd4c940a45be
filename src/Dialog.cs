/*
 * Holds what a shown dialog needs: the dimming images or canvas group that fade in behind it, its
 * buttons, and the effect it was shown with.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class Dialog : MonoBehaviour {
	public Image Black;
	public Image Black2;
	public CanvasGroup BlackCanvasGroup;

	public Button EscapeButton;
	public Button OkButton;

	[Header("Runtime")]
	public ShowDialogEffect ShowEffect = ShowDialogEffect.Move;

	private void Start() {
		
	}

	private void Update() {
		
	}

	public void CloseDialog() {
		Dialogs.CloseDialog(this);
	}
}
