/*
 * Bounces a RectTransform back and forth by Offset while the object is enabled. Enabling starts an
 * endless yoyo tween, and disabling rewinds and kills it.
 */
using DG.Tweening;
using UnityEngine;

public class ArrowHelp : MonoBehaviour {
	[Header("Editor")]
	public Vector2 Offset;

	public RectTransform RectTransform;

	public Tweener Arrow;

	public void Awake() {
		RectTransform = gameObject.GetComponent<RectTransform>();
	}

	private void OnEnable() {
		Arrow = RectTransform.DOAnchorPos(Offset, 1f, false)
		.SetLoops(-1, LoopType.Yoyo)
		.SetRelative()
		.SetEase(Ease.InOutSine)
		.SetDelay(0.1F);
	}

    public void OnDisable() {
	    // Rewind returns the anchor to its start before the kill, so the next OnEnable's relative
	    // tween begins from the same position.
	    Arrow.Rewind();
	    DOTween.Kill(RectTransform, false);
	    DOTween.Kill(Arrow, false);
    }

	private void Update() {
		
	}
}
