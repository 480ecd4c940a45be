/*
 * A help popup with a text label. Show opens it and uses the tk2dUIItem on the child "Black" to
 * decide whether it may be closed; Close acts only while that item is enabled, then invokes and
 * clears OnHelpClosed.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class formMapHelp : MonoBehaviour
{
	public TMPro.TextMeshPro label;

    public System.Action OnHelpClosed;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Show(string _text, bool CloseCollider = false)
    {
        label.text = _text;

        Utils.ShowDialog(this.gameObject, .0f, 1.0f, true);

        transform.FindChild("Black").GetComponent<tk2dUIItem>().enabled = CloseCollider;

    }

    public void Close()
    {
        Close(false);
    }

	/// <summary>
	/// Passing true enables the item first, which forces the close even when Show was called with
	/// CloseCollider false.
	/// </summary>
	public void Close(bool EnableUIItem = false)
    {
        if (EnableUIItem)
        {
            transform.FindChild("Black").GetComponent<tk2dUIItem>().enabled = true;
        }

        if (!transform.FindChild("Black").GetComponent<tk2dUIItem>().enabled)
            return;

        Utils.CloseDialog(this.gameObject, 0f);
        if (OnHelpClosed != null)
            OnHelpClosed();
        // The callback is cleared after it is invoked, so it runs at most once per assignment.
        OnHelpClosed = null;
    }
}
