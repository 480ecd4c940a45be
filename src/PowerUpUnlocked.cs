/*
 * Shows the dialog announcing an unlocked power-up. It sets a localized message, shows one hero
 * portrait, and positions and fades in an arrow for the power-up type. Show moves the arrow by an
 * offset it remembers, so each call first undoes the previous move. Close removes the dialog from
 * the modal list and fades the arrow and the dark backdrop before hiding them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpUnlocked : MonoBehaviour {

    public TMPro.TextMeshProUGUI    labelText;
    
    public GameObject               Hero_01;
    public GameObject               Hero_02;
    public GameObject               Hero_03;
    public GameObject               Hero_04;
    public GameObject               Hero_05;
    public Image Arrow;
    private Vector3 ArrowOffSet;

    private void Start ( ) {
    }

    private void Update ( ) {
    }

    /// <summary>
    /// Char chooses which of the five heroes is shown. Any value outside 1 to 5 hides them all.
    /// </summary>
    public void Show ( string helpTag, LevelPowerUps powerup, int Char, float ArrowOffSetY = 0, float ArrowOffSetX = 0) {
        labelText.text = I2.Loc.LocalizationManager.GetTermTranslation ( helpTag );

        Hero_01.gameObject.SetActive ( Char == 1 );
        Hero_02.gameObject.SetActive ( Char == 2 );
        Hero_03.gameObject.SetActive ( Char == 3 );
        Hero_04.gameObject.SetActive ( Char == 4 );
        Hero_05.gameObject.SetActive ( Char == 5 );

        // For the four known power-ups, these offsets replace whatever values were passed in.
        switch (powerup)
        {
            case LevelPowerUps.Sword:
                ArrowOffSetY = 30;
                break;
            case LevelPowerUps.Hammer:
                ArrowOffSetY = -40;
                break;
            case LevelPowerUps.Staff:
                ArrowOffSetX = 100;
                ArrowOffSetY = -40;
                break;
            case LevelPowerUps.Mace:
                ArrowOffSetX = 100;
                ArrowOffSetY = 30;
                break;
        }
        this.Arrow.gameObject.SetActive(true);
        // Undoes the last call's move before applying the new offset, so offsets from repeated
        // shows do not add up.
        Arrow.transform.Translate(-ArrowOffSet);
        ArrowOffSet = new Vector3(ArrowOffSetX, ArrowOffSetY, 0);
        Arrow.transform.Translate(ArrowOffSet);


        // The arrow starts fully transparent and fades in after a 2.5 second delay, once the
        // dialog has appeared.
        Arrow.color = new Color(1f, 1f, 1f, 0);
        DOTween.ToAlpha(() => Arrow.color, x => Arrow.color = x, 1f, 0.5f).SetDelay(2.5f);

        Dialogs.ShowDialog ( GetComponent < Dialog > ( ), 2f, ShowDialogEffect.Move );
    }

    public void Close ( ) {
        Dialogs.Modals.Remove ( GetComponent < Dialog > ( ) );
        // The GameObject is only deactivated when the arrow fade finishes, 0.1 seconds after
        // Close.
        DOTween.ToAlpha ( ( ) => Arrow.color, x => Arrow.color = x, 0f, 0.1f ).OnComplete ( ( ) => {
            gameObject.SetActive ( false );
        } );
        
        GetComponent < Dialog > ( ).BlackCanvasGroup.DOFade ( 0, 0.3f ).OnComplete ( ( ) => {
            GetComponent < Dialog > ( ).BlackCanvasGroup.gameObject.SetActive ( false );
        } );
    }
}
