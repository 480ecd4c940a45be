using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The older dialog layer, for dialogs handled as plain GameObjects, with a stack of its own; and small
/// vector and list helpers.
/// </summary>
public static class Utils {
	public static List<GameObject> ModalDialogs = new List<GameObject>();

	public static void ShowDialog(GameObject _dialog, float Delay, float Duration, bool Modal) {
		if (ModalDialogs.Contains(_dialog))
			return;
		if (Modal)
			ModalDialogs.Add(_dialog);

		Main.main.SetBlockedUITickCount(Delay + Duration);
		_dialog.transform.localScale = Vector3.zero;
		_dialog.SetActive(true);
		_dialog.transform.DOScale(Vector3.one, Duration).SetDelay(Delay).SetEase(Ease.OutBack);
	}

	public static void CloseDialog(GameObject _dialog, float Duration = 0.5f) {
		// A dialog that the newer layer opened is closed by it.
		var dialog = _dialog.GetComponent<Dialog>();
		if (dialog != null && Dialogs.Modals.Contains(dialog)) {
			Dialogs.CloseDialog(dialog);
			return;
		}

		ModalDialogs.Remove(_dialog);
		if (Duration <= 0) {
			_dialog.SetActive(false);
			return;
		}
		_dialog.transform.DOScale(Vector3.zero, Duration).SetEase(Ease.InBack).OnComplete(() => _dialog.SetActive(false));
	}

	public static void CloseModals() {
		for (var d = ModalDialogs.Count - 1; d >= 0; d--) {
			if (ModalDialogs[d] != null)
				CloseDialog(ModalDialogs[d]);
		}
		ModalDialogs.Clear();
	}

	public static Vector3 Translate(this Vector3 v, float x, float y, float z) {
		return new Vector3(v.x + x, v.y + y, v.z + z);
	}

	public static void Shuffle<T>(this IList<T> list, System.Random random) {
		for (var i = list.Count - 1; i > 0; i--) {
			var j = random.Next(i + 1);
			var t = list[i];
			list[i] = list[j];
			list[j] = t;
		}
	}
}
