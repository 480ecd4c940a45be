/*
 * Flies an icon onto a token and turns that token into a power-up. The icon grows from zero while
 * moving there in 0.5 seconds, then reconfigures the token as the given type, updates its sprite,
 * unblocks it and returns to the pool.
 */
using UnityEngine;
using DG.Tweening;

public class BonusPowerUp : MonoBehaviour {
   public Token TokenToTurn;
   public TipoToken SpawnWhat;
   // Use this for initialization
   void Start () {
   }
   
   // Update is called once per frame
   void Update () {

   }
   public void Animate(Token _token, TipoToken spawn) {
	DarkTonic.MasterAudio.MasterAudio.PlaySound("bonus_powerup");
	TokenToTurn=_token; SpawnWhat = spawn;
	// Starts 30 units to the right of its spawn point.
	transform.Translate(30, 0, 0);
	transform.localScale=new Vector3(0, 0, 1);
	transform.DOScale(Vector3.one, (0.4f)).SetEase(Ease.OutSine);
	transform.DOMove(TokenToTurn.transform.position, (0.5f)).SetEase(Ease.InOutSine).OnComplete(() => {
		TokenToTurn.Info.Configure(SpawnWhat);
		TokenToTurn.tokenSprite.SetSprite(TokenToTurn.Info.TokenSprite);
		TokenToTurn.Blocked=false;
		PathologicalGames.PoolManager.Pools["BoardItems"].Despawn(transform);
	});
   }
}
