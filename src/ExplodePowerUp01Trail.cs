/*
 * Flies a trail from one token to another. The target is marked Blocked while the trail is in
 * flight. On arrival an explosion is spawned at the target, and 0.6s later the target is unblocked
 * and destroyed or broken. The trail itself despawns as soon as it arrives.
 */
using PathologicalGames;
using UnityEngine;
using DG.Tweening;

public class ExplodePowerUp01Trail : MonoBehaviour {
    public Token TokenDestino;
    // Use this for initialization
    void Start () {
    }
    // Update is called once per frame
    void Update () {

    }
    public static void Spawn (Token Origem,Token Destino) {
        PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp1Trail", Origem.transform.position.Translate(0,20,0), Quaternion.identity).GetComponent<ExplodePowerUp01Trail>().Kill(Destino);
    }
    void Kill (Token destino) {
        TokenDestino = destino;
        TokenDestino.Blocked = true;
        // The path starts 20 above the spawn point, which is already 20 above the origin token. It
        // dips back to the spawn point and ends at the position of the target's AnexadoEm object.
        transform.DOPath(new Vector3[] { transform.position.Translate(0, 20, 0), transform.position.Translate(0, 0, 0), TokenDestino.AnexadoEm.transform.position }, 0.4f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InSine).OnComplete(KillToken);
    }
    public void KillToken () {
        PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp1", TokenDestino.transform.position, Quaternion.identity);
        // A target with no AnexadoEm is removed through Mata. A regular token scores 30 and goes
        // through KillMatch. Any other kind calls QuebraSeTiverAlgo and falls back to Mata when
        // that call returns false.
        DOVirtual.DelayedCall(0.6f, () => {
            TokenDestino.Blocked = false;
            if (TokenDestino.Info.TipoToken == TipoToken.Stone) {
                TokenDestino.Blocked = false;
            }
            if (TokenDestino == null)
                return;
            if (TokenDestino.AnexadoEm == null) {
                TokenDestino.Mata();
                return;
            }
            if (TokenDestino.Info.TipoToken == TipoToken.Token) {
                ScoreEffect.Spawn(30, TokenDestino.transform.position);
                TokenDestino.KillMatch();
            }
            else
            if (!TokenDestino.AnexadoEm.QuebraSeTiverAlgo(TokenDestino, false, false, true))
                TokenDestino.Mata();
        });
        // This runs before the delayed call fires, and that call still reads TokenDestino from
        // this component.
        PoolManager.Pools["BoardItems"].Despawn(transform);
    }
}
