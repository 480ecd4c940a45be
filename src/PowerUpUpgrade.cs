/*
 * Runs the purchase dialog for a power-up's next level. Show fills the price, level numeral,
 * artwork and localized text from the LevelPowerUp, based on its current level, then opens the
 * dialog. Buy charges the matching price and raises the level. When coins are short it plays a
 * "need more coins" pop-up instead, and locks the button until the pop-up is done. Buy relies on
 * Show having set PowerUp first.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using DigitalRuby.ThunderAndLightning;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpUpgrade : MonoBehaviour {
    public TMPro.TextMeshProUGUI labelTitle;
    public TMPro.TextMeshProUGUI    labelTitle2;
    public TMPro.TextMeshProUGUI    labelDescription;
    public TMPro.TextMeshProUGUI    labelPrice;
    public TMPro.TextMeshProUGUI    labelLevel;
    public RectTransform            btBuy;
    public RectTransform            Coin;
    public RectTransform            NeedMoreCoins;
    public LightningBoltShapeSphereScript Raio;
    public Image Image;
    public Image ImageFill;

    [Header ( "Runtime" )]
    public LevelPowerUp             PowerUp;

    private void Start ( ) {
    }

    private void Update ( ) {
    }

    public void Buy ( ) {
        // The button is disabled while the "need more coins" pop-up runs, so clicks during that
        // time do nothing.
        if ( GetComponentInChildren < Button > ( ).interactable == false ) {
            return;
        }
        // The price depends on the current level: level 1 costs PriceToUpgrade1, and any other
        // level costs PriceToUpgrade2.
        if ( Main.main.player.SaveData.Coin >= ( PowerUp.PowerUpSave.Level == 1 ? PowerUp.PriceToUpgrade1 : PowerUp.PriceToUpgrade2 ) ) {
            CoinUse.Spawn ( PowerUp.PowerUpSave.Level == 1 ? PowerUp.PriceToUpgrade1 : PowerUp.PriceToUpgrade2, btBuy.transform.position );
            Main.main.player.SaveData.Coin -= PowerUp.PowerUpSave.Level == 1 ? PowerUp.PriceToUpgrade1 : PowerUp.PriceToUpgrade2;
            PowerUp.PowerUpSave.Level++;
            PowerUp.ControlLevelUnlock();
            Dialogs.CloseDialog ( gameObject );
            MasterAudio.PlaySound ( "sfx_use_coin" );
            MasterAudio.PlaySound ( "sfx-coins" );
            // A successful upgrade sets the power-up's Tokens to 1000.
            PowerUp.PowerUpSave.Tokens = 1000;
        }
        else {
            // Locks the button, hides the coin icon and pops the warning in over 0.5 seconds.
            // After a 1 second delay it shrinks the warning, then brings back the coin and the
            // button.
            GetComponentInChildren < Button > ( ).interactable = false;
            Coin.transform.DOScale ( new Vector3 ( 0, 0, 1 ), 0.2f );
            MasterAudio.PlaySound ( "sfx-needmorecoins" );
            NeedMoreCoins.transform.localScale = new Vector3 ( 0, 0, 1 );
            NeedMoreCoins.gameObject.SetActive ( true );
            NeedMoreCoins.transform.DOScale ( Vector3.one, 0.5f ).SetEase ( Ease.OutBack );
            NeedMoreCoins.transform.DOScale ( new Vector3 ( 0, 0, 1 ), 0.5f).SetEase ( Ease.InBack ).SetDelay(1f).OnComplete(()=>{
                NeedMoreCoins.gameObject.SetActive(false);
                Coin.transform.DOScale ( Vector3.one, 0.3f ).SetEase ( Ease.OutBack );                
                GetComponentInChildren < Button > ( ).interactable = true;
            });
        }
    }

    public void Show(LevelPowerUp _PowerUp)
    {
        PowerUp = _PowerUp;
        // The price, the numeral ("II" at level 1, otherwise "III") and the lightning radius all
        // show the level the player is buying.
        labelPrice.text = PowerUp.PowerUpSave.Level == 1 ? PowerUp.PriceToUpgrade1.ToString() : PowerUp.PriceToUpgrade2.ToString();
        labelLevel.text = PowerUp.PowerUpSave.Level == 1 ? "II" : "III";
        Image.sprite = _PowerUp.Sprite;
        Image.GetComponent<RectTransform>().sizeDelta = _PowerUp.ItemSpriteRect.sizeDelta;
        ImageFill.sprite = _PowerUp.PowerFill.sprite;
        Raio.Radius = PowerUp.PowerUpSave.Level == 1 ? 2 : 5;
        switch (PowerUp.PowerUp)
        {
            case LevelPowerUps.Staff:
                labelTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("staff_upgrade");
                // The title is formatted with the next level number. The description key ends in
                // the current level, for example "help_staff_upgrade1" at level 1.
                labelTitle2.SetText(I2.Loc.LocalizationManager.GetTermTranslation("staff_upgrade_level"), PowerUp.PowerUpSave.Level + 1);
                labelDescription.text = I2.Loc.LocalizationManager.GetTermTranslation("help_staff_upgrade" + PowerUp.PowerUpSave.Level);
                break;
            case LevelPowerUps.Mace:
                labelTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("mace_upgrade");
                labelTitle2.SetText(I2.Loc.LocalizationManager.GetTermTranslation("mace_upgrade_level"), PowerUp.PowerUpSave.Level + 1);
                labelDescription.text = I2.Loc.LocalizationManager.GetTermTranslation("help_mace_upgrade" + PowerUp.PowerUpSave.Level);
                break;
            case LevelPowerUps.Sword:
                labelTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("sword_upgrade");
                labelTitle2.SetText(I2.Loc.LocalizationManager.GetTermTranslation("sword_upgrade_level"), PowerUp.PowerUpSave.Level + 1);
                labelDescription.text = I2.Loc.LocalizationManager.GetTermTranslation("help_sword_upgrade" + PowerUp.PowerUpSave.Level);
                break;
            case LevelPowerUps.Hammer:
                labelTitle.text = I2.Loc.LocalizationManager.GetTermTranslation("hammer_upgrade");
                labelTitle2.SetText(I2.Loc.LocalizationManager.GetTermTranslation("hammer_upgrade_level"), PowerUp.PowerUpSave.Level + 1);
                labelDescription.text = I2.Loc.LocalizationManager.GetTermTranslation("help_hammer_upgrade" + PowerUp.PowerUpSave.Level);
                break;
            default:
                // Any other power-up type throws, so the dialog is not opened.
                throw new System.ArgumentOutOfRangeException();
        }
        Dialogs.ShowDialog(gameObject);
    }
}
