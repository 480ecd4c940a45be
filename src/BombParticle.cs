/*
 * Flies a particle effect onto a token and blows it up there, then returns itself to the
 * BoardItems pool once its particles have died out.
 */
using UnityEngine;
using DG.Tweening;
public class BombParticle : MonoBehaviour {
   public Token Token = null;
   public ParticleSystem ParticleSystem;
   public bool Dead = false;
   // Use this for initialization
   void Start() {
        ParticleSystem = GetComponent<ParticleSystem>();

   }

	// Update is called once per frame
	void Update()
	{
		if (Dead && ParticleSystem.particleCount <= 0)
			PathologicalGames.PoolManager.Pools["BoardItems"].Despawn(transform);
	}
   /// <summary>
   /// After the delay it moves to the token in 0.5 seconds, then explodes.
   /// </summary>
   internal void Play(Token _token, float Delay) {
	Dead=false;
	Token = _token;
	transform.DOMove(Token.transform.position, 0.5f).SetEase(Ease.InSine).SetDelay(Delay).OnComplete(
		() => {
			Explode();
		}
	);
   }
   void Explode() {
	Dead=true;
	if (Token) {
		// A plain token with an empty PresoPattern is scored and killed as a match. Anything else
		// is first offered to its cell as a power-up hit, and Mata runs only when that hit has no
		// effect.
		if (Token.Info.TipoToken == TipoToken.Token && Token.PresoPattern == string.Empty) {
			ScoreEffect.Spawn(30, Token.transform.position, 1.0f);
			Token.Blocked=false;
			Token.KillMatch();
		} else if (Token.AnexadoEm!=null && Token.AnexadoEm.QuebraSeTiverAlgo(Token, false, false, true)==false) {
			Token.Blocked=false;
			Token.Mata(1, true);
		    DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_fireburn");
		}
	}
	Token.Blocked=false;
   }
}
