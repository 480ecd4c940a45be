/*
 * Flies a pooled butterfly up toward a level objective. On arrival it credits one completed unit
 * to that objective, makes it glow and returns itself to the "BoardItems" pool.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class Butterfly : MonoBehaviour {
    public LevelObjective Destino;

    // Use this for initialization
    void Start () {
    }
    public void OnSpawned () {
    }

    public void SetDestino (LevelObjective destino) {
        Destino = destino;
        int Offsetx = Random.Range(-100, 100);
        gameObject.transform.DOLocalMove(new Vector3(Offsetx, -50, 0), 1.5f).SetEase(Ease.OutBack).SetRelative();
        // The end point is computed from the position before the first leg moves anything. For
        // example, from x=0 with Offsetx=40, it drops to 40, then flies to -80 and 1000 units up.
        gameObject.transform.DOLocalMove(new Vector3(gameObject.transform.localPosition.x - (Offsetx * 2), gameObject.transform.localPosition.y + 1000, 0), 2.5f).SetEase(Ease.InSine).SetDelay(1.5f).OnComplete(kill);
    }
    void kill () {
        Destino.Objective.QtdeCompleted += 1;
        Destino.Glow();
        PoolManager.Pools["BoardItems"].Despawn(transform);
    }
}
