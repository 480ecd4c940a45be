/*
 * Shows a help dialog with one of two character pictures and a localized message. It can also lift
 * one element out of its parent and pop another element into view. Show stores both elements and
 * the first one's original parent in fields. CloseHelp reads those fields to put the lifted
 * element back and shrink the other away, so it relies on an earlier Show.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using I2.Loc;


public class formHelpMap : MonoBehaviour {

    [Header("Editor")]
    public RectTransform Char2;
    public RectTransform Char3;
    public TextMeshProUGUI labelHelp;

	[Header("Runtime")]
	public Transform OldObjectToBringToFrontParent;
	public RectTransform ObjectToBringToFront;
	public RectTransform ObjectToActivate;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Show(int Char, string Tag, RectTransform _ObjectToBringToFront = null, RectTransform _ObjectToActivate = null) {
        // Both characters are hidden first so only the one chosen below shows; a Char other than 2
        // or 3 leaves neither visible.
        Char2.gameObject.SetActive(false);
        Char3.gameObject.SetActive(false);

		ObjectToBringToFront = _ObjectToBringToFront;
		ObjectToActivate = _ObjectToActivate;

		if (ObjectToBringToFront != null) {
			OldObjectToBringToFrontParent = ObjectToBringToFront.transform.parent;
			// The element is moved under the dialog's own parent, making it a sibling of this
			// dialog until CloseHelp reparents it.
			ObjectToBringToFront.transform.SetParent (transform.parent);
		}
		if (ObjectToActivate != null) {
			ObjectToActivate.gameObject.SetActive (true);
			// Scale starts at 0 in x and y so the tween pops the object from nothing to full size
			// with an overshooting ease.
			ObjectToActivate.transform.localScale = new Vector3 (0, 0, 1);
			ObjectToActivate.transform.DOScale (Vector3.one, 0.3f).SetEase (Ease.OutBack);
		}

        switch (Char)
        {
            case 2:
                Char2.gameObject.SetActive(true);
                break;
            case 3:
                Char3.gameObject.SetActive(true);
                break;
        }

        labelHelp.text = LocalizationManager.GetTermTranslation(Tag);

        Dialogs.ShowDialog (this.GetComponent<Dialog> (), 0f, ShowDialogEffect.Move);
    }

	public void CloseHelp() {
		if (ObjectToBringToFront != null) {
			ObjectToBringToFront.transform.SetParent (OldObjectToBringToFrontParent);
		}
		if (ObjectToActivate != null) {
			// The GameObject is held in a local so the callback hides this object even if a later
			// Show replaces ObjectToActivate before the 0.3 second tween ends.
			GameObject closing = ObjectToActivate.gameObject;
			ObjectToActivate.transform.DOScale (new Vector3 (0, 0, 1), 0.3f).SetEase (Ease.InBack).OnComplete (() => closing.SetActive (false));
		}

		Dialogs.CloseDialog (this.gameObject);
	}
}
