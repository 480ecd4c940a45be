/*
 * Shows a floating "-N" label for spent coins that rises, shrinks away and returns to the
 * "BoardItems" pool. It changes no coin balance itself.
 */
using UnityEngine;
using PathologicalGames;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;

public class CoinUse : MonoBehaviour {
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
        CoinUse coin = PoolManager.Pools["BoardItems"].Spawn("prefab_coinuse", _position, Quaternion.identity).GetComponent<CoinUse>();
        coin.Animate(_coin);
    }
    void Animate (float coins) {
        float h = Random.Range(1f, 1.5f);
        Coins = coins;
        label.text = "-" + coins;
        // With h from 1 to 1.5, the label rises 70 to 95 units over h seconds. It then collapses
        // to zero width and height over 0.2h starting at h. For example, with h=1 it despawns at
        // 1.2s.
        transform.DOLocalMoveY(20 + h * 50f, 1f * h).SetRelative();
        transform.DOScale(Vector3.one * 0.75f, 0.5f * h).SetEase(Ease.OutBack).SetDelay(0.1f * h);
        transform.DOScale(new Vector3(0, 0, 1), 0.2f * h).SetEase(Ease.InBack).SetDelay(1f * h).OnComplete(Some);
    }
    void Some () {
        DOTween.Kill(LevelInterface.instance.labelCoin.transform, true);
        PoolManager.Pools["BoardItems"].Despawn(transform);
    }
}
