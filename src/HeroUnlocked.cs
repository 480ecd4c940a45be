/*
 * Shows a dialog with a translated message and one of five hero objects, then fades in an arrow
 * after a delay. Show picks the hero from a number. For hero 4 it also moves the panel and, on
 * level 10 only, lifts the loaded board tokens onto the "UIGlobal" layer and starts two looping
 * arrow-chain animations. Close undoes this: it stops the animations, puts the loaded tokens back
 * on the "Board" layer and fades the arrow and the black backdrop before hiding. The animations
 * run on Main.main rather than on this component, so turning this object off does not stop them;
 * only the stored handles in Close do.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using I2.Loc;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class HeroUnlocked : MonoBehaviour
{

    public TextMeshProUGUI labelText;
    public GameObject Hero_01;
    public GameObject Hero_02;
    public GameObject Hero_03;
    public GameObject Hero_04;
    public GameObject Hero_05;

    public Image Arrow;
    public List<GameObject> ArrowsChain1 = new List<GameObject>();
    public List<GameObject> ArrowsChain2 = new List<GameObject>();
    /// <summary>
    /// Handles to the coroutines started on Main.main by ShowHelpChain; they stay null until that
    /// happens, and Close checks for null before stopping them.
    /// </summary>
    Coroutine Help1, Help2;
    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Char selects which hero is shown, 1 to 5; any other value hides all five.
    /// </summary>
    public void Show(string helpTag, int Char)
    {
        labelText.text = LocalizationManager.GetTermTranslation(helpTag);

        Hero_01.gameObject.SetActive(Char == 1);
        Hero_02.gameObject.SetActive(Char == 2);
        Hero_03.gameObject.SetActive(Char == 3);
        Hero_04.gameObject.SetActive(Char == 4);
        Hero_05.gameObject.SetActive(Char == 5);
        
        Arrow.gameObject.SetActive(true);
        // Starting at alpha 0 with a 2.5 s delay and a 0.5 s fade means the arrow is fully visible
        // 3 s after Show, when the chain animations also begin.
        Arrow.color = new Color(1, 1, 1, 0);

        Arrow.DOFade(1f, 0.5f).SetDelay(2.5f);

        if (Char == 4)
        {

            // Only the y position changes, to -150; the current x is kept.
            GetComponent<RectTransform>().anchoredPosition = new Vector3(GetComponent<RectTransform>().anchoredPosition.x, -150);

            ShowHelpChain();
            Arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(Arrow.GetComponent<RectTransform>().anchoredPosition.x, -185);
        }


        Dialogs.ShowDialog(GetComponent<Dialog>(), 2, ShowDialogEffect.Move);
    }

    public void Close()
    {

        // Needed because the coroutines belong to Main.main and would otherwise keep toggling
        // arrows after this dialog is gone.
        if (Help1 != null) Main.main.StopCoroutine(Help1);
        if (Help2 != null) Main.main.StopCoroutine(Help2);

        // This reverses the layer change from ShowHelpChain. It runs on every close, so every
        // loaded token ends up on "Board" even if it was never moved.
        foreach (Token child in Board.board.TokenList)
        {
            if (child.NasceuViaLoading)
            {
                child.gameObject.layer = LayerMask.NameToLayer("Board");
                foreach (Transform currentLayer in child.transform.GetComponentsInChildren<Transform>())
                {
                    currentLayer.gameObject.layer = LayerMask.NameToLayer("Board");
                }
            }
        }


        Dialogs.Modals.Remove(GetComponent<Dialog>());
        // The object is turned off only when the 0.1 s arrow fade completes, not immediately.
        Arrow.DOFade(0f, 0.1f).OnComplete(delegate ()
        {
            gameObject.SetActive(false);
        });
        GetComponent<Dialog>().BlackCanvasGroup.DOFade(0, 0.3f).OnComplete(delegate ()
        {
            GetComponent<Dialog>().BlackCanvasGroup.gameObject.SetActive(false);
        });
    }

    public void ShowHelpChain()
    {
        // On any other level nothing changes, and no animation is started.
        if (Main.main.player.SaveData.Level == 10)
        {
            foreach (Token child in Board.board.TokenList)
            {
                if (child.NasceuViaLoading)
                {
                    child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                    foreach (Transform currentLayer in child.transform.GetComponentsInChildren<Transform>())
                    {
                        currentLayer.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                    }
                }
            }

            Help1 = Main.main.StartCoroutine(AnimateHelp1());
            Help2 = Main.main.StartCoroutine(AnimateHelp2());
        }

    }



    /// <summary>
    /// Hides all arrows, waits 3 s, then loops until stopped. In each loop it shows one arrow every
    /// 0.3 s, holds 0.5 s, hides them all and pauses 0.1 s. With four arrows a cycle takes
    /// 4×0.3+0.5+0.1 = 1.8 s.
    /// </summary>
    IEnumerator AnimateHelp1()
    {
        foreach (GameObject arrow in ArrowsChain1)
        {
            arrow.gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(3);

        while (true)
        {
            foreach (GameObject arrow in ArrowsChain1)
            {
                arrow.gameObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);
            }
            yield return new WaitForSeconds(0.5f);
            foreach (GameObject arrow in ArrowsChain1)
            {
                arrow.gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Same timing as AnimateHelp1, applied to the second arrow chain and running at the same time.
    /// </summary>
    IEnumerator AnimateHelp2()
    {
        foreach (GameObject arrow in ArrowsChain2)
        {
            arrow.gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(3);

        while (true)
        {
            foreach (GameObject arrow in ArrowsChain2)
            {
                arrow.gameObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);
            }
            yield return new WaitForSeconds(0.5f);
            foreach (GameObject arrow in ArrowsChain2)
            {
                arrow.gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
