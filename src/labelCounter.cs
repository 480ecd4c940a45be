/*
 * Displays a number that tweens toward each newly assigned Value over one second.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class labelCounter : MonoBehaviour {
	private bool Started;
	
	public string StringFormat;

	private float _oldvalue;
	private float _value;

	public TextMeshPro label;

	/// <summary>
	/// The first assignment shows the value at once. Later changes kill the running tween, which
	/// targets this component, and tween from the previous value; since the tween writes _value as
	/// it runs, a mid-tween change starts from the number currently shown.
	/// </summary>
	public float Value {
		set {
			_oldvalue = _value;
			_value = value;

			if (!Started) {
				Started = true;
				updatelabel(_value);
			} else
			if (_oldvalue != _value) {
				DOTween.Kill(this);
				DOTween.To(() => _oldvalue, x => {
					_value = x;
					updatelabel(_value);
				}, _value, 1f).SetTarget(this);
			}
		}
	}

	void updatelabel(float _value) {
	   // With an empty StringFormat the value is rounded up; for example, 2.1 shows as 3.
	   if (StringFormat != string.Empty) {
		   label.text = string.Format(StringFormat, _value);
	   } else {
		   label.text = Mathf.CeilToInt(_value).ToString();
	   }
	}

	private void Start() {}
	private void Update() {}
	/// <summary>
	/// Kills the tween so that its setter stops writing to the label once the component is
	/// destroyed.
	/// </summary>
	private void OnDestroy() { DOTween.Kill(this); }
}
