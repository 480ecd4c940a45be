/*
 * A pooled objective icon. SetDestino sets its sprite and target objective and plays a pop, then a
 * shrink-and-spin away. Meanwhile Update fades it out over 1.25 seconds, after which it bumps the
 * objective's completed count and returns itself to the BoardItems pool.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class ObjectiveSprite : MonoBehaviour {
    public LevelObjective Destino;
    public float Lerp;
    public Vector3 OriginalPosition;
    private tk2dSprite sprite;
    
    private void Start() { }

    public void Awake() { }

    /// <summary>
    /// SetDestino must run before the first Update, because sprite is only assigned there.
    /// </summary>
    private void Update() {

        Lerp += Time.deltaTime * 0.8f;

        sprite.color = Color.Lerp(Color.white, new Color32(255,255,255,0), Lerp );

        if (Lerp >= 1) {
            Completed();
        }
    }

    public void SetDestino(LevelObjective destino, string _sprite) {

        OriginalPosition = gameObject.transform.position;
        Destino = destino;
        sprite = gameObject.GetComponent<tk2dSprite>();
        sprite.SetSprite(_sprite);

        gameObject.transform.localScale = Vector3.one;
        Lerp = 0;

        transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.4f).SetEase(Ease.OutBack);

        transform.DOScale(new Vector3(0, 0, 0), 0.3f).SetDelay(0.4f);
        transform.DOLocalRotate(new Vector3(0, 0, 720f), 0.3f).SetDelay(0.4f);

    }

    private void Completed() {
        Destino.Objective.QtdeCompleted++;
        PoolManager.Pools["BoardItems"].Despawn(transform);
    }

}
