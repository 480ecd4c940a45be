/*
 * Pooled drifting debris. On spawn it shrinks and then grows back in. After half a second it moves
 * with a random horizontal speed and an accelerating vertical speed while fading, and it returns
 * itself to the BoardItems pool once it is fully transparent.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class FallSprite : MonoBehaviour {
    public float AccelY = 1;
    public float SpeedX;
    public float SpeedY;
    public float TickTime;
    public tk2dSprite sprite;

    private void Awake() {
        sprite = gameObject.GetComponent<tk2dSprite>();
    }

    private void OnSpawned() {
        sprite.color = Color.white;
        gameObject.transform.localScale = Vector3.one;

        SpeedX = Random.Range(-150, 150);
        SpeedY = Random.Range(220f, 330f);

        transform.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 0.3f).SetEase(Ease.InSine);
        transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetEase(Ease.OutSine).SetDelay(0.3f);
        TickTime = 0;
    }

    // Update is called once per frame
    private void Update() {
        TickTime += Time.deltaTime;
        if (TickTime > 0.5f) {
            SpeedY += AccelY * Time.deltaTime;
            transform.Translate(SpeedX * Time.deltaTime, SpeedY * Time.deltaTime, 0);

            // The fade rate scales inversely with the current alpha. At alpha 1 it loses a sixth
            // per second, and at 0.5 a third per second, so the fade speeds up as the sprite
            // thins. The clamp stops alpha from ever rising.
            sprite.color = new Color(1, 1, 1,
                Mathf.Clamp(sprite.color.a - Time.deltaTime / (6 * sprite.color.a), 0, sprite.color.a));

            if (sprite.color.a <= 0) PoolManager.Pools["BoardItems"].Despawn(transform);
        }
    }
}
