/*
 * A beam that travels 1900 units in one direction over 3s, rotated to face that way. It breaks
 * each token its trigger collider touches and despawns itself after 5s.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class ExplodePowerUp2 : MonoBehaviour {
    public Token LastToken;
    // Use this for initialization
    void Start () {
    }
    // Update is called once per frame
    void Update () {
    }
    /// <summary>
    /// Rotation per direction: Up 270, Down 90, Left 0, Right 180 degrees about z.
    /// </summary>
    public void Play (ExplodePowerUp2Direction Direction, Ease Easing = Ease.InSine) {
        switch (Direction) {
            case ExplodePowerUp2Direction.Up:
                transform.localEulerAngles = new Vector3(0, 0, 270);
                transform.DOLocalMoveY(1900, 3).SetEase(Easing).SetRelative();
                break;
            case ExplodePowerUp2Direction.Down:
                transform.localEulerAngles = new Vector3(0, 0, 90);
                transform.DOLocalMoveY(-1900, 3).SetEase(Easing).SetRelative();
                break;
            case ExplodePowerUp2Direction.Left:
                transform.localEulerAngles = new Vector3(0, 0, 0);
                transform.DOLocalMoveX(-1900, 3).SetEase(Easing).SetRelative();
                break;
            case ExplodePowerUp2Direction.Right:
                transform.localEulerAngles = new Vector3(0, 0, 180);
                transform.DOLocalMoveX(1900, 3).SetEase(Easing).SetRelative();
                break;
        }
        PoolManager.Pools["BoardItems"].Despawn(transform, 5);
    }
    void OnTriggerEnter (Collider other) {
        Token t = other.GetComponent<Token>();
        // LastToken skips repeated triggers from the same token only when they come one after
        // another. Touching a different token in between resets it.
        if (t != null && LastToken != t) {
            LastToken = t;
            // A free regular token, one with an empty PresoPattern, scores 30 and is match-killed.
            // Any other token that has an AnexadoEm tries QuebraSeTiverAlgo and is removed with
            // Mata only if that call returns false. Other tokens without an AnexadoEm are left
            // alone.
            if (t.Info.TipoToken == TipoToken.Token && t.PresoPattern == string.Empty) {
                t.Blocked = false;
                ScoreEffect.Spawn(30, t.transform.position);
                t.KillMatch ();
            }
            else
            if (t.AnexadoEm != null && !t.AnexadoEm.QuebraSeTiverAlgo(t, false, false, true)) {
                t.Blocked = false;
                t.Mata();
            }
        }
    }
}
