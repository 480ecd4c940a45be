/*
 * A single hint arrow, reachable through the static instance set in Awake. Show places it at a
 * position, rotates it toward one of four directions and bobs it 50 units back and forth. It fades
 * in during the first five seconds after Show, then fades out and deactivates itself once
 * transparent.
 */
using DG.Tweening;
using UnityEngine;

public class HintArrow : MonoBehaviour {
    public tk2dSprite Arrow;
    public HintArrowDirection Direction;
    public float TickCount;
    public static HintArrow instance;
    private void Awake() {
        instance = this;
    }

    // Update is called once per frame
    private void Update() {
        Arrow.color = TickCount < 5
            ? new Color(1, 1, 1, Mathf.Clamp(Arrow.color.a + Time.deltaTime, 0, 1))
            : new Color(1, 1, 1, Mathf.Clamp(Arrow.color.a - Time.deltaTime, 0, 1));

        // A zero alpha only counts after five seconds. Right after Show the alpha is also 0, but
        // TickCount has just been reset, so the arrow is not hidden immediately.
        if (TickCount > 5)
            if (Arrow.color.a == 0) {
                gameObject.SetActive(false);
                DOTween.Kill(transform);
            }


        TickCount += Time.deltaTime;
    }

    public void Show(HintArrowDirection _dir, Vector3 _position) {
        Direction = _dir;
        gameObject.transform.position = _position;

        gameObject.SetActive(true);
        Arrow.color = new Color(1, 1, 1, 0);
        TickCount = 0;
        // Killing the transform's tweens first stops an earlier bob from stacking onto the new
        // one.
        DOTween.Kill(transform);

        switch (_dir) {
            case HintArrowDirection.Left:
                gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);
                // SetRelative makes the 50-unit offset relative to the start point. Yoyo with ten
                // one-second loops gives five out-and-back trips over ten seconds.
                transform.DOLocalMoveX(-50, 1).SetRelative().SetLoops(10, LoopType.Yoyo)
                    .SetEase(Ease.InOutSine);


                break;
            case HintArrowDirection.Right:
                gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                transform.DOLocalMoveX(50, 1).SetRelative().SetLoops(10, LoopType.Yoyo)
                    .SetEase(Ease.InOutSine);
                break;
            case HintArrowDirection.Up:
                gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
                transform.DOLocalMoveY(50, 1).SetRelative().SetLoops(10, LoopType.Yoyo)
                    .SetEase(Ease.InOutSine);

                break;

            case HintArrowDirection.Down:
                transform.DOLocalMoveY(-50, 1).SetRelative().SetLoops(10, LoopType.Yoyo)
                    .SetEase(Ease.InOutSine);
                gameObject.transform.localEulerAngles = new Vector3(0, 0, 270);
                break;
        }
    }

    public void Hide() {
        DOTween.Kill(transform);
        gameObject.SetActive(false);
    }
}
