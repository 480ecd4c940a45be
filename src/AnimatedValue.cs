using TMPro;
using UnityEngine;

/// <summary>
/// A number label that rolls from the shown value toward the value last set, and shows it.
/// </summary>
public class AnimatedValue : MonoBehaviour {
	public float CurrentValue;
	public int TargetValue;
	public float MinSpeed = 100;
	public TextMeshProUGUI label;

	void Awake() {
		if (label == null)
			label = GetComponent<TextMeshProUGUI>();
	}

	public void SetValue(int _value) {
		TargetValue = _value;
	}

	void Update() {
		float speed = Mathf.Max(Mathf.Abs(TargetValue - CurrentValue) * 2, MinSpeed);
		CurrentValue = Mathf.MoveTowards(CurrentValue, TargetValue, speed * Time.deltaTime);
		if (label)
			label.text = ((int)CurrentValue).ToString();
	}
}
