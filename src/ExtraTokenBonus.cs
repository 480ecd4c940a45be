/*
 * A floating "+N" bonus with a sprite icon. Spawn takes it from the pool and sets its text and
 * tk2d sprite. Animate drifts it down 50 units over 4s, and then Some despawns it.
 */
using UnityEngine;
using PathologicalGames;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;

public class ExtraTokenBonus : MonoBehaviour {
    public TextMeshPro label;
    public tk2dSprite Sprite;
    // Use this for initialization
    void Start () {
    }
    // Update is called once per frame
    void Update () {
    }
    public void OnSpawned () {
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);
    }
    public static void Spawn (int _qtde, Vector3 _position, string Sprite) {
        ExtraTokenBonus coin = PoolManager.Pools["BoardItems"].Spawn("prefab_tokenbonus", _position, Quaternion.identity).GetComponent<ExtraTokenBonus>();
        coin.Animate(_qtde);
        // Sorting order 10 draws the label above renderers that have a lower order.
        coin.label.gameObject.GetComponent<Renderer>().sortingOrder = 10;
        coin.Sprite.SetSprite(Sprite);
    }

    /// <summary>
    /// The label pops in from zero scale between 0.5s and 1.0s. Label and sprite fade out between
    /// 2.7s and 3.5s, so both are invisible for the last 0.5s before the 4s move completes.
    /// </summary>
    void Animate (int qtde) {
        label.text = "+" + qtde;
        label.transform.localScale = new Vector3(0, 0, 1);
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);
        Sprite.color = Color.white;
        transform.DOLocalMoveY(-50, 4).SetRelative().OnComplete(() => {
            Some();
        });
        label.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce).SetDelay(0.5f);
        DOTween.ToAlpha(() => label.color, x => label.color = x, 0, 0.8f).SetDelay(2.7f);
        DOTween.ToAlpha(() => Sprite.color, x => Sprite.color = x, 0, 0.8f).SetDelay(2.7f);
    }
    void Some () {
        PoolManager.Pools["BoardItems"].Despawn(transform);
    }
}
