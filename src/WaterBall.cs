/*
 * A pooled water projectile. Play sends it to a board tab in 0.2 s and stops its particles on
 * arrival. Update then waits until five or fewer particles remain, and Acaba despawns the tab's
 * token, scores 200, counts a lava objective and swaps itself for explosion effects.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class WaterBall : MonoBehaviour {
    public BoardTab Destino;

    private ParticleSystem Particle;
    public bool PoderIndo = true;

    private void Start() {
    }

    private void Awake() {
        Particle = GetComponent<ParticleSystem>();
    }

    private void Update() {
        // PoderIndo stays true until the move finishes, so a low particle count at launch does not
        // trigger the impact early.
        if (Particle.particleCount <= 5 && !PoderIndo) {
            MasterAudio.PlaySound("sfx_water");
            Acaba();
        }
    }

    private void Acaba() {
        PoolManager.Pools["BoardItems"].Spawn("water_explode", transform.position, Quaternion.identity);
        if (Destino != null && Destino.Token != null) Destino.Token.Despawn();
        ScoreEffect.Spawn(200, transform.position);
        Board.board.Objectives.Lava.QtdeCompleted++;
        PoolManager.Pools["BoardItems"].Despawn(transform);
        PoolManager.Pools["BoardItems"].Despawn(
            PoolManager.Pools["BoardItems"].Spawn("LavaExplode", transform.position, Quaternion.identity), 5);
        MasterAudio.PlaySound("sfx_ice");
        MasterAudio.PlaySound("lava_explode");
    }

    public void OnSpawned() {
        PoderIndo = true;
        Particle.Play();
    }

    public void Play(BoardTab _destino, bool DeUmaVez = false) {
        Destino = _destino;

        MasterAudio.PlaySound("sfx_wateruse");
        transform.DOMove(_destino.transform.position, 0.2f).OnComplete(StopParticle);
        // DeUmaVez resolves the impact immediately instead of waiting for the particles to drain.
        if (DeUmaVez) Acaba();
    }

    private void StopParticle() {
        PoderIndo = false;
        Particle.Stop();
    }
}
