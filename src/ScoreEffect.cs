/*
 * Pooled floating score labels. Spawn and SpawnGlobal differ only in the prefab they take from
 * BoardItems. Each adds the score times Multiplier to both the saved player score and the board
 * statistics, and shows a multiplier tag only when it is above 1. Animate grows the label in,
 * floats it up 50 units and fades it, with every duration divided by Speed, then despawns it when
 * the rise ends.
 */
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;

public class ScoreEffect : MonoBehaviour {
    public TextMeshPro label;
    public TextMeshPro labelMultiplier;

    private void Start() { }

    // Update is called once per frame
    private void Update() { }

    public void OnSpawned() {
        // Full alpha is restored because a recycled instance comes back from the pool already
        // faded to zero by its last animation.
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);
    }

    public static void Spawn(float _score, Vector3 _position, float Multiplier = 1, float Speed = 1) {
        var se = PoolManager.Pools["BoardItems"].Spawn("prefab_score", _position, Quaternion.identity)
            .GetComponent<ScoreEffect>();
        se.Animate((int) _score, Multiplier, Speed);
        se.label.gameObject.GetComponent<Renderer>().sortingOrder = 10;

        // Both totals receive the product truncated to int. For example, score 30 with multiplier
        // 1.5 adds 45.
        Main.main.player.SaveData.Score += (int) (_score * Multiplier);
        Board.board.Statistics.Score += (int) (_score * Multiplier);

        se.labelMultiplier.text = "x " + Multiplier;
        se.labelMultiplier.gameObject.GetComponent<Renderer>().sortingOrder = 10;
        se.labelMultiplier.gameObject.SetActive(Multiplier > 1);
    }

    public static void SpawnGlobal(float _score, Vector3 _position, float Multiplier = 1, float Speed = 1) {
        var se = PoolManager.Pools["BoardItems"].Spawn("prefab_score_global", _position, Quaternion.identity)
            .GetComponent<ScoreEffect>();
        se.Animate((int) _score, Multiplier, Speed);
        se.label.gameObject.GetComponent<Renderer>().sortingOrder = 10;
        Main.main.player.SaveData.Score += (int) (_score * Multiplier);
        Board.board.Statistics.Score += (int) (_score * Multiplier);
        se.labelMultiplier.text = "x " + Multiplier;
        se.labelMultiplier.gameObject.GetComponent<Renderer>().sortingOrder = 10;
        se.labelMultiplier.gameObject.SetActive(Multiplier > 1);
    }

    private void Animate(float score, float BonusMultiplier, float Speed = 1) {
        label.text = "+" + score * BonusMultiplier;
        label.transform.localScale = new Vector3(0, 0, 1);
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);

        if (BonusMultiplier > 1) {
            labelMultiplier.color = new Color(labelMultiplier.color.r, labelMultiplier.color.g,
                labelMultiplier.color.b, 1);
            DOTween
                .ToAlpha(() => labelMultiplier.color, delegate(Color x) { labelMultiplier.color = x; }, 0, 0.8f / Speed)
                .SetDelay(0.7f / Speed);
        }

        // The rise takes 2/Speed seconds while the fade ends at 1.5/Speed, so the label is
        // invisible before the OnComplete despawn. At Speed 2 these are 0.75 s and 1 s.
        transform.DOLocalMoveY(50, 2f / Speed).SetRelative().OnComplete(delegate { Some(); });

        label.transform.DOScale(Vector3.one, 0.5f / Speed).SetEase(Ease.OutBack).SetDelay(0.1f / Speed);
        DOTween.ToAlpha(() => label.color, delegate(Color x) { label.color = x; }, 0, 0.8f / Speed)
            .SetDelay(0.7f / Speed);
    }

    private void Some() {
        PoolManager.Pools["BoardItems"].Despawn(transform);
    }
}
