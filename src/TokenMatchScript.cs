/*
 * Returns a pooled particle effect to BoardItems once it and its child systems have no live
 * particles left.
 */
using PathologicalGames;
using UnityEngine;

public class TokenMatchScript : MonoBehaviour {
    private ParticleSystem particle;
    public void Awake() {
        particle = gameObject.GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    public void Update() {
        if (!particle.IsAlive(true)) {
            particle.Stop(true);
            PoolManager.Pools["BoardItems"].Despawn(transform);
        }
    }
}
