/*
 * Shows a floating coin reward. Spawn credits the coins to save data and board statistics at once,
 * while the label pops, flies to the interface coin label and despawns. CoinsAnimating holds coins
 * already credited but still in flight: Spawn adds the amount and Some subtracts the same amount.
 */
using UnityEngine;
using PathologicalGames;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;

public class CoinBonus : MonoBehaviour {
    public TextMeshPro label;
    public float Coins;
    // Use this for initialization
    void Start () {
    }
    // Update is called once per frame
    void Update () {
    }
    public void OnSpawned () {
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);
    }
    public static void Spawn (float _coin, Vector3 _position) {
        CoinBonus coin = PoolManager.Pools["BoardItems"].Spawn("prefab_coinbonus", _position, Quaternion.identity).GetComponent<CoinBonus>();
        coin.Animate(_coin);
        // The float is truncated to int for the balances, but Coins keeps the float value that
        // Some later subtracts.
        Main.main.player.SaveData.Coin += (int)_coin;
        Board.board.Statistics.Coins += (int)_coin;
        Board.board.Statistics.CoinsAnimating += (int)_coin;
    }
    void Animate (float coins) {
        transform.localScale = new Vector3(1f, 1f, 1);
        label.color = new Color(label.color.r, label.color.g, label.color.b, 0);
        Coins = coins;
        label.text = coins + "";
        transform.DOScale(Vector3.one*1.1f, 0.25f).SetEase(Ease.OutBounce).OnComplete(() => {
            MoveToInterface();
        });
    }
    public void MoveToInterface () {
        // h, from 1 to 1.5, stretches every duration so that coins spawned together arrive at
        // different times. The final shrink starts 0.5s before the move ends. For example, with
        // h=1.2 it starts at 0.7s and ends with the move at 1.2s.
        float h = Random.Range(1f, 1.5f);
        DOTween.ToAlpha(() => label.color, x => label.color = x, 1, 0.3f);
        transform.DOLocalMoveY(20 + h * 50f, 1f * h).SetRelative();
        transform.DOMove(LevelInterface.instance.labelCoin.transform.position.Translate(-50, 0, 0), 1f * h).SetEase(Ease.InBack);
        transform.DOScale(Vector3.one * 0.75f, 0.5f * h).SetEase(Ease.OutBack).SetDelay(0.1f * h);
        transform.DOScale(Vector3.one * 0.1f, 0.5f).SetEase(Ease.InBack).SetDelay(1f * h-0.5f).OnComplete(Some);
    }
    void Some () {
        MasterAudio.PlaySound("sfx-coins");
        Board.board.Statistics.CoinsAnimating -= Coins;
        // Killing with complete=true finishes any pulse still running on the label first, so
        // repeated arrivals don't stack their scaling.
        DOTween.Kill(LevelInterface.instance.labelCoin.transform, true);
        LevelInterface.instance.labelCoin.transform.DOScale(Vector3.one * 1.1f,0.4f).SetLoops(2,LoopType.Yoyo).SetEase(Ease.OutBack);
        PoolManager.Pools["BoardItems"].Despawn(transform);
    }
}
