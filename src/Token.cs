/*
 * Drives one pooled piece on a match-three grid. It tracks the BoardTab it sits on, slides itself
 * toward that tab every frame, fades in and out through Alpha, and turns mouse input into
 * selection, swaps or chains. A swap runs through TrocaPosicoes, which re-links both pieces and
 * tweens them. On tween completion AcabouSwap runs CheckCombinandoCom on both pieces, then swaps
 * back, detonates power-ups or reports a valid move to the board. FazCombinacao turns the
 * collected runs into kills. For large runs it fuses the pieces and stores in SpawnAoMorrer the
 * power-up that OnDespawned later spawns on the emptied tab. Most shared state lives on
 * Board.board (TokenList, ChainList, TokenSelecionado, objectives, statistics); OnSpawned
 * registers the piece there and OnDespawned removes it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;
using PathologicalGames;
using Thinksquirrel.CShake;

using DarkTonic.MasterAudio;

/// <summary>
/// MonoBehaviour on each board piece; the Editor fields are wired visuals and the Runtime fields
/// are per-life state that OnSpawned resets because pooled instances are reused.
/// </summary>
public class Token : MonoBehaviour {
	[Header("Editor")]
	public tk2dSprite PresoSprite;
	/// <summary>
	/// Overwritten in Awake with the component on this object; KillMatch switches it off.
	/// </summary>
	public ScaleUpDown ScaleUpDown;
	public tk2dClippedSprite Shine;
	public tk2dSprite arrowSprite;
	public tk2dSprite arrowSpriteAnim;
	/// <summary>
	/// Replaced in Awake by this object's own tk2dSprite; Update writes its alpha from the tab's
	/// alpha times Alpha.
	/// </summary>
	public tk2dSprite tokenSprite;	
	/// <summary>
	/// Last sprite name picked by TrocaTipo.
	/// </summary>
	public string tokenname;
	/// <summary>
	/// FocoChain, FocoPoder, FocoPoderTop and NotValid are highlight overlays recomputed every
	/// FixedUpdate from the power-up bar and chain state.
	/// </summary>
	public GameObject FocoChain;
	public GameObject FocoPoder;	
	public GameObject FocoPoderTop;
	public GameObject NotValid;
	/// <summary>
	/// Object that flies onto this piece and plays its animation in KillWithBlackThing.
	/// </summary>
	public GameObject ThingEat;
	public tk2dSprite FakeToken;
	/// <summary>
	/// Shown instead of the mesh when the piece is a Chest; Init starts looping tweens on it and
	/// OnDespawned kills them.
	/// </summary>
	public tk2dSprite ChestSprite;
	/// <summary>
	/// Shown in Update on chain members other than the last one.
	/// </summary>
	public tk2dSprite TokenArrow;
	[Header("Runtime")]
	public float Alpha = 1;
	/// <summary>
	/// True while a power-up's spawn scale tween runs; it keeps PodeFocar false and freezes the
	/// hover scaling in Update.
	/// </summary>
	public bool AnimandoTween;
	/// <summary>
	/// Fading in; Update clears it once Alpha passes 1, and CheckCombinandoCom clears it on any
	/// neighbour it counts.
	/// </summary>
	public bool Aparecendo = true;
	/// <summary>
	/// Excludes the piece from focus, combining, falling and sliding; FixedUpdate clears it after
	/// more than 2 seconds.
	/// </summary>
	public bool Blocked;
	/// <summary>
	/// Cooldown counted down in FixedUpdate; while positive the piece can neither combine nor fall.
	/// </summary>
	float BlockedMatchTickCount;
	/// <summary>
	/// Set by Derruba; when the falling piece lands, Update schedules a bounce.
	/// </summary>
	public bool Caindo;
	[SerializeField]
	List<Token> CombinandoCom;
	/// <summary>
	/// Pieces on the same row (varying Coluna) that match this one; kept only when there are at
	/// least two.
	/// </summary>
	List<Token> CombinandoComColuna;
	/// <summary>
	/// Pieces in the same column (varying Linha) that match this one; kept only when there are at
	/// least two.
	/// </summary>
	List<Token> CombinandoComLinha;
	/// <summary>
	/// Frame counter: AnexadoEm sets it to 5, OnSpawned to 2 and sliding to 1, and Update subtracts
	/// one per frame; PodeFocar requires 0.
	/// </summary>
	public int EmMovimento;
	/// <summary>
	/// Partner while a shuffle tween runs; while set, Update does not slide the piece.
	/// </summary>
	Token FazendoShuffleCom;
	/// <summary>
	/// Partner during a player swap; AcabouSwap clears it on both sides.
	/// </summary>
	Token FazendoSwapCom;
	/// <summary>
	/// Scales the fade-out speed used in Update; Mata sets it.
	/// </summary>
	public float FadeOutMultiplier = 1;
	public TokenInfo Info;
	bool JaQuebrouCoisasEmbaixo;
	public bool Morrendo;
	/// <summary>
	/// Seconds spent moving, capped at 0.5 and decaying while still; it sets the landing bounce
	/// height.
	/// </summary>
	float MovimentoTime;
	/// <summary>
	/// Frames left before the landing bounce check; Update sets it to 4 when a falling piece
	/// arrives.
	/// </summary>
	int NeedCheckPrecisaQuicar;
	/// <summary>
	/// Extra z angle folded into the counter-rotation in FixedUpdate; set through TweenRotation.
	/// </summary>
	float Rotation;
	/// <summary>
	/// Name read by OnDespawned to spawn a replacement on the tab this piece left; empty means
	/// nothing is spawned.
	/// </summary>
	public string SpawnAoMorrer;
	public float ShinePos = -1;
	/// <summary>
	/// Seconds since the piece last moved; Update grows it, sliding resets it to 0 and a swap sets
	/// it to -1. The lowest value picks the origin of a match.
	/// </summary>
	public float TempoParado;
	/// <summary>
	/// Numeric part of the sprite name for normal pieces and -1 for every other type; equal values
	/// are what make pieces match.
	/// </summary>
	public int TokenID;
	private string _presoPattern = string.Empty;
	/// <summary>
	/// Empty string means the piece is free; any other value is a lock sprite name and also blocks
	/// focus and falling.
	/// </summary>
	public string PresoPattern {
		get {return _presoPattern;}
		set {
			_presoPattern = value;
			PresoSprite.gameObject.SetActive(_presoPattern!=string.Empty);
			if(_presoPattern!=string.Empty){
				this.PresoSprite.SetSprite(_presoPattern);
			}
		}
	}
	/// <summary>
	/// Selection effect component, enabled by FixedUpdate while this piece is selected.
	/// </summary>
	private TokenSelecionadoEffect _TokenSelecionadoEffect;
	[SerializeField]
	private BoardTab _anexadoEm;
	[SerializeField]
	private BoardTab _lastAnexadoEm;
	/// <summary>
	/// Keeps the link between piece and tab in both directions: it unlinks the old tab, links the
	/// new one and marks the piece as moving.
	/// </summary>
	public BoardTab AnexadoEm {
		get{
			return this._anexadoEm;
		}
		set{
			_lastAnexadoEm = _anexadoEm;
			// The old tab's Token is cleared only when the tab really changes, so assigning the
			// same tab again keeps the link.
			if(_anexadoEm!=null && _anexadoEm!=value){
				_anexadoEm.Token = null;
			}
			this._anexadoEm = value;
			if(_anexadoEm!=null){				
				_anexadoEm.Token = this;
				// Five frames of EmMovimento keep the piece unselectable right after it is
				// re-attached, and resetting LastMovementTickCount tells the board something
				// moved.
				this.EmMovimento = 5;
				Board.board.LastMovementTickCount = 0;
			}
		}
	}
	public int CombinandoComTotal { get{return CombinandoCom.Count;}}
	Transform _transform;
	/// <summary>
	/// Set by QuebraAnexadoLaterais so BeforeDespawn does not break the neighbours a second time.
	/// </summary>
	bool JaChecouLaterais;
	public float BlockedTickCount;
	/// <summary>
	/// Reset on spawn; while the board shows the loading hint, CombinaCom accepts only pieces whose
	/// flag is set.
	/// </summary>
	public bool NasceuViaLoading;
	public GameObject DoubleToken;
	/// <summary>
	/// Components and lists are created once here; pooled reuse only clears the lists later.
	/// </summary>
	void Awake () {
		ScaleUpDown = this.gameObject.GetComponent<ScaleUpDown>();
		_TokenSelecionadoEffect = this.gameObject.GetComponent<TokenSelecionadoEffect>();
		tokenSprite = this.gameObject.GetComponent<tk2dSprite>();
		CombinandoCom = new List<Token>();
		CombinandoComLinha = new List<Token>();
		CombinandoComColuna = new List<Token>();
		_transform = transform;		
	}
	void Start () {
		Shine.gameObject.SetActive(false);
	}
	/// <summary>
	/// Detonates a power-up piece. Each type gathers its own pattern of target tabs, blocks them
	/// and animates them away, while the two 02 variants only launch projectiles. Returns at once
	/// if the piece is already dying or blocked, which stops a second detonation.
	/// </summary>
	void ExplodePowerUp(){
		if(Morrendo)
			return;
		if(Blocked)
			return;
		// Entries may point off the board; the loop below checks each entry before using it.
		List<BoardTab> tabs = new List<BoardTab>();
		switch(Info.TipoToken){
		// X pattern of eight cells: the diagonals at distance 1 and at distance 2. From (4,4) it
		// targets (2,2), (6,2), (3,3), (5,3), (3,5), (5,5), (2,6) and (6,6).
		case TipoToken.OnboardPowerUp01:
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna-2,AnexadoEm.Linha-2));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna+2,AnexadoEm.Linha-2));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna-1,AnexadoEm.Linha-1));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna+1,AnexadoEm.Linha-1));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna-1,AnexadoEm.Linha+1));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna+1,AnexadoEm.Linha+1));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna-2,AnexadoEm.Linha+2));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna+2,AnexadoEm.Linha+2));
		break;
		// Plus pattern reaching three cells left, right, up and down: twelve targets.
		case TipoToken.OnboardPowerUp03:
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna-1,AnexadoEm.Linha));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna-2,AnexadoEm.Linha));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna-3,AnexadoEm.Linha));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna+1,AnexadoEm.Linha));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna+2,AnexadoEm.Linha));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna+3,AnexadoEm.Linha));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna,AnexadoEm.Linha-1));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna,AnexadoEm.Linha-2));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna,AnexadoEm.Linha-3));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna,AnexadoEm.Linha+1));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna,AnexadoEm.Linha+2));
			tabs.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna,AnexadoEm.Linha+3));
		break;
		// Two projectiles fly left and right; the piece just marks itself dying and returns, so
		// Update's fade-out removes it.
		case TipoToken.OnboardPowerUp02a:
			PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp2",this.transform.position,Quaternion.identity).GetComponent<ExplodePowerUp2>().Play(ExplodePowerUp2Direction.Left,Ease.InSine);
			PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp2",this.transform.position,Quaternion.identity).GetComponent<ExplodePowerUp2>().Play(ExplodePowerUp2Direction.Right,Ease.InSine);
			MasterAudio.PlaySound("sfx_firework");
			Morrendo = true;
			return;
		case TipoToken.OnboardPowerUp02b:
			MasterAudio.PlaySound("sfx_firework");
			PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp2",this.transform.position,Quaternion.identity).GetComponent<ExplodePowerUp2>().Play(ExplodePowerUp2Direction.Up,Ease.InSine);
			PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp2",this.transform.position,Quaternion.identity).GetComponent<ExplodePowerUp2>().Play(ExplodePowerUp2Direction.Down,Ease.InSine);
			Morrendo = true;
			return;
    	
		}
		// Delay counters, one per direction, so bomb particles ripple outward. Each target takes
		// the counter's value before it is increased, so the first cell in each direction starts
		// at 0. Right-hand cells grow by 0.02 (0, 0.02, 0.04) and the other directions by 0.01.
		float TimeToGo = 0;
		float TimeToGoX = 0;
		float TimeToGoXNeg = 0;
		float TimeToGoY = 0;
		float TimeToXY = 0;
    	int rand = UnityEngine.Random.Range(1,2000);
		for(int i=0;i<tabs.Count;i++){
			BoardTab tab = tabs[i];
			// Only visible tabs holding a piece that is not blocked and is not a Chest are hit.
			if(tab && tab.Visible && tab.Token!=null && !tab.Token.Blocked && tab.Token.PodeSerMorto()){
				// Locked pieces are not blocked by the X pattern here; the plus pattern blocks
				// every target further down.
				if(tab.Token.PresoPattern == string.Empty ){
					tab.Token.SetBlocked("ExploderPowerUp");
				}
				if(Info.TipoToken == TipoToken.OnboardPowerUp01){
					ExplodePowerUp01Trail.Spawn(this,tab.Token);
					
					if(tab.Token.Info.TipoToken == TipoToken.Token && tab.Token.PresoPattern == string.Empty)
						tab.Token.Treme(5F);
				}
				if(Info.TipoToken == TipoToken.OnboardPowerUp03){
					
					if(AnexadoEm.Coluna < tab.Coluna){
    					TimeToXY = TimeToGo;
						TimeToGo += 0.02F;
					}else if(AnexadoEm.Coluna > tab.Coluna){
    					TimeToXY = TimeToGoXNeg;
						TimeToGoXNeg += 0.01F;
					}else if(AnexadoEm.Linha > tab.Linha){
    					TimeToXY = TimeToGoY;
						TimeToGoY += 0.01F;
					}else if(AnexadoEm.Linha < tab.Linha){
    					TimeToXY = TimeToGoX;
						TimeToGoX += 0.01F;
					}
					BombParticle particle = PoolManager.Pools["BoardItems"].Spawn("BombParticle",this.transform.position,Quaternion.identity).GetComponent<BombParticle>();
					particle.Play(tab.Token,TimeToXY);
					tab.Token.SetBlocked("ExplodePowerUp - PowerUp");
					TimeToXY+=0.01F;
				}
			}
		}
		// The X power-up hides its sprite and stays non-dying until its 1-second shrink ends. The
		// callback then sets Morrendo and calls Mata; because Morrendo is already true, Mata's
		// call back into ExplodePowerUp returns at once. Blocked stops re-detonation in the
		// meantime.
		if(Info.TipoToken == TipoToken.OnboardPowerUp01){
			MasterAudio.PlaySound("sfx_powerup1",1,null,0.2F);
			this.tokenSprite.transform.localScale = Vector3.zero;
			PoolManager.Pools["BoardItems"].Spawn("BottleOpen",this.transform.position,Quaternion.identity);
			DOTween.To(()=> Alpha, x=> Alpha = x, 0,0.5F).SetDelay(0.5F);				
			Blocked = true;
			transform.DOScale(new Vector3(0,0,1),1F).OnComplete(()=>{
				if(!Morrendo){
					Morrendo = true;
					Mata(1,true);
				}
				 
			}).SetEase(Ease.InBounce);
			return;
		}else if(Info.TipoToken == TipoToken.OnboardPowerUp03){
			Morrendo = true;
			PoolManager.Pools["BoardItems"].Spawn("ExplodeBomb",this.transform.position,Quaternion.identity);
			transform.DOScale(new Vector3(0,0,1),1.4F).OnComplete(()=>{
				Mata(1,true);
				 
			});
			MasterAudio.PlaySound("sfx_bomb_emplode");
			CameraShake.ShakeAll();
		}
				// Any piece that gets here without an earlier return is also marked dying.
				Morrendo = true;
	}
	/// <summary>
	/// Blocks the piece and records why; FixedUpdate clears both after 2 seconds.
	/// </summary>
	public void SetBlocked(string Reason){
		this.Blocked = true;
		this.BlockedReason = Reason;
	}
	string BlockedReason = string.Empty;
	/// <summary>
	/// Called by the pool on every reuse: resets all per-life flags and visuals to a fresh state,
	/// then registers the piece in Board.board.TokenList.
	/// </summary>
	public void OnSpawned(){
		this.tokenSprite.transform.localScale = Vector3.one;
		FakeToken.gameObject.SetActive(false);
		TokenArrow.gameObject.SetActive(false);
		this.BlockedReason = string.Empty;
		NasceuViaLoading = false;
		BlockedTickCount = 0;
		ChestSprite.gameObject.SetActive(false);
		this.GetComponent<MeshRenderer>().enabled = true;
		this.GetComponent<tk2dSpriteAnimator>().enabled = false;
		this.AnimandoTween = false;
		this.ThingEat.gameObject.SetActive(false);
		this.tokenSprite.gameObject.SetActive(true);
		this.tokenSprite.scale = Vector3.one;
		this.JaChecouLaterais = false;
		this.transform.eulerAngles = Vector3.zero;
		this.FadeOutMultiplier = 1;
		this.transform.localScale = Vector3.one;
		tokenSprite.transform.localScale = Vector3.one;
		this.arrowSpriteAnim.gameObject.SetActive(false);
		// Two frames of EmMovimento keep a just-spawned piece unselectable.
		this.EmMovimento = 2;
		this.TempoParado = 0.0F;
		this.tokenSprite.SortingOrder = 5;
		this.Aparecendo = true;
		this.Morrendo = false;
		this.Blocked = false;
		this.Info.PodeCair = true;
		tokenSprite.transform.localScale = Vector3.one;
		this.JaQuebrouCoisasEmbaixo = false;
		this.SpawnAoMorrer = string.Empty;
		this.Rotation = 0;
		// Assigning through the setter also hides the lock overlay.
		this.PresoPattern = string.Empty;
		this.GetComponent<Renderer>().enabled = true;

		Board.board.TokenList.Add(this);
	}
	/// <summary>
	/// Called by the pool on despawn: spawns any replacement named in SpawnAoMorrer, unlinks the
	/// tab, updates statistics and objectives, and removes the piece from the board's lists.
	/// </summary>
	public void OnDespawned(){
		ChestSprite.transform.DOKill();
		if(HintArrow.instance != null){
			HintArrow.instance.Hide();
		}
		// Despawn has already set AnexadoEm to null, so the vacated tab is the recorded previous
		// one; AnexadoEm is the fallback when none was recorded.
		BoardTab tabDest = _lastAnexadoEm;
		if(!tabDest)
			tabDest = this.AnexadoEm;
		// The listed names map to power-up and Thing types; any other non-empty name is used as
		// the sprite of a plain piece, which pops from scale 0 to 1 over 0.5 seconds.
		if(SpawnAoMorrer == "OnboardPowerUp01"){
			Board.board.Tabs[tabDest.Coluna,tabDest.Linha].SpawnToken(true,TipoToken.OnboardPowerUp01);
		}else if(SpawnAoMorrer == "OnboardPowerUp02a"){
			Board.board.Tabs[tabDest.Coluna,tabDest.Linha].SpawnToken(true,TipoToken.OnboardPowerUp02a);
		}else if(SpawnAoMorrer == "OnboardPowerUp02b"){
			Board.board.Tabs[tabDest.Coluna,tabDest.Linha].SpawnToken(true,TipoToken.OnboardPowerUp02b);
		}else if(SpawnAoMorrer == "OnboardPowerUp03"){
			Board.board.Tabs[tabDest.Coluna,tabDest.Linha].SpawnToken(true,TipoToken.OnboardPowerUp03);
		}else if(SpawnAoMorrer == "Thing"){
			Board.board.Tabs[tabDest.Coluna,tabDest.Linha].SpawnToken(true,TipoToken.Thing);
		}else if(SpawnAoMorrer != string.Empty){
			Token token = Board.board.Tabs[tabDest.Coluna,tabDest.Linha].SpawnToken(true,TipoToken.Token);
			token.TrocaTipo(SpawnAoMorrer);
			token.transform.localScale = Vector3.zero;
			
		            token.transform.DOScale(Vector3.one,0.5F).SetEase(Ease.OutBounce);
		}

		// If another piece already occupies the tab, only the private field is cleared, so the
		// setter cannot unlink that other piece.
		if(this.AnexadoEm){
			if(this.AnexadoEm.Token == this){
				this.AnexadoEm = null;
			}else{
				this._anexadoEm = null;
			}
		}
		this.CombinandoCom.Clear();
		this.CombinandoComColuna.Clear();
		this.CombinandoComLinha.Clear();
		// Each normal piece removed adds 1, or 2 with ExtraTokenReward, to every unlocked
		// power-up's Tokens counter.
		if(Info.TipoToken == TipoToken.Token){
			Board.board.Statistics.Tokens++;
			foreach(PowerUpSave powerup in Main.main.player.SaveData.PowerUp){
				if(powerup.Unlocked)
					powerup.Tokens+= Board.board.ExtraTokenReward?2:1;
			}
		}
		if(Info.TipoToken == TipoToken.Stone){
			Board.board.Objectives.Stone.QtdeCompleted++;
		}
		if(Info.TipoToken == TipoToken.Box){
			Board.board.Objectives.Crystal.QtdeCompleted++;
		}
		if(Info.TipoToken == TipoToken.Thing){
			Board.board.Objectives.Thing.QtdeCompleted++;
		}
		Board.board.TokenList.Remove(this);
		Board.board.GrowThingsList.Remove(this);
		if(Info.TipoToken == TipoToken.Chest){
			Board.board.ChestList.Remove(this);
		}
	}
	/// <summary>
	/// Picks a random normal piece that can fall, or null. The loop runs backward because PodeCair
	/// removes inactive pieces from TokenList while it runs.
	/// </summary>
	public static Token RandomToken(){
		List<Token> tokens = new List<Token>();
		for(int i=Board.board.TokenList.Count-1;i>=0;i--){
			Token token = Board.board.TokenList[i];
			if(token && token.PodeCair() && token.Info.TipoToken == TipoToken.Token){
				tokens.Add(token);
			}
		}
		if(tokens.Count>0){			
			return tokens[UnityEngine.Random.Range(0,tokens.Count)];
		}
		return null;
	}
	/// <summary>
	/// Prefers idle pieces of any non-normal type; when there are none, picks a normal piece that
	/// is locked or sits on a tab with TokenSpecial above 0. Returns null if both groups are empty.
	/// </summary>
	public static Token RandomTokenPreso(){
		List<Token> tokens = new List<Token>();
		List<Token> normal = new List<Token>();
		foreach(Token token in Board.board.TokenList){
			if(token && token.Info.TipoToken != TipoToken.Token){
				if(!token.Aparecendo && !token.Morrendo && !token.Blocked && token.BlockedMatchTickCount <= 0 && !DOTween.IsTweening(token.transform)){
					tokens.Add(token);
				}
			}else if(token && token.Info.TipoToken == TipoToken.Token){
				if(token.PresoPattern != string.Empty || token.AnexadoEm.TokenSpecial > 0){
					normal.Add(token);
				}
			}
		}
		if(tokens.Count>0){			
			return tokens[UnityEngine.Random.Range(0,tokens.Count)];
		}else if(normal.Count>0){			
			return normal[UnityEngine.Random.Range(0,normal.Count)];
		}

		return null;
	}
	/// <summary>
	/// Crossbow coroutine. It locks the UI for 2 seconds and targets the row of the power-up bar's
	/// focused piece and the row above it, both read at column 0. It slides both board arrows 80
	/// units left, then 40 more before hiding them. After 1.5 seconds it fires two arrows from 40
	/// units left of column 0 toward the right.
	/// </summary>
	IEnumerator UseCrossBow(){
		Main.main.SetBlockedUITickCount(2F);
		HeroBar.instance.UseArrow();
		Board.board.UsingArrow = false;	
		HeroBar.instance.UseCompleted();
		BoardTab TabEmFoco = Board.board.Tabs[0,LevelPowerUpBar.instance.TokenEmFoco.AnexadoEm.Linha];
		BoardTab TabEmFocoCima = Board.board.Tabs[0,LevelPowerUpBar.instance.TokenEmFoco.AnexadoEm.Linha-1];
		Board.board.TokenEmFoco = null;

		Board.board.TokenMouseOver = null;
		Board.board.Arrow1.transform.DOLocalMoveX(-80,0.5F).SetRelative().SetDelay(0.5F);
		Board.board.Arrow2.transform.DOLocalMoveX(-80,0.5F).SetRelative().SetDelay(0.5F);
		Board.board.Arrow1.transform.DOLocalMoveX(-40,0.5F).SetRelative().SetDelay(1F).OnComplete(()=>{
			Board.board.Arrow1.gameObject.SetActive(false);
		});
		Board.board.Arrow2.transform.DOLocalMoveX(-40,0.5F).SetRelative().SetDelay(1F).OnComplete(()=>{
			Board.board.Arrow2.gameObject.SetActive(false);
		});
		yield return new WaitForSeconds(1.5F);
		PoolManager.Pools["BoardItems"].Spawn("Arrow",Utils.Translate(TabEmFoco.transform.position,-40,0,0),Quaternion.identity).GetComponent<ExplodePowerUp2>().Play(ExplodePowerUp2Direction.Right,Ease.Linear);
		MasterAudio.PlaySound("sfx_arrow");
		PoolManager.Pools["BoardItems"].Spawn("Arrow",Utils.Translate(TabEmFocoCima.transform.position,-40,0,0),Quaternion.identity).GetComponent<ExplodePowerUp2>().Play(ExplodePowerUp2Direction.Right,Ease.Linear);
		MasterAudio.PlaySound("sfx_arrow");
		yield return null;
	}
	/// <summary>
	/// Unity click handler. It ignores clicks over UI, outside play, while the UI is locked, with
	/// no moves left or with multi-touch. A click then either fires the crossbow, detonates an
	/// already selected power-up, runs chain logic or does select-and-swap.
	/// </summary>
	void OnMouseDown(){
		if(EventSystem.current.IsPointerOverGameObject())
			return;
		if(Board.board.Status != BoardStatus.bsPlaying || Main.main.BlockedUITickCount > 0)
			return;
		if(!Board.board.HaveMovementsAvailable()){
			return;
		}
		if(Input.touchCount>1)
			return;
		if(Board.board.UsingArrow && Board.board.TokenMouseOver){
			StartCoroutine(UseCrossBow());
			return;
		}
		// A second click on a power-up that is already selected detonates it.
		if(Board.board.TokenSelecionado == this && Info.TipoToken >= TipoToken.OnboardPowerUp01){
			ExplodePowerUp();
		}
		if(PodeFocar()){			
			if(Board.board.ChainMode){
				// In chain mode, clicking a power-up selects it and drops the chain. Clicking a
				// normal piece either finishes the chain (CheckChainModeCombo) or starts a new
				// chain holding only this piece.
				if(Board.board.TokenSelecionado == null || Board.board.TokenSelecionado.Info.TipoToken < TipoToken.OnboardPowerUp01){
				if(Info.TipoToken >= TipoToken.OnboardPowerUp01){
					Board.board.ChainList.Clear();
					Board.board.TokenSelecionado = this;
					return;
				}else{
					Board.board.TokenSelecionado = null;
					Board.board.TokenEmFoco = null;

					if(CheckChainModeCombo()){
						return;
					}
					Board.board.ChainList.Clear();
					Board.board.ChainList.Add(this);				
					return;
				}
				}
			}
			// Swap mode: the first click selects; a click on an adjacent piece swaps and clears
			// the selection, and a click elsewhere moves the selection here.
			if(Board.board.TokenSelecionado == null){
				Board.board.TokenSelecionado = this;				
			}else{
				if(EstaDoLadinho(Board.board.TokenSelecionado)){
					TrocaPosicoes(Board.board.TokenSelecionado);				
					Board.board.TokenSelecionado = null;					
				}else{
					Board.board.TokenSelecionado = this;
				}
			}
		}
	}
	/// <summary>
	/// Resolves the chain when this piece is its first or last entry and the chain has more than
	/// two entries. UltimoTokenChain must be stored before ClearFocusedChainTokens empties
	/// ChainList, because FazCombinacao uses it as the origin. Afterwards the board's idle and
	/// move-check counters are reset.
	/// </summary>
	bool CheckChainModeCombo(){
		if(Board.board.ChainMode && Board.board.ChainList.Count >= 1 && 
		 (this == Board.board.ChainList.Last() || this == Board.board.ChainList.First()) && Board.board.ChainList.Count > 2){
            Board.board.UltimoTokenChain = Board.board.ChainList.Last();
				CombinandoCom.Clear();
				CombinandoCom.AddRange(Board.board.ChainList);
				ClearFocusedChainTokens();
                Board.board.FezMovimentoValido();
				FazCombinacao();
				CombinandoCom.Clear();
                Board.board.UltimoTokenChain = null;
                Board.board.LastMovementTickCount = 0;
                Board.board.ParadoTickCount = 0;
                Board.board.CheckNoMoreMoves = 0;
				return true;
			}
			return false;
	}
	/// <summary>
	/// Hover handler. It records the hovered piece. In chain mode it trims or extends the chain; in
	/// swap mode, dragging with the button held swaps with the selected piece.
	/// </summary>
	void OnMouseEnter(){
		if(!Board.board.EditorMode && Board.board.Status != BoardStatus.bsPlaying){
			return;
		}
		Board.board.TokenMouseOver = this;
		if(PodeFocar(false) && Board.board.ChainMode){
				//Caso esteja passando o mouse em um item já selecionado, cancela o restante da cadeia
				for(int i=Board.board.ChainList.Count-2;i>=0;i--){
					Token tokenTest = Board.board.ChainList[i];
					if(tokenTest == this){
						Board.board.ChainList.RemoveRange(i+1,Board.board.ChainList.Count-i-1);
						return;
					}					
				}
				// New entries must match the first entry's TokenID; CombinaCom also rejects any
				// piece that is not a normal piece.
				if(Board.board.ChainList.Count >= 1 && CombinaCom(new Token[]{Board.board.ChainList[0]})){
					Token LastCoin = Board.board.ChainList.Last();
					// Accepts any of the eight neighbours of the last entry. Together with the
					// trimming loop, this keeps duplicates out of ChainList.
					if(LastCoin != this && (
						(LastCoin.AnexadoEm.Coluna == AnexadoEm.Coluna && LastCoin.AnexadoEm.Linha == AnexadoEm.Linha+1) ||
						(LastCoin.AnexadoEm.Coluna == AnexadoEm.Coluna && LastCoin.AnexadoEm.Linha == AnexadoEm.Linha-1) ||
						(LastCoin.AnexadoEm.Coluna-1 == AnexadoEm.Coluna && LastCoin.AnexadoEm.Linha == AnexadoEm.Linha+1) ||
						(LastCoin.AnexadoEm.Coluna-1 == AnexadoEm.Coluna && LastCoin.AnexadoEm.Linha == AnexadoEm.Linha) ||
						(LastCoin.AnexadoEm.Coluna-1 == AnexadoEm.Coluna && LastCoin.AnexadoEm.Linha == AnexadoEm.Linha-1) ||
						(LastCoin.AnexadoEm.Coluna+1 == AnexadoEm.Coluna && LastCoin.AnexadoEm.Linha == AnexadoEm.Linha+1) ||
						(LastCoin.AnexadoEm.Coluna+1 == AnexadoEm.Coluna && LastCoin.AnexadoEm.Linha == AnexadoEm.Linha) ||
						(LastCoin.AnexadoEm.Coluna+1 == AnexadoEm.Coluna && LastCoin.AnexadoEm.Linha == AnexadoEm.Linha-1))
					){
						Board.board.ChainList.Add(this);
					}
				}
				return;
		}
		if(PodeFocar()){
			ShinePos = 0;
			
			// Dragging onto an adjacent piece swaps at once; dragging onto a non-adjacent one
			// returns before the focus marker moves.
			if(Input.GetMouseButton(0) && Board.board.TokenSelecionado != null && Board.board.TokenSelecionado != this){
				if(EstaDoLadinho(Board.board.TokenSelecionado)){
					TrocaPosicoes(Board.board.TokenSelecionado);				
					Board.board.TokenSelecionado = null;					
				}else{
					return;
				}
			}			
			Board.board.TokenEmFoco = this;
			Board.board.Foco.transform.position = this.transform.position;
			Board.board.Foco.GetComponent<Renderer>().enabled = true;
		}
	}
	/// <summary>
	/// Releasing the button finishes a pending chain; outside chain mode CheckChainModeCombo does
	/// nothing.
	/// </summary>
	void OnMouseUp(){
		if(Board.board.Status != BoardStatus.bsPlaying)
			return;
		CheckChainModeCombo();
	}
	void OnMouseExit(){
		Board.board.TokenMouseOver = null;
		Board.board.TokenEmFoco = null;
		Board.board.Foco.GetComponent<Renderer>().enabled = false;
	}
	/// <summary>
	/// Flood fill: adds this piece and, recursively, every four-way neighbour with the same TokenID
	/// to TokensSelecionados. The Contains check first stops the recursion from revisiting pieces.
	/// </summary>
	public void SelecionaVizinhos(){
		if(!Board.board.TokensSelecionados.Contains(this)){
			Board.board.TokensSelecionados.Add(this);			
			Token newToken = Board.board.BoardTokenInColunaLinha(AnexadoEm.Coluna-1,AnexadoEm.Linha,false);
			if(newToken && newToken.TokenID == TokenID){
				newToken.SelecionaVizinhos();
			}
			
			newToken = Board.board.BoardTokenInColunaLinha(AnexadoEm.Coluna+1,AnexadoEm.Linha,false);
			if(newToken && newToken.TokenID == TokenID){
				newToken.SelecionaVizinhos();
			}
			
			newToken = Board.board.BoardTokenInColunaLinha(AnexadoEm.Coluna,AnexadoEm.Linha-1,false);
			if(newToken && newToken.TokenID == TokenID){
				newToken.SelecionaVizinhos();
			}

			newToken = Board.board.BoardTokenInColunaLinha(AnexadoEm.Coluna,AnexadoEm.Linha+1,false);
			if(newToken && newToken.TokenID == TokenID){
				newToken.SelecionaVizinhos();
			}
		}		
	}	
	/// <summary>
	/// Swaps two pieces on the board, then tweens them. Both links are cleared before reassignment.
	/// Assigning directly would make the second setter call clear the tab the first call had just
	/// linked: this.AnexadoEm = tabSwap, then trocaCom.AnexadoEm = tabThis would null
	/// tabSwap.Token.
	/// </summary>
	void TrocaPosicoes(Token trocaCom, bool Voltando=false){
		if(!Board.board.HaveMovementsAvailable()){
			return;
		}
		// Both pieces hold -1 while the tween runs; AcabouSwap sets them back to 0.
		trocaCom.TempoParado = -1;
		this.TempoParado = -1;
		
		FazendoSwapCom = trocaCom;
		trocaCom.FazendoSwapCom = this;
		BoardTab tabSwap = trocaCom.AnexadoEm;
		BoardTab tabThis = this.AnexadoEm;
		trocaCom.AnexadoEm = null;
		AnexadoEm = null;
		
		AnexadoEm = tabSwap;
		trocaCom.AnexadoEm = tabThis;
		// Only the forward swap calls AcabouSwap when done; the swap back does not, so a rejected
		// move does not loop.
		if(!Voltando){
			this.transform.DOMove(trocaCom.transform.position,0.2F).SetEase(Ease.OutSine).OnComplete(AcabouSwap);
		}else{
			this.transform.DOMove(trocaCom.transform.position,0.2F).SetEase(Ease.OutSine);
		}
		trocaCom.transform.DOMove(this.transform.position,0.2F).SetEase(Ease.OutSine);
		
		MasterAudio.PlaySound("sfx-token-swap");
		MasterAudio.PlaySound("sfx-token-move");
	}
	/// <summary>
	/// Runs when a forward swap tween ends. Recomputes the runs of both pieces. With no run and no
	/// free moves allowed, involved power-ups detonate and otherwise the pieces swap back. In every
	/// other case, power-ups detonate, the runs are cleared and the move is reported as valid.
	/// </summary>
	void AcabouSwap(){
		Board.board.ParadoTickCount = 0;
		Board.board.CheckNoMoreMoves = 0;
		this.TempoParado = 0;
		FazendoSwapCom.TempoParado = 0;
		CheckCombinandoCom();
		FazendoSwapCom.CheckCombinandoCom();
		if(Board.board.CanMoveWithoutMatch){
			// A run of three, meaning a piece plus two others (CombinandoComTotal >= 2), or any
			// power-up involved, counts one more move for the active hero.
			if(CombinandoComTotal >= 2 || this.Info.TipoToken >= TipoToken.OnboardPowerUp01 || FazendoSwapCom.Info.TipoToken >= TipoToken.OnboardPowerUp01 || FazendoSwapCom.CombinandoComTotal >= 2){
				HeroBar.instance.ActiveHero.LastMoveUnlocked+=1;
			}
		}

		// A power-up detonated in this branch is not reported through FezMovimentoValido.
		if(!Board.board.CanMoveWithoutMatch && CombinandoComTotal==0 && FazendoSwapCom.CombinandoComTotal == 0){
			if(Info.TipoToken >= TipoToken.OnboardPowerUp01){
				ExplodePowerUp();
				if(FazendoSwapCom.Info.TipoToken >= TipoToken.OnboardPowerUp01){
					FazendoSwapCom.ExplodePowerUp();
				}
			}else if(FazendoSwapCom.Info.TipoToken >= TipoToken.OnboardPowerUp01){
				FazendoSwapCom.ExplodePowerUp();
			}else{
				TrocaPosicoes(FazendoSwapCom,true);
				MasterAudio.PlaySound("sfx-wrong-move");
			}
			FazendoSwapCom.FazendoSwapCom = null;
			FazendoSwapCom = null;
		}else{
			if(Info.TipoToken >= TipoToken.OnboardPowerUp01){
				ExplodePowerUp();
			}
			if(FazendoSwapCom.Info.TipoToken >= TipoToken.OnboardPowerUp01){
				FazendoSwapCom.ExplodePowerUp();
			}
			FazendoSwapCom.CombinandoCom.Clear();
			CombinandoCom.Clear();
			
			FazendoSwapCom.FazendoSwapCom = null;
			FazendoSwapCom = null;
			Board.board.FezMovimentoValido();
		}
	}
	/// <summary>
	/// Decides whether the selected piece may swap with this one. Returns false if it is null or
	/// unattached, true for any pair when CanMoveAnyToken is set, the eight neighbours when
	/// CanMoveDiagonal is set, and otherwise the four orthogonal neighbours only.
	/// </summary>
	bool EstaDoLadinho(Token tokenSelecionado){
		if(tokenSelecionado == null || !tokenSelecionado.AnexadoEm)
			return false;
    	if(Board.board.CanMoveAnyToken){
			return true;
		}else if(Board.board.CanMoveDiagonal){
			return (tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha-1) ||
					(tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna-1  && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha) ||
					(tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha+1) ||
					(tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna+1 && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha) ||
					(tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna+1 && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha+1) ||
					(tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna+1 && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha-1) ||
					(tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna-1 && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha+1) ||
					(tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna-1 && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha-1);
		} else {
			return (tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha-1) ||
					(tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna-1  && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha) ||
					(tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha+1) ||
					(tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna+1 && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha);
		}
	}
	/// <summary>
	/// Uses the partial focus check, so locked pieces still count in runs; KillMatch later breaks
	/// their lock instead of killing them.
	/// </summary>
	public bool PodeCombinar(){
		return PodeFocar(false) && BlockedMatchTickCount<=0 && Info.TipoToken == TipoToken.Token;
	}
	/// <summary>
	/// Base rule: settled, attached, alive, not blocked, not fading in or tweening. The full check
	/// also requires no lock and Info.PodeCair.
	/// </summary>
	public bool PodeFocar(bool _ChecagemCompleta=true){
		bool PodeFocar = EmMovimento==0 && !Morrendo && AnexadoEm != null && !Blocked && !Aparecendo && !AnimandoTween && !DOTween.IsTweening(transform);
		if(_ChecagemCompleta){
			PodeFocar = PodeFocar && PresoPattern == string.Empty && Info.PodeCair;
		}
		return PodeFocar;
	}
	public bool NoFocoDoPoder(){
		return false;
	}
	/// <summary>
	/// Fixed-step upkeep: block timeout, match cooldown, release of pieces held from falling,
	/// selection effect, counter-rotation, highlight overlays, chest collection and the
	/// double-reward marker.
	/// </summary>
	public void FixedUpdate(){
		if(Blocked || BlockedReason!=string.Empty){
			BlockedTickCount += Time.fixedDeltaTime;
			// The block times out after more than 2 seconds of fixed steps, whatever the reason.
			if(BlockedTickCount > 2F){
				this.Blocked = false;
				BlockedReason = string.Empty;
				BlockedTickCount = 0;
			}
		}
		// Disabling the collider stops Unity's mouse events from reaching pieces in editor mode.
		if(Board.board.EditorMode)
			this.GetComponent<Collider>().enabled = false;
		if(BlockedMatchTickCount>0)
			BlockedMatchTickCount-=Time.fixedDeltaTime;
		// Normal and special pieces held from falling are released once they have been still for 1
		// second.
		if(Info.TipoToken == TipoToken.Token || Info.TipoToken >= TipoToken.Specials_Coringa){
			if(!Info.PodeCair && TempoParado >= 1F){
				Info.PodeCair = true;
				Blocked = false;
			}
		}
		_TokenSelecionadoEffect.enabled = AnexadoEm != null && (Board.board.TokenSelecionado == this || Board.board.TokensSelecionados.Contains(this));
		
		// Cancels the board's local rotation and subtracts Rotation on z, so a board turned 10
		// degrees with Rotation 5 gives the piece a z angle of -15.
		_transform.localEulerAngles = -new Vector3(Board.board.cachedTransform.localEulerAngles.x,Board.board.cachedTransform.localEulerAngles.y,Board.board.cachedTransform.localEulerAngles.z+Rotation);
		if(LevelPowerUpBar.instance){
			if(LevelPowerUpBar.instance.ActivePowerUp == null && !Board.board.UsingArrow){
				FocoChain.gameObject.SetActive(false);
				FocoPoder.gameObject.SetActive(false);
				FocoPoderTop.gameObject.SetActive(false);
				NotValid.gameObject.SetActive(false);
			}else{
				// Arrow, Staff and crossbow targets show FocoPoder; other power-ups show
				// FocoPoderTop; a hovered piece outside the affected set shows NotValid.
				FocoPoder.gameObject.SetActive((Board.board.UsingArrow || LevelPowerUpBar.instance.ActivePowerUp.PowerUp == LevelPowerUps.Arrow || LevelPowerUpBar.instance.ActivePowerUp.PowerUp == LevelPowerUps.Staff) && LevelPowerUpBar.instance.TokensAfetados.Contains(this));
				FocoPoderTop.gameObject.SetActive(!Board.board.UsingArrow && LevelPowerUpBar.instance.ActivePowerUp.PowerUp != LevelPowerUps.Arrow && LevelPowerUpBar.instance.ActivePowerUp.PowerUp != LevelPowerUps.Staff  && LevelPowerUpBar.instance.TokensAfetados.Contains(this));
				NotValid.gameObject.SetActive(Board.board.TokenMouseOver == this && !LevelPowerUpBar.instance.TokensAfetados.Contains(this));
			}
		}
		if(Board.board.ChainMode){
			FocoChain.gameObject.SetActive(Board.board.ChainList.Contains(this));
		}
		// A chest with no visible tab below it, at rest and not swapping, is collected; MataChest
		// is needed because Despawn otherwise refuses chests.
		if(Info.TipoToken == TipoToken.Chest && ChegouNoFinalDaTela() && EmMovimento == 0 && !FazendoSwapCom){
			ChestCompleted.SpawnChest(transform.position);
			Despawn(true);
		}
		if(Info.TipoToken == TipoToken.Chest && AnexadoEm != null){
			// Sets the chest sprite's depth from its column.
			ChestSprite.transform.localPosition = new Vector3(0,0,-AnexadoEm.Coluna);
		}
		DoubleToken.gameObject.SetActive(Board.board.ExtraTokenReward && EstaNoObjetivo() && Board.board.Status == BoardStatus.bsPlaying);
	}
	/// <summary>
	/// True when every tab below this one in its column, down to row TotalLinhas-1, is hidden. For
	/// example, a piece in row 7 of 9 rows checks only row 8.
	/// </summary>
	bool ChegouNoFinalDaTela(){
		if(!this.AnexadoEm)
			return false;
		
		bool resp = true;
		for(int linha=AnexadoEm.Linha+1;linha <= Board.board.Info.TotalLinhas-1;linha++){
			if(Board.board.Tabs[AnexadoEm.Coluna,linha].Visible){
				resp = false;
			}
		}
		return resp;
	}
	/// <summary>
	/// Per-frame visuals and movement: chain arrow, colour, hover scaling, motion timers, landing
	/// bounce, fades and sliding toward the tab.
	/// </summary>
	void Update () {
    	
    	TokenArrow.gameObject.SetActive(FocoChain.gameObject.activeSelf && Board.board.ChainList.Count > 1 && this != Board.board.ChainList.Last());
		if(AnexadoEm != null){
			tokenSprite.color = new Color(tokenSprite.color.r,tokenSprite.color.g,tokenSprite.color.b,AnexadoEm.TabSprite.color.a * Alpha);
			PresoSprite.color = this.tokenSprite.color;
			ChestSprite.color = this.tokenSprite.color;
			FakeToken.color = this.tokenSprite.color;
			if(!Morrendo && !Blocked && !Aparecendo && !AnimandoTween){
    			
				if(Board.board.TokenEmFoco == this || FocoChain.gameObject.activeSelf){
					// Grows at 0.5 per second to at most 1.1, so from 1.0 it takes about 0.2
					// seconds; when not focused it shrinks back to exactly 1.
					transform.localScale = new Vector3(transform.localScale.x + Time.deltaTime/2F,transform.localScale.y + Time.deltaTime/2F,transform.localScale.z);
					if(transform.localScale.x > 1.1F){
						transform.localScale = Vector3.one * 1.1F;
					}
				}else{					
					transform.localScale = new Vector3(transform.localScale.x-Time.deltaTime/2F,transform.localScale.y-Time.deltaTime/2F,transform.localScale.z);
					if(transform.localScale.x < 1F){
						transform.localScale = Vector3.one;
					}
    			}
			}
		}
		TempoParado+=Time.deltaTime;
		if(EmMovimento>0){
			MovimentoTime+=Time.deltaTime;
		}else{
			if(MovimentoTime>0){
				MovimentoTime-=Time.deltaTime;
			}else{
				MovimentoTime =0;
			}
		}
		if(MovimentoTime > 0.5F){
			MovimentoTime = 0.5F;
		}
		// The bounce, fade and slide steps below run only while the board is playing.
		if(!Board.board.isPlaying()) return;
		if(NeedCheckPrecisaQuicar > 0){
			NeedCheckPrecisaQuicar--;
			// Hop height is 5+10*MovimentoTime up and the same distance down again (relative
			// moves). At the 0.5 cap that is 10 units up over 0.08 s, then 10 down over 0.05 s.
			if(NeedCheckPrecisaQuicar == 0 && MovimentoTime > 0.2F){
				transform.DOLocalMoveY(5+10*MovimentoTime,0.08F).SetEase(Ease.OutSine).SetRelative();
				transform.DOLocalMoveY(-5-10*MovimentoTime,0.05F).SetEase(Ease.OutSine).SetRelative().SetDelay(0.08F).SetEase(Ease.OutBounce);
			}
		}
		if(EmMovimento>0){
			EmMovimento--;
		}
		// Dying pieces fade at FadeOutSpeed times FadeOutMultiplier and despawn once Alpha reaches
		// 0.
		if(Morrendo){
			Alpha -= Time.deltaTime * Board.board.Configuration.FadeOutSpeed * FadeOutMultiplier;
			if(Alpha <= 0){
				BeforeDespawn();
				Despawn();
			}
		}
		if(Aparecendo){
			Alpha += Time.deltaTime  * Board.board.AparecendoSpeed;
			if(Alpha>1){
				Alpha = 1;
				Aparecendo = false;
			}
		}
		// Slides only when nothing else owns the position: attached, not blocked, not shuffling
		// and not tweened.
		if(_anexadoEm != null && !Blocked && FazendoShuffleCom == null && !DOTween.IsTweening(transform)){
			if(_transform.position.y != AnexadoEm.cachedTransform.position.y){
				if(_transform.position.y > AnexadoEm.cachedTransform.position.y){
					_transform.Translate(0,-Time.deltaTime * Board.board.Configuration.QuedaSpeed,0);
					Board.board.ParadoTickCount = 0;
					// Overshoot snaps to the tab height; if the piece was falling, a bounce check
					// is queued 4 frames later.
					if(_transform.position.y < AnexadoEm.cachedTransform.position.y){
						_transform.position = new Vector3(_transform.position.x,AnexadoEm.cachedTransform.position.y,_transform.position.z);
						if(Caindo){
							NeedCheckPrecisaQuicar = 4;
						}
						Caindo = false;
						MasterAudio.PlaySound("sfx-token-move");
					}
				}else{
					// Below its tab the piece rises at 300 units per second, clamped to 30 above
					// the tab; the next frame sees it above and brings it down at QuedaSpeed.
					_transform.Translate(0,Time.deltaTime*300,0);
					Board.board.ParadoTickCount = 0;
					if(_transform.position.y > AnexadoEm.cachedTransform.position.y+30){
						_transform.position = new Vector3(_transform.position.x,AnexadoEm.cachedTransform.position.y+30,_transform.position.z);
					}
				}
				this.TempoParado = 0;
				// Holding EmMovimento at 1 keeps the piece unselectable while it slides; the
				// decrement on the next still frame brings it to 0.
				EmMovimento=1;
			}
			if(_transform.position.x != AnexadoEm.cachedTransform.position.x){
				if(_transform.position.x < AnexadoEm.cachedTransform.position.x){
					_transform.Translate(Time.deltaTime * Board.board.Configuration.QuedaSpeed,0,0);
					Board.board.ParadoTickCount = 0;
					if(_transform.position.x > AnexadoEm.cachedTransform.position.x){
							_transform.position = new Vector3(AnexadoEm.cachedTransform.position.x,_transform.position.y,_transform.position.z);
					}
				}else{
					_transform.Translate(-Time.deltaTime * Board.board.Configuration.QuedaSpeed,0,0);
					Board.board.ParadoTickCount = 0;
					if(_transform.position.x < AnexadoEm.cachedTransform.position.x){
						_transform.position = new Vector3(AnexadoEm.cachedTransform.position.x,_transform.position.y,_transform.position.z);
					}
				}
				EmMovimento=1;
				Board.board.LastMovementTickCount = 0;
				this.TempoParado = 0;
			}
		}
	}
	/// <summary>
	/// Pre-removal step: blocks the piece and resets the hint timer. For a normal piece it can
	/// damage the tab's special layer and count objectives, and it breaks the four neighbours once.
	/// The flags let callers skip either part.
	/// </summary>
	public void BeforeDespawn(bool CriaPowerUp=true,bool QuebraLaterais=true,bool CheckQuebraCoisasEmBaixo=true){
		this.Blocked = true;
		this.ShinePos = -1;
		Board.board.HintTickCount = 0;
    	if(Info.TipoToken == TipoToken.Token && AnexadoEm && CheckQuebraCoisasEmBaixo){
			if(AnexadoEm.TokenSpecial > 0 || AnexadoEm.TokenSpecial2>0){
        		AnexadoEm.KillSpecialTokenIfPossible(this);
			}
			CheckObjectiveParticle();
    		JaQuebrouCoisasEmbaixo = true;
		}
		if(Info.TipoToken == TipoToken.Token && QuebraLaterais && JaChecouLaterais == false){
			QuebraAnexadoLaterais();
    	}
	}
	/// <summary>
	/// Counts this piece toward each of the five token objectives it fits.
	/// </summary>
	void CheckObjectiveParticle(){
		SpawnParticleIfCan(Board.board.Objectives.Token1);
		SpawnParticleIfCan(Board.board.Objectives.Token2);
		SpawnParticleIfCan(Board.board.Objectives.Token3);
		SpawnParticleIfCan(Board.board.Objectives.Token4);
		SpawnParticleIfCan(Board.board.Objectives.Token5);
	}
	public void SpawnParticleIfCan(BoardObjective _objective){
		if(_objective.ExistsAndNotCompleted() && Info.TokenSprite == _objective.spriteID)
			_objective.QtdeCompleted++;
	}
	/// <summary>
	/// Returns a piece to the pool; chests go only when MataChest is set. A second call finds the
	/// piece no longer spawned and does nothing.
	/// </summary>
	public void Despawn(bool MataChest=false){
		if(Info.TipoToken == TipoToken.Chest && !MataChest)
			return;
		if(PoolManager.Pools["BoardItems"].IsSpawned(transform)){
			// Cleared first so the setter records the vacated tab in _lastAnexadoEm for
			// OnDespawned.
			AnexadoEm = null;
			PoolManager.Pools["BoardItems"].Despawn(transform);
		}
	}
	/// <summary>
	/// Places a fresh piece on _startat, sets its type and sprite, and chooses between fading in
	/// and appearing at full Alpha. It then starts type-specific animations and registers Things
	/// and Chests in their board lists.
	/// </summary>
	public void Init(BoardTab _startat, bool FadeIn,TipoToken _tipo, int _tokenID = -1){
		this.Info.Configure(_tipo);
		gameObject.transform.localScale = Vector3.one;
		AnexadoEm = _startat;
		// Placed 10 units lower on z than the tab.
		transform.position = new Vector3(AnexadoEm.transform.position.x,AnexadoEm.transform.position.y,AnexadoEm.transform.position.z-10);
		// When Configure leaves the sprite empty and no id is given, TrocaTipo picks a random
		// available sprite.
		TrocaTipo(Info.TokenSprite,_tokenID);
		Alpha = 0;
		gameObject.transform.parent = Board.board.transform;
		if(FadeIn && _tipo != TipoToken.Thing){
			Aparecendo = true;
		}else{
			Aparecendo = false;
			Alpha = 1;		
		}
		if(_tipo == TipoToken.Bomb){
			gameObject.transform.localScale = Vector3.zero;
			gameObject.transform.DOScale(Vector3.one,0.5F).SetEase(Ease.InOutBack);
		}
		if(_tipo == TipoToken.Thing){
			Board.board.GrowThingsList.Add(this);
			this.GetComponent<tk2dSpriteAnimator>().enabled = true;
			this.GetComponent<tk2dSpriteAnimator>().Play("thing_01_basic");
		}
		if(_tipo == TipoToken.Lava){
			this.GetComponent<tk2dSpriteAnimator>().enabled = true;
			this.GetComponent<tk2dSpriteAnimator>().Play("lava_obs_01_full");
		}
		// Power-ups scale in from 0 over 0.5 seconds; AnimandoTween keeps them unselectable until
		// the tween completes.
		if(_tipo >= TipoToken.OnboardPowerUp01){
			AnimandoTween = true;
			tokenSprite.transform.localScale = new Vector3(0,0,1);
			tokenSprite.transform.DOScale(Vector3.one,0.5F).SetEase(Ease.OutBack).OnComplete(()=>{AnimandoTween=false;});
		}
		if(_tipo == TipoToken.Chest){
			this.GetComponent<MeshRenderer>().enabled = false;
			this.ChestSprite.gameObject.SetActive(true);
			Board.board.ChestList.Add(this);
			ChestSprite.transform.localEulerAngles = new Vector3(0,0,-8);
			// Rocks between -8 and 8 degrees every 3 seconds and breathes between 0.7 and 0.65
			// scale every 4 seconds, both looping forever until OnDespawned kills the tweens.
			ChestSprite.transform.DOLocalRotate(new Vector3(0,0,8),3).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
			ChestSprite.transform.localScale = Vector3.one * 0.7F;
			ChestSprite.transform.DOScale(new Vector3(0.65F,0.65F,0.65F),4).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
		}
	}
	public bool TemAlgumaTravaParaCair(){
		return Blocked || !Info.PodeCair || PresoPattern!=string.Empty;
	}
	/// <summary>
	/// An inactive object is pruned from TokenList and reported as able to fall; otherwise every
	/// settle, lock and cooldown condition must hold.
	/// </summary>
	public bool PodeCair(){
		if(!gameObject.activeSelf){
			Board.board.TokenList.Remove(this);
			return true;
		}
		return !Aparecendo && !Morrendo && !Blocked && Info.PodeCair && PresoPattern == string.Empty && !DOTween.IsTweening(transform) && BlockedMatchTickCount<=0;
	}
	/// <summary>
	/// Requires an attached tab; clears the tab's link first, then the property, which records the
	/// tab as the previous one.
	/// </summary>
	public void Desanexa(){
		AnexadoEm.Token = null;
		AnexadoEm = null;
	}
	
	/// <summary>
	/// Resolves a match. It collects this piece plus every piece found in the CombinandoCom lists
	/// of the entries in this.CombinandoCom. The origin is the free piece with the lowest
	/// TempoParado, or the last chain piece in chain mode. Large runs fuse into a power-up; the
	/// rest are scored and killed one by one.
	/// </summary>
	public void FazCombinacao(){
		ClearFocusedChainTokens();
		List<Token> tokensAMatar = new List<Token>();
		tokensAMatar.Add(this);
		string SpriteAMatar = string.Empty;
		Token tokenOrigem = this;
		foreach(Token token in CombinandoCom){
			// Uses <=, so on equal TempoParado the later piece becomes the origin.
			if(token.TempoParado <= tokenOrigem.TempoParado && token.PresoPattern == string.Empty){
				tokenOrigem = token;
			}
			foreach(Token token2 in token.CombinandoCom){
				if(token2.TempoParado <= tokenOrigem.TempoParado && token2.PresoPattern == string.Empty){
					tokenOrigem = token2;
				}
				if(!tokensAMatar.Contains(token2)){
					tokensAMatar.Add(token2);
				}
				if(token2.Info.TipoToken == TipoToken.Token){
					SpriteAMatar = token2.tokenSprite.CurrentSprite.name;
				}
			}
		}
		Board.board.Statistics.Matchs ++;
		this.CombinandoCom.Clear();
		if(Board.board.ChainMode && Board.board.UltimoTokenChain)
			tokenOrigem = Board.board.UltimoTokenChain;
		// Fuses when at least 4 pieces (5 in chain mode) are collected and none is a power-up or
		// locked. For example, four plain pieces in swap mode fuse.
		if(tokensAMatar.Count >= (Board.board.ChainMode?5:4) && !TemPowerUp(tokensAMatar) && !TemPreso(tokensAMatar)){
			Token tokenOrigemPowerUp = this.TokenAcabouMover(tokensAMatar);
			if(Board.board.ChainMode && Board.board.UltimoTokenChain)
				tokenOrigemPowerUp = Board.board.UltimoTokenChain;
		  	
			foreach(Token item in tokensAMatar){
				item.CombinandoCom.Clear();
				item.CombinandoComLinha.Clear();
				item.CombinandoComColuna.Clear();
				// Neighbour breaking is skipped inside BeforeDespawn because QuebraAnexadoLaterais
				// runs below. Each piece flies to the origin after 0.2 s and shrinks to 0 by 0.6
				// s, then despawns. The origin is in the list too, and its OnDespawned spawns the
				// stored power-up.
				item.BeforeDespawn(false,false,true);
				item.transform.DOMove(tokenOrigemPowerUp.transform.position,0.4F).SetEase(Ease.OutSine).SetDelay(0.2F);					
				item.transform.DOScale(new Vector3(1.2F,1.2F,1.2F),0.3F).SetEase(Ease.InOutBounce);					
	        	item.transform.DOScale(new Vector3(0,0,0),0.3F).SetEase(Ease.InBack).SetDelay(0.3F).OnComplete(()=>{item.Despawn();});
				item.QuebraAnexadoLaterais();
			}
			
			if(Board.board.ChainMode){
				tokenOrigemPowerUp.SpawnAoMorrer = "OnboardPowerUp01";
			}else{
				// An L or T shape is detected when any two pieces differ in both row and column,
				// and yields power-up 03. For example, (2,5) and (3,6) in a group with (3,5),
				// (4,5) and (3,7).
				bool diferente = false;
				for(int i=0;i<tokensAMatar.Count;i++){
					Token token1 = tokensAMatar[i];
					for(int j=0;j<tokensAMatar.Count;j++){					
						Token token2 = tokensAMatar[j];
						if(token2.AnexadoEm.Linha != token1.AnexadoEm.Linha && token2.AnexadoEm.Coluna != token1.AnexadoEm.Coluna){
							diferente = true;
							break;
						}
					}
				}
				if(diferente){					
					tokenOrigemPowerUp.SpawnAoMorrer = "OnboardPowerUp03";
				}else if(tokensAMatar.Count == 4){
					tokenOrigemPowerUp.SpawnAoMorrer = "OnboardPowerUp01";
				}else if(tokensAMatar.Count >= 5){
					if(tokensAMatar[0].AnexadoEm.Linha == tokensAMatar[1].AnexadoEm.Linha)
						tokenOrigemPowerUp.SpawnAoMorrer = "OnboardPowerUp02a";
					else
						tokenOrigemPowerUp.SpawnAoMorrer = "OnboardPowerUp02b";
				}else{
					tokenOrigemPowerUp.SpawnAoMorrer = this.tokenSprite.CurrentSprite.name;
				}
			}
			Board.board.Statistics.Bomb++;
			MasterAudio.PlaySound("sfx-token-match");
			MasterAudio.PlaySound("sfx_generate_powerup");
			// Score is 30+30*(n-3), with n more added inside the brackets under ExtraTokenReward.
			// For n=4 that is 60, or 180 with the reward.
			ScoreEffect.Spawn(30+30*(tokensAMatar.Count-3+(Board.board.ExtraTokenReward?tokensAMatar.Count:0)),tokenOrigem.AnexadoEm.transform.position,Board.board.Statistics.BonusMultiplier);
			Board.board.Statistics.AddBonusMultiplier();					
			if(Board.board.ExtraTokenReward && EstaNoObjetivo()){
				ExtraTokenBonus.Spawn(tokensAMatar.Count,this.transform.position,this.tokenSprite.CurrentSprite.name);
				foreach(Token tk in tokensAMatar){
					tk.CheckObjectiveParticle();
				}
			}
			if(Board.board.ChainMode)
				ClearFocusedChainTokens();
		}else{
			// For n=3 this gives 30, or 120 with ExtraTokenReward.
			ScoreEffect.Spawn(30+30*(tokensAMatar.Count-3+(Board.board.ExtraTokenReward?tokensAMatar.Count:0)),tokenOrigem.AnexadoEm.transform.position,Board.board.Statistics.BonusMultiplier);
			Board.board.Statistics.AddBonusMultiplier();					
			if(Board.board.ExtraTokenReward && EstaNoObjetivo()){
				ExtraTokenBonus.Spawn(tokensAMatar.Count,this.transform.position,this.tokenSprite.CurrentSprite.name);
				
				foreach(Token tk in tokensAMatar){
					// This piece is skipped here; tokensAMatar[0], which is always this piece, is
					// counted at the end after the kills.
					if(tk != this){
						tk.CheckObjectiveParticle();
					}
				}
			}
			foreach(Token item in tokensAMatar){
				// Locked pieces lose their lock here instead of dying.
				item.KillMatch();
				item.CombinandoCom.Clear();
				item.CombinandoComLinha.Clear();
				item.CombinandoComColuna.Clear();
			}
			MasterAudio.PlaySound("sfx-token-match");
			if(Board.board.ExtraTokenReward && tokensAMatar.Count > 0){
				tokensAMatar[0].CheckObjectiveParticle();
			}
		}
	}
	/// <summary>
	/// True when the sprite matches any of the five token objectives that exist and are not
	/// complete.
	/// </summary>
	bool EstaNoObjetivo(){
		return Info.TokenSprite == Board.board.Objectives.Token1.spriteID && Board.board.Objectives.Token1.ExistsAndNotCompleted() ||
				Info.TokenSprite == Board.board.Objectives.Token2.spriteID && Board.board.Objectives.Token2.ExistsAndNotCompleted() ||
				Info.TokenSprite == Board.board.Objectives.Token3.spriteID && Board.board.Objectives.Token3.ExistsAndNotCompleted() ||
				Info.TokenSprite == Board.board.Objectives.Token4.spriteID && Board.board.Objectives.Token4.ExistsAndNotCompleted() ||
				Info.TokenSprite == Board.board.Objectives.Token5.spriteID && Board.board.Objectives.Token5.ExistsAndNotCompleted()	;
	}
	/// <summary>
	/// Hides the highlight overlays of every chain member and empties ChainList.
	/// </summary>
	void ClearFocusedChainTokens(){
		foreach(Token token in Board.board.ChainList){
			token.FocoPoder.gameObject.SetActive(false);
			token.FocoPoderTop.SetActive(false);
			token.FocoChain.SetActive(false);
		}
		Board.board.ChainList.Clear();
	}
	bool TemPowerUp(List<Token> tokensAMatar){
		foreach(Token item in tokensAMatar){
			if(item.Info.TipoToken >= TipoToken.OnboardPowerUp01){
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Marks the neighbours as handled even when the piece is unattached. Calls QuebraSeTiverAlgo
	/// on each existing orthogonal neighbour tab, passing whether the sprite is "token02" or
	/// "token01".
	/// </summary>
	void QuebraAnexadoLaterais(){
		this.JaChecouLaterais = true;
		if(!this.AnexadoEm)
			return;
		
		if(AnexadoEm.Left)
			AnexadoEm.Left.QuebraSeTiverAlgo(this,Info.TokenSprite=="token02",Info.TokenSprite=="token01");		

		if(AnexadoEm.Right)
			AnexadoEm.Right.QuebraSeTiverAlgo(this,Info.TokenSprite=="token02",Info.TokenSprite=="token01");		

		if(AnexadoEm.Top)
			AnexadoEm.Top.QuebraSeTiverAlgo(this,Info.TokenSprite=="token02",Info.TokenSprite=="token01");		

		if(AnexadoEm.Down)
			AnexadoEm.Down.QuebraSeTiverAlgo(this,Info.TokenSprite=="token02",Info.TokenSprite=="token01");		
	}
	bool TemBomba(List<Token> tokensAMatar){
		foreach(Token item in tokensAMatar){
			if(item.Info.TipoToken == TipoToken.Bomb){
				return true;
			}
		}
		return false;
	}
	bool TemPreso(List<Token> tokensAMatar){
		foreach(Token item in tokensAMatar){
			if(item.PresoPattern != string.Empty){
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Stored value is applied by FixedUpdate as an extra z offset.
	/// </summary>
	public void TweenRotation(float Value){
		this.Rotation = Value;
	}
	/// <summary>
	/// Returns the piece with the lowest TempoParado, ties going to the later one. For example,
	/// [0.5, 0, 0] returns the third piece.
	/// </summary>
	Token TokenAcabouMover(List<Token> tokensAMatar){
		Token tokenOrigem = tokensAMatar[0];
		foreach(Token item in tokensAMatar){
			if(item.TempoParado <= tokenOrigem.TempoParado){
				tokenOrigem = item;
			}
		}		
		return tokenOrigem;
	}
	/// <summary>
	/// Kills one matched piece. It skips unattached or already blocked pieces, and a lock only
	/// breaks (CheckPreso). Otherwise it fades the sprite out after 0.2 s, marks the piece dying
	/// without sound, breaks the neighbours and spawns the particle prefab named after its sprite.
	/// </summary>
	public void KillMatch(){
		if(!this.AnexadoEm)
			return;
		if(CheckPreso())
			return;
		if(Blocked)
			return;
		this.Blocked = true;
		this.ScaleUpDown.Active = false;
		DOTween.ToAlpha(
		()=>this.tokenSprite.color,
		x=>this.tokenSprite.color = x,
		0,
		0.1F
		).SetDelay(0.2F);
		Mata(1,false);
		QuebraAnexadoLaterais();
		Transform particle =  PoolManager.Pools["BoardItems"].Spawn(this.tokenSprite.CurrentSprite.name,this.AnexadoEm.transform.position,Quaternion.identity);
		particle.GetComponent<ParticleSystem>().randomSeed = (uint)Mathf.RoundToInt((UnityEngine.Random.Range(0,20)));
	}
	/// <summary>
	/// Any non-empty lock absorbs the hit and returns true. Only the "chain" pattern is then
	/// removed, with an effect, objective progress and 200 points; other patterns stay in place.
	/// </summary>
	public bool CheckPreso(){
		if(!this.AnexadoEm)
			return false;
		if(PresoPattern != string.Empty){
			if(PresoPattern == "chain"){
				PoolManager.Pools["BoardItems"].Spawn("prefab_chainbreak",AnexadoEm.PositionCameraInterface(),Quaternion.identity);
				PresoPattern = string.Empty;
				MasterAudio.PlaySound("sfx-breaking-chain-tile");
				Board.board.Objectives.Chain.QtdeCompleted++;
				ScoreEffect.Spawn(200,this.transform.position);
			}
			JaQuebrouCoisasEmbaixo = true;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Starts the death fade and returns true, or returns false when refused. Chests, locked pieces
	/// (their lock breaks), pieces still fading in and tween-moving pieces are refused. Power-ups
	/// detonate instead of dying.
	/// </summary>
	public bool Mata(float _fadeOutMultiplier=1,bool PlaySound=true){
		if(!PodeSerMorto())
			return false;
		this.FadeOutMultiplier = _fadeOutMultiplier;
		if(CheckPreso())
			return false;
    	if(PlaySound && !Morrendo && Info.TipoToken == TipoToken.Token)
			ScoreEffect.Spawn(30,this.transform.position);
		if(Aparecendo || (EmMovimento > 0 && AnimandoTween))
			return false;
		if(Info.TipoToken >= TipoToken.OnboardPowerUp01){
			ExplodePowerUp();		
			return false;
		}
		Morrendo = true;
		SetBlocked("Mata");
		if(PlaySound){
			MasterAudio.PlaySound("sfx-token-match");
		}		
    	return true;
	}
	/// <summary>
	/// Picks the sprite. With no arguments, a random entry of AvailableTokens. With an id, "token"
	/// plus a two-digit id, so 7 becomes "token07" and 12 becomes "token12". Otherwise the given
	/// name. For normal pieces, int.Parse reads the digits after "token" into TokenID and throws if
	/// they are not an integer.
	/// </summary>
	public void TrocaTipo(string _tokenname = "", int _tokenID = -1){
		if(_tokenname == string.Empty && _tokenID == -1){
			tokenname = Board.board.Info.AvailableTokens[UnityEngine.Random.Range(0,Board.board.Info.AvailableTokens.Count)];							
		}else if(_tokenID!=-1){
			tokenname = "token"+ (_tokenID<10? "0" + _tokenID : _tokenID.ToString());
		}else {
			tokenname = _tokenname;					
		}
    	this.Info.TokenSprite = tokenname;
		if(Info.TipoToken != TipoToken.Chest){
			gameObject.GetComponent<tk2dSprite>().SetSprite(tokenname);
		}
		if(Info.TipoToken == TipoToken.Token){
			TokenID = int.Parse(tokenname.Replace("token",string.Empty));
		}else{
			TokenID = -1;
		}
	}
	/// <summary>
	/// Attaches and jumps straight to the tab, keeping the tab's z.
	/// </summary>
	public void MovePara(int coluna, int linha){
		AnexadoEm = Board.board.Tabs[coluna,linha];
		Board.board.Tabs[coluna,linha].Token = this;
		transform.position = new Vector3(AnexadoEm.transform.position.x,AnexadoEm.transform.position.y,AnexadoEm.transform.position.z);
	}
	/// <summary>
	/// Attaches without moving; Update then slides the piece down, and Caindo makes it bounce on
	/// landing. Any pending bounce is cancelled.
	/// </summary>
	public void Derruba(int Col, int Row){
		AnexadoEm = Board.board.Tabs[Col,Row];
		Board.board.Tabs[Col,Row].Token = this;
		NeedCheckPrecisaQuicar = 0;
		Caindo = true;
	}
	/// <summary>
	/// Shuffle swap over 1 second, drawn on top at sorting order 1000; the partner links stop
	/// Update from sliding either piece meanwhile.
	/// </summary>
	public void FazShuffleCom(Token token2){
		tokenSprite.SortingOrder = 1000;
		token2.tokenSprite.SortingOrder = 1000;
		FazendoShuffleCom = token2;
		token2.FazendoShuffleCom = this;
		transform.DOMove(token2.gameObject.transform.position,1).OnComplete(EndShuffle);
		token2.transform.DOMove(gameObject.transform.position,1);
	}
	/// <summary>
	/// TrocaPosicaoCom still reads FazendoShuffleCom, so the partner links are cleared only after
	/// it runs.
	/// </summary>
	void EndShuffle(){
		tokenSprite.SortingOrder = 5;
		FazendoShuffleCom.tokenSprite.SortingOrder = 5;
		TrocaPosicaoCom(FazendoShuffleCom);
		FazendoShuffleCom.FazendoShuffleCom = null;
		FazendoShuffleCom = null;
	}
	/// <summary>
	/// Both pieces are detached before re-attaching for the same reason as in TrocaPosicoes. The
	/// second detach goes through FazendoShuffleCom, so this needs the shuffle partner set and
	/// equal to _token.
	/// </summary>
	public void TrocaPosicaoCom(Token _token){
		BoardTab tab = AnexadoEm;
		BoardTab tab2 = _token.AnexadoEm;
		Desanexa();
		FazendoShuffleCom.Desanexa();
		AnexadoEm = tab2;
		_token.AnexadoEm = tab;
	}
	/// <summary>
	/// True when every given piece exists, is a normal piece with the same TokenID and, during the
	/// loading hint, came from loading; an empty array gives true. In help swap mode it also moves
	/// the pieces to the UIGlobal layer and places the help form at (27,220) when y&lt;500, else at
	/// (27,-220).
	/// </summary>
	public bool CombinaCom(params Token[] boardTokens){
		foreach(Token token in boardTokens){
			if(!token || token.Info.TipoToken != TipoToken.Token || token.TokenID!=TokenID || (Board.board.MostrandoHintVeioLoading && !token.NasceuViaLoading)){
				return false;
			}
		}
		if(Board.board.ShowingHelpSwapMode){
			Board.board.ShowingHelpSwapMode = false;
			Board.board.MostrandoHintVeioLoading = false;
			foreach(Token token in boardTokens){
				LevelInterface.instance.formHelp.HelpTokens.Add(token);
				token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
			}
			LevelInterface.instance.formHelp.HelpTokens.Add(this);
			gameObject.layer = LayerMask.NameToLayer("UIGlobal");
			LevelInterface.instance.formHelp.GetComponent<RectTransform>().anchoredPosition = transform.localPosition.y<500 ? new Vector2(27F,220F) : new Vector2(27F,-220F);
			LevelInterface.instance.HintArrow.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
		}
		return true;
	}
	public void Treme(float _speed=1){
		// Duration is 1/_speed seconds, so 5 gives 0.2 s of shaking up to 20 degrees on z.
		transform.DOShakeRotation(1/_speed,new Vector3(0,0,20),10,90);
	}
	public bool NaPosicaoAnexado(){
		// Exact comparison works because Update snaps the position exactly onto the tab on
		// arrival.
		return _transform.position.x == AnexadoEm.cachedTransform.position.x && _transform.position.y == AnexadoEm.cachedTransform.position.y;
	}
	/// <summary>
	/// Walks left, right, up and down from this tab, collecting contiguous pieces with the same
	/// TokenID until the first miss. An axis is kept only with at least two others, a run of three
	/// or more. For a row with matches at columns 2, 3, 4 and 5 and this piece at 3, the row gives
	/// 2, 4 and 5. The scans cover columns 1 to TotalColunas-2 and rows 1 to TotalLinhas-2.
	/// </summary>
	public void CheckCombinandoCom(){
		CombinandoCom.Clear();
		CombinandoComColuna.Clear();
		CombinandoComLinha.Clear();
		if(!this.AnexadoEm)
			return;
		for(int coluna = AnexadoEm.Coluna-1; coluna > 0; coluna--){
			BoardTab tab = Board.board.Tabs[coluna,AnexadoEm.Linha];
			if(tab.TemAlgo(false) && tab.Token.PodeCombinar() && tab.Token.TokenID==TokenID){
				CombinandoComColuna.Add(tab.Token);
				if(tab.Token.Aparecendo){
					tab.Token.Aparecendo = false;
				}
			}else{				
				break;
			}
		}
    	for(int coluna = AnexadoEm.Coluna+1; coluna < Board.board.Info.TotalColunas-1;	coluna++){
    		BoardTab tab = Board.board.Tabs[coluna,AnexadoEm.Linha];
			if(tab.TemAlgo(false) && tab.Token.PodeCombinar() && tab.Token.TokenID==TokenID){
				CombinandoComColuna.Add(tab.Token);
				if(tab.Token.Aparecendo){
					tab.Token.Aparecendo = false;
				}
			}else{
				break;
			}
		}
		if(CombinandoComColuna.Count<2){
			CombinandoComColuna.Clear();
		}
		for(int linha = AnexadoEm.Linha-1; linha > 0; linha--){
			BoardTab tab = Board.board.Tabs[AnexadoEm.Coluna,linha];
			if(tab.TemAlgo(false) && tab.Token.PodeCombinar() && tab.Token.TokenID==TokenID){
				CombinandoComLinha.Add(tab.Token);
				if(tab.Token.Aparecendo){
					tab.Token.Aparecendo = false;
				}
			}else{
				break;
			}
    	}
		for(int linha = AnexadoEm.Linha+1; linha < Board.board.Info.TotalLinhas-1; linha++){
			BoardTab tab = Board.board.Tabs[AnexadoEm.Coluna,linha];
			if(tab.TemAlgo(false) && tab.Token.PodeCombinar() && tab.Token.TokenID==TokenID){
				CombinandoComLinha.Add(tab.Token);
				if(tab.Token.Aparecendo){
					tab.Token.Aparecendo = false;
				}
			}else{
				break;
			}
		}
		if(CombinandoComLinha.Count<2){
			CombinandoComLinha.Clear();
		}
		CombinandoCom.AddRange(CombinandoComColuna);
		CombinandoCom.AddRange(CombinandoComLinha);
		
	}
	/// <summary>
	/// Lets a Thing eat one neighbour. It returns true without eating when Things outnumber
	/// selectable pieces. Otherwise a roll from 0 to 99 picks one of four orders for the orthogonal
	/// neighbours, then diagonals are tried in a fixed order. The first piece eaten ends the call.
	/// </summary>
	public bool GrowBlackThing(){
		int LugaresPraAndar = 0;
		int Coisas = 0;
		foreach(Token token in Board.board.TokenList){
			if(token.Info.TipoToken == TipoToken.Thing)
				Coisas++;
			if(token.PodeFocar(true))
				LugaresPraAndar++;
		}
		if(Coisas>LugaresPraAndar){
			return true;
		}
		float random = UnityEngine.Random.Range(0,100);
		if(random<25){
			if(CheckThing(-1)){
				return true;
			}else if(CheckThing(+1)){
				return true;
			}else if(CheckThing(0,-1)){
				return true;
			}else if(CheckThing(0,+1)){
				return true;
			}
		}else if(random<50){
			if(CheckThing(0,+1)){
				return true;
			}else if(CheckThing(0,-1)){
				return true;
			}else if(CheckThing(+1)){
				return true;
			}else if(CheckThing(-1)){
				return true;
			}
		}else if(random<75){
			if(CheckThing(0,-1)){
				return true;
			}else if(CheckThing(+1)){
				return true;
			}else if(CheckThing(-1)){
				return true;
			}else if(CheckThing(0,+1)){
				return true;
			}
		}else{
			if(CheckThing(+1)){
				return true;
			}else if(CheckThing(0,-1)){
				return true;
			}else if(CheckThing(0,+1)){
				return true;
			}else if(CheckThing(-1)){
				return true;
			}
		}
		if(CheckThing(+1,+1)){
			return true;
		}else if(CheckThing(-1,-1)){
			return true;
		}else if(CheckThing(-1,+1)){
			return true;
		}else if(CheckThing(+1,-1)){
			return true;
		}
		return false;
	}
	/// <summary>
	/// Eats the normal selectable piece at the offset from this tab, if there is one.
	/// </summary>
	bool CheckThing(int offX=0, int offY=0){
		Token token = Board.board.BoardTokenInColunaLinha(AnexadoEm.Coluna+offX,AnexadoEm.Linha+offY);
		if(token && token.Info.TipoToken == TipoToken.Token && token.PodeFocar()){
			token.KillWithBlackThing(this);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Sets SpawnAoMorrer to "Thing" so the tab gains a Thing on despawn. ThingEat flies in over
	/// 0.5 s and bites. After 1.2 s the sprite shrinks over 0.5 s, then after 0.4 s more the piece
	/// despawns without neighbour effects.
	/// </summary>
	void KillWithBlackThing(Token tokenOrigem){
		SpawnAoMorrer = "Thing";
		Blocked = true;
		ThingEat.gameObject.SetActive(true);
		ThingEat.transform.position = tokenOrigem.transform.position;
		ThingEat.transform.DOMove(this.gameObject.transform.position,0.5F).SetEase(Ease.InBack).OnComplete(()=>{
			PlayKillWithThingAnim();
			MasterAudio.PlaySound("sfx_bite",1,null,0.2F);
		});
		ThingEat.transform.localScale = Vector3.zero;
		ThingEat.transform.DOScale(new Vector3(1,1.5F,1.3F),0.5F).SetEase(Ease.OutBack);
		DOTween.To(
			()=> tokenSprite.scale,
			x=> tokenSprite.scale = x,
			Vector3.zero,
			0.5F
		).OnComplete(KillWithThingFinish).SetDelay(1.2F);
		ThingEat.transform.DOScale(Vector3.one,0.3F).SetDelay(1.4F);
	}
	void PlayKillWithThingAnim(){
		ThingEat.GetComponent<tk2dSpriteAnimator>().Play();
	}
	void KillWithThingFinish(){
		Invoke("KillWithThingFinishNow",0.4F);
	}
	void KillWithThingFinishNow(){
		BeforeDespawn(false,false,false);
		Despawn();
	}
	/// <summary>
	/// Chests are the only type that can never be killed.
	/// </summary>
	bool PodeSerMorto(){
		return Info.TipoToken != TipoToken.Chest;
	}
	/// <summary>
	/// After the delay, if QuebraSeTiverAlgo returns false, tries Mata. On success it shrinks the
	/// piece over 0.5*Speed seconds; on refusal it unblocks the piece.
	/// </summary>
	public IEnumerator KillToken(float _Delay,float Speed=1){
		yield return new WaitForSeconds(_Delay);
		if(!AnexadoEm.QuebraSeTiverAlgo(this,false,false)){
			if(Mata(1,true)){
				transform.DOScale(new Vector3(0,0,1),0.5F * Speed);
			}else{
				Blocked = false;
			}
		}
	}
	public void Burn(){
		Mata(1,true);
	}
	/// <summary>
	/// Maps the world position through the board camera into the interface camera's world space.
	/// </summary>
	public Vector3 CameraInterfacePosition(){
		return LevelInterface.instance.CameraInterface.ScreenToWorldPoint(Board.board.BoardCamera.WorldToScreenPoint(this.transform.position));
	}
}
