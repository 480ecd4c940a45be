/*
 * Controls a hero figure that fades in and out through a Spine skeleton's alpha or a
 * SpriteRenderer, whichever is assigned. Start resets the unlock counters, restores the configured
 * local position and leaves the hero fully transparent, so Show is needed to make it appear. The
 * Spawn3PowerUps coroutine runs three rounds; each pulls a pooled BonusPowerUp, looks for a usable
 * token, blocks it and animates its conversion.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class Hero : MonoBehaviour {
    [Header("Editor")] public bool Visible;
    public Vector3 OriginalPosition;

    public int MovesToFill = 30;

    public SkeletonAnimation SpineSkeleton;
    public SpriteRenderer Sprite;


    [Header("Runtime")] public int LastMoveUnlocked;

    public int LastTokensUnlocked;
    public bool Ready;

    // Use this for initialization
    private void Start() {
        LastMoveUnlocked = 0;
        LastTokensUnlocked = 0;

        gameObject.transform.localPosition = OriginalPosition;

        // Spine skeletons are scaled up 100 times here, while sprite-based heroes keep their
        // scale.
        if (SpineSkeleton != null) gameObject.transform.localScale = Vector3.one * 100;

        if (SpineSkeleton != null) SpineSkeleton.Skeleton.A = 0;
        if (Sprite) Sprite.color = new Color(1, 1, 1, 0);
    }


    // Update is called once per frame
    private void Update() {
    }

    public void Hide() {
        // The Visible flag makes Hide and Show idempotent, so repeated calls do not restart the
        // two-second fades.
        if (Visible) {
            Visible = false;
            if (SpineSkeleton != null)
                DOTween.To(() => SpineSkeleton.Skeleton.A,
                    delegate(float x) { SpineSkeleton.Skeleton.A = x; }, 0, 2);

            if (Sprite) Sprite.DOFade(0, 2);
        }
    }

    public void Desativa() {
        gameObject.SetActive(false);
    }

    public void Show() {
        if (!Visible) {
            // Activation comes before the fade so the object renders while its alpha climbs. Hide
            // never deactivates the object; Desativa does that separately.
            gameObject.SetActive(true);
            Visible = true;

            if (SpineSkeleton != null)
                DOTween.To(() => SpineSkeleton.Skeleton.A,
                    delegate(float x) { SpineSkeleton.Skeleton.A = x; }, 1, 2);

            if (Sprite) Sprite.DOFade(1, 2);
        }
    }

    public IEnumerator Spawn3PowerUps() {
        var Contador = 0;
        while (Contador < 3) {
            Contador++;
            var PowerUp = PoolManager.Pools["BoardItems"].Spawn("BonusPowerUp", transform.position, Quaternion.identity)
                .GetComponent<BonusPowerUp>();

            Token TokenToTurn = Token.RandomToken();
            var Tentativas = 0;
            // Rerolls at most ten times past null, blocked, appearing, falling or non-Token picks,
            // which bounds the search on a crowded board.
            while ((!TokenToTurn || TokenToTurn.Blocked || TokenToTurn.Aparecendo || TokenToTurn.Caindo ||
                    TokenToTurn.Info.TipoToken != TipoToken.Token) && Tentativas < 10) {
                TokenToTurn = Token.RandomToken();
                Tentativas++;
            }

            if (TokenToTurn) {
                TokenToTurn.SetBlocked("Bonus PowerUp");
                var Spawn = TipoToken.OnboardPowerUp01;
                // The first two rounds create type 01 power-ups and the third creates type 03.
                if (Contador <= 2) {
                    PowerUp.GetComponent<tk2dSprite>().SetSprite("onboard_powerup_01");
                }
                else {
                    Spawn = TipoToken.OnboardPowerUp03;
                    PowerUp.GetComponent<tk2dSprite>().SetSprite("onboard_powerup_03");
                }

                PowerUp.Animate(TokenToTurn, Spawn);
            }
            else {
                PoolManager.Pools["BoardItems"].Despawn(PowerUp.transform);
            }

            Board.board.LastMovementTickCount = 0;
            // The 0.15 s pause only follows a successful conversion. After a despawned power-up,
            // the loop moves straight on to the next round.
            if (TokenToTurn) yield return new WaitForSeconds(0.15f);
        }
    }
}
