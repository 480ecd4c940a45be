/*
 * Plays a one-shot bottle-opening effect each time this object is taken from the "BoardItems"
 * pool. OnSpawned resets the three sprites to their start state, then chains DOTween tweens and
 * finally returns the object to that pool.
 */
using UnityEngine;
using PathologicalGames;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class BottleOpen : MonoBehaviour {
    public SpriteRenderer Bottle;
    public SpriteRenderer Empty;
    public SpriteRenderer Tampa;

    // Use this for initialization
    void Start () {
    }
    // Update is called once per frame
    void Update () {
    }
    public void OnSpawned () {
        MasterAudio.PlaySound("sfx-openbottle");
        Bottle.color = Color.white;
        Empty.gameObject.SetActive(true);
        Empty.color = new Color(1, 1, 1, 0);
        Tampa.color = Color.white;
        Tampa.transform.localEulerAngles = Vector3.zero;
        Tampa.transform.localPosition = new Vector3(-3, 27, -2);
        // The lid first rises 40 units over 0.2s. The lid tweens below use a 0.2s delay so that
        // they start when this rise ends.
        Tampa.transform.DOLocalMoveY(40, 0.2f).SetRelative().SetEase(Ease.InSine); 
        // Half the time x is an int from -200 to -101, otherwise from 100 to 199, so the lid
        // always falls sideways. The sign of x also picks the spin direction below.
        float x= Random.Range(0, 100) < 50 ? Random.Range(-200, -100) : Random.Range(100, 200);
        Tampa.transform.DOLocalMove(new Vector3(x, -200, -2), 1).SetRelative().SetDelay(0.2f).SetEase(Ease.InSine);
        if(x<0)Tampa.transform.DOLocalRotate(new Vector3(0, 0, -180), 1, RotateMode.FastBeyond360).SetDelay(0.2f);
        else Tampa.transform.DOLocalRotate(new Vector3(0, 0, 180), 1, RotateMode.FastBeyond360).SetDelay(0.2f);
        Tampa.DOFade(0, 1).SetDelay(0.2f);

        Empty.DOFade(1, 0.5f);
        Bottle.DOFade(0, 0.5f);
        Empty.DOFade(0, 0.5f).SetDelay(0.5f);
        // This shrink starts at 0.7s, once the fades end, and lasts 0.3s. Only when it completes
        // is the object despawned.
        transform.DOScale(Vector3.zero, 0.3f).SetDelay(0.7f).SetEase(Ease.InBack).OnComplete(() => {
            PoolManager.Pools["BoardItems"].Despawn(transform);
        });
    }

}
