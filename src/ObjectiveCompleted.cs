/*
 * Shows an objective result. After a delay the sprite pops in from zero scale; when that finishes,
 * a coroutine counts the label up from x0 to the total over about half a second, playing a tick
 * sound each frame.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveCompleted : MonoBehaviour {
	public Image spriteObjective;
	public TextMeshProUGUI labelQtde;
	public int Total;

	private void Start() {}
	private void Update() {}

	public void Show(Sprite _sprite, float _delay, int _total, int _gold) {
		spriteObjective.sprite = _sprite;
		spriteObjective.gameObject.transform.localScale = Vector3.zero;

		gameObject.SetActive(true);
		gameObject.transform.localScale = Vector3.one;

		spriteObjective.transform.DOScale(Vector3.one * 0.85f, 0.2f).SetDelay(_delay).SetEase(Ease.InOutBack)
		.OnComplete(Magic);

		Total = _total;
		labelQtde.text = " x0";
	}

	void Magic() {
		StartCoroutine("Count");
    }


	public IEnumerator Count() {
		float Value = 0;

		while (Value < 1f) {
			// Advances by 2 per second and is clamped to 1; for example, with Total 10 and Value
			// 0.25 the label shows x2, because the int cast truncates 2.5.
			Value = Mathf.Clamp(Value + Time.deltaTime * 2, 0, 1f);
			labelQtde.text = " x" + ((int) (Total * Value)).ToString();
			
			MasterAudio.PlaySound("sfx-results-number-increase");
			
			yield return null;
		}
	}

	public void Hide() {
		// Hides the panel by scale only; Show resets the scale to one.
		gameObject.transform.localScale = Vector3.zero;
	}
}
