/*
 * A rising "+value" score with particles. Update despawns it once at least 3s have passed since
 * spawn and its ParticleSystem has no live particles left.
 */
using UnityEngine;
using TMPro;
using PathologicalGames;
using DG.Tweening;

public class Gold : MonoBehaviour {
    public TextMeshPro Score;
    public float TickTime;

    // Use this for initialization
    void Start () {
    }
    public void OnSpawned () {
        Score.transform.localPosition = Vector3.zero;
        TickTime = 0;
    }
    /// <summary>
    /// The text pops in at 0.1s and shrinks away to end at 3s, matching the 3s rise and the 3s
    /// minimum in Update.
    /// </summary>
    public void Animate (int Value) {
        Score.text = "+" + Value;
        Score.transform.localScale = Vector3.zero;
        transform.DOMoveY(100, 3).SetRelative();
        Score.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.1f);
        Score.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).SetDelay(2.5f);
    }
    void Update () {
        TickTime += Time.deltaTime;
        if (GetComponent<ParticleSystem>().particleCount <= 0 && TickTime >= 3)
            PoolManager.Pools["BoardItems"].Despawn(transform);
    }
}
