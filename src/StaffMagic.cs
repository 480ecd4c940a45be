/*
 * Flies a pooled staff effect to a token over half a second. On arrival it unblocks the token,
 * awards 30 points there, runs its match kill and shrinks it away.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class StaffMagic : MonoBehaviour {
    public Token TokenToKill;

    private void Start() {
    }

    private void Update() {
    }

    public void Play(Token token) {
        TokenToKill = token;
        // The despawn is scheduled one second out, after the 0.5 s flight has finished.
        PoolManager.Pools["BoardItems"].Despawn(transform, 1);
        transform.DOMove(TokenToKill.transform.position, 0.5f).SetEase(Ease.InOutSine).OnComplete(delegate {
            TokenToKill.Blocked = false;
            ScoreEffect.Spawn(30, TokenToKill.transform.position);
            TokenToKill.KillMatch();
            TokenToKill.transform.DOScale(Vector3.zero, 1.5f);
        });
    }
}
