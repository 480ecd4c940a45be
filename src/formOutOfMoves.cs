/*
 * Handles the out-of-moves dialog. Paying 500 coins closes it and adds ten moves one at a time;
 * with too few coins, a short "need more coins" popup shows instead.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class formOutOfMoves : MonoBehaviour
{
    public GameObject btBuy;
    public GameObject Coin;
    public GameObject NeedMoreCoins;
    bool ShowingNoMoreCoins;
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void Buy()
    {
        // Set while the popup animates so repeated taps are ignored. The popup scales in over 0.5
        // s and out from 1 s to 1.5 s, when the flag clears.
        if (ShowingNoMoreCoins) return;
        // Exactly 500 coins is enough and leaves 0, while 499 takes the popup branch.
        if (Main.main.player.SaveData.Coin >= 500)
        {
            CoinUse.Spawn(500, btBuy.transform.position);
            Main.main.player.SaveData.Coin -= 500;
            MasterAudio.PlaySound("sfx_use_coin");
            MasterAudio.PlaySound("sfx-coins");
            // Started on Main.main rather than this component, so the coroutine is not tied to
            // this dialog, which closes right after.
            Main.main.StartCoroutine(Plus10Moves());

            Dialogs.CloseDialog(gameObject);

            Board.board.Statistics.BoughtExtraMoves = true;
        } else
        {
            ShowingNoMoreCoins = true;
            Coin.transform.DOScale(new Vector3(0, 0, 1), .2f);
            MasterAudio.PlaySound("sfx-needmorecoins");
            NeedMoreCoins.transform.localScale = new Vector3(0, 0, 1);
            NeedMoreCoins.gameObject.SetActive(true);
            NeedMoreCoins.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
            NeedMoreCoins.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InBack).SetDelay(1).OnComplete(delegate
            {
                NeedMoreCoins.gameObject.SetActive(false);
                Coin.transform.DOScale(Vector3.one, .3f).SetEase(Ease.OutBack);
                ShowingNoMoreCoins = false;
            });
        }
    }

    IEnumerator Plus10Moves()
    {
        yield return new WaitForSeconds(0.5f);
        LevelInterface.instance.Playing = true;
        
        // Adds one move every 0.1 s, ten in all, with a sound for each.
        for (int x = 1; x <= 10; x++)
        {
            Board.board.Info.MovementsLimit++;
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return new WaitForSeconds(0.1f);
        }
    }
}
