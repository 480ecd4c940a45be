/*
 * Shows and closes modal dialogs with tweened entrances and exits, tracking open ones in the
 * shared Modals list. ShowDialog registers the dialog, blocks UI input through Main for the
 * animation time plus the delay, and starts a coroutine on Main. That coroutine activates the
 * dialog after the delay, plays a sound, animates it in and fades its dimming backdrop.
 * CloseDialog reverses this and hides the dialog when its exit tween ends, and CloseModals closes
 * every listed one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using DG.Tweening.Core;
using I2.Loc;
using UnityEngine;

public static class Dialogs {
	public static List<Dialog> Modals = new List<Dialog>();

	public static void ShowDialog(GameObject _dialog) {
		ShowDialog(_dialog.GetComponent<Dialog>());
	}

	public static void ShowDialog(RectTransform _dialog) {
		ShowDialog(_dialog.GetComponent<Dialog>());
	}

	public static void ShowDialog(Dialog _dialog, float Delay = 0f, ShowDialogEffect Effect = ShowDialogEffect.Move) {
		// A dialog already in Modals is ignored, so a repeated call neither restarts its animation
		// nor adds it twice.
		if (Modals.Contains(_dialog))
			return;

		Modals.Add(_dialog);
		// The block time covers the delay plus 0.7 seconds; for example, a Delay of 0.5 blocks
		// input for 1.2 seconds.
		Main.main.SetBlockedUITickCount(0.7f + Delay);
		Main.main.StartCoroutine(FinishShowDialog(Delay, _dialog, Effect));
	}

	static IEnumerator FinishShowDialog(float Delay, Dialog _dialog, ShowDialogEffect Effect) {
		yield return new WaitForSeconds(Delay);

		_dialog.gameObject.SetActive(true);

		MasterAudio.PlaySound("sfx_menu_in");

		var BlackDelay = 0.5f;

		switch (Effect) {
			case ShowDialogEffect.Fade:
				_dialog.transform.localScale = new Vector3(0, 0, 1);
				_dialog.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
				_dialog.ShowEffect = ShowDialogEffect.Fade;
				break;

			case ShowDialogEffect.Move:
				// The dialog jumps up 1000 units, then two relative 500-unit tweens bring it back:
				// a linear drop lasting 0.35s, then a bouncing drop starting at 0.35s that ends
				// where it began.
				_dialog.transform.Translate(0, 1000, 0);
				_dialog.transform.DOMove(new Vector3(0, -500, 0), 0.35f).SetEase(Ease.Linear).SetRelative();
				_dialog.transform.DOMove(new Vector3(0, -500, 0), 0.65f).SetEase(Ease.OutBounce).SetRelative().SetDelay(0.35f);
				_dialog.ShowEffect = ShowDialogEffect.Move;

				// The backdrop waits for the full one-second drop instead of the default 0.5
				// seconds.
				BlackDelay = 1;
				break;
		}

		if (_dialog.Black) {
			DOTween.ToAlpha(() => _dialog.Black.color, x => _dialog.Black.color = x, 0.7f, 0.2f)
			.SetDelay(BlackDelay);

			// Alpha is zeroed after the delayed tween is created, and the tween reads its start
			// value when it begins, so the backdrop fades from 0 up to 0.7.
			_dialog.Black.color = new Color(_dialog.Black.color.r, _dialog.Black.color.g, _dialog.Black.color.b, 0);
		}

		if (_dialog.Black2) {
			DOTween.ToAlpha(() => _dialog.Black2.color, x => _dialog.Black2.color = x, 0.7f, 0.2f)
			.SetDelay(BlackDelay);

			_dialog.Black2.color = new Color(_dialog.Black2.color.r, _dialog.Black2.color.g, _dialog.Black2.color.b, 0);
		}

		if (_dialog.BlackCanvasGroup) {
			_dialog.BlackCanvasGroup.gameObject.SetActive(true);

			_dialog.BlackCanvasGroup.DOFade(1f, 0.2f).SetDelay(BlackDelay);
		   _dialog.BlackCanvasGroup.alpha = 0;
		}
	}

	public static void CloseDialog(GameObject _dialog) {
		CloseDialog(_dialog.GetComponent<Dialog>());
	}

	public static void CloseDialog(Dialog _dialog) {
		// A dialog that is not in Modals is still animated out.
		if (Modals.Contains(_dialog))
			Modals.Remove(_dialog);

		if (_dialog.Black)
			DOTween.ToAlpha(() => _dialog.Black.color, x => _dialog.Black.color = x, 0, 0.2f);

		if (_dialog.ShowEffect == ShowDialogEffect.Fade) {
			MasterAudio.PlaySound("sfx_menu_in");

			_dialog.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InBack).SetDelay(0.2F)
			.OnComplete(() => _dialog.gameObject.SetActive(false));
		} else {
			MasterAudio.PlaySound("sfx_menu_in");

			// Any effect other than Fade slides the dialog to world Y 1000; on completion it is
			// shifted down by 1000 and deactivated.
			_dialog.transform.DOMoveY(1000, 0.5f).SetEase(Ease.InSine).SetDelay(0.2F)
			.OnComplete(delegate {
				_dialog.transform.Translate(0, -1000, 0);
				_dialog.gameObject.SetActive(false);
			
			});
		}

		Main.main.SetBlockedUITickCount(0.7f);
	}

	public static void CloseModals() {
		// Iterates from the end because CloseDialog removes each entry from Modals; null entries
		// are skipped, and Clear drops whatever is left.
		for (var d = Modals.Count - 1; d >= 0; d--) {
			var m = Modals[d];

			if (m != null) {
				CloseDialog(m);
			}
		}

		Modals.Clear();
	}
}
