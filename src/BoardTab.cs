/*
 * Represents one cell of the Board grid. It finds its neighbours by column and row, draws its
 * tile, border and special-tile sprites, spawns tokens from the pool and breaks obstacle tokens
 * lying on it. Init must set the column and row first, because neighbour lookups, position and
 * edit checks all read Coluna and Linha. Each FixedUpdate clears the once-per-step break guard,
 * counts down the fall block, and on spawn cells fills an empty cell with a token or a chest. The
 * falling and sliding rules scan the Tabs array upward from this cell, with row 0 at the top.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class BoardTab : MonoBehaviour {
   /// <summary>
   /// Shared by every tab: the cell the mouse last entered, cleared only by that same cell on exit.
   /// </summary>
   public static BoardTab TabFocused;
   /// <summary>
   /// Per-cell countdown that gates chest spawns.
   /// </summary>
   public float SpawnLevelitemTickCount = 0;

   public Board Board;
   /// <summary>
   /// Seconds during which PodeCairAqui refuses tokens; it is set when ice breaks and counted down
   /// in FixedUpdate.
   /// </summary>
   public float FallBlockedTickCount = 0;
   /// <summary>
   /// Set after a box, stone or thing breaks and cleared at the start of each FixedUpdate, so a
   /// second hit in the same physics step does nothing.
   /// </summary>
   bool NaoPodeChecarQuebraAgora = false;

   /// <summary>
   /// Neighbours are looked up by offset; Top is Linha-1 because rows grow downward on screen.
   /// </summary>
   public BoardTab Left {
	get {  return Board.board.BoardTabinColunaLinha(Coluna-1, Linha);	}
   }
   public BoardTab Right {
	get {  return Board.board.BoardTabinColunaLinha(Coluna+1, Linha);	}
   }
   public BoardTab Top {
	get {  return Board.board.BoardTabinColunaLinha(Coluna, Linha-1);	}
   }
   public BoardTab Down {
	get {  return Board.board.BoardTabinColunaLinha(Coluna, Linha+1);	}
   }
   public Token Token {
	get {	return _token;	}
	set {	_token = value;	}
   }
   public bool Spawn {get;set;}
   public bool NoSpawn = false;

   public bool Visible {
	get {		return _visible;	}
	set {
	   // Cells on the outer ring can never be visible, whatever value is assigned.
	   if (!CanBeEdited()) {
		_visible = false;
	   } else {
		_visible = value;
	   }
	   // In the editor every cell stays rendered, with a grid sprite for hidden cells; in play
	   // only visible cells render.
	   if (Board.board.EditorMode) {
		if (_visible) {
		    TabSprite.SetSprite("tile1");
		} else {
		    TabSprite.SetSprite("tab_grid");
		}
		this.GetComponent<Renderer>().enabled = true;		
	   } else {
		this.GetComponent<Renderer>().enabled = _visible;		
	   }
	}
   }
   /// <summary>
   /// When set, each corner flag adds its corner sprite to the next free border slot; setting it
   /// false removes nothing.
   /// </summary>
   public bool Quina1 {
	get { return _quina1; }
	set {	
		_quina1 = value;
		if(_quina1)
			AddBorder("b5");
	}
   }
   public bool Quina2 {
	get {	return _quina2;	}
	set {
		_quina2 = value;
		if(_quina2)
			AddBorder("b6");
	}
   }
   public bool Quina3 {
	get {	return _quina3;	}
	set {
		_quina3 = value;
		if(_quina3)
			AddBorder("b7");
	}
   }
   public bool Quina4 {
	get {	return _quina4;	}
	set {
		_quina4 = value;
		if(_quina4)
	   		AddBorder("b8");
	}
   }
   public string Border1 {
	get { return _border1; }
	set {
	   _border1 = value;
	   // A non-empty Border1 replaces the tile sprite itself, and such a cell cannot receive
	   // falling tokens.
	   if (_border1 != string.Empty) {
		TabSprite.SetSprite(_border1);
		this.GetComponent<Renderer>().enabled=true;
           } else if (Board.board.EditorMode && !Visible) {
		TabSprite.SetSprite("tab_grid");
           } else {
		TabSprite.SetSprite("tile1");
           }
	}
   }
   public string Border2 {
	get { return _border2; }
	set {
	   _border2 = value;
	   // Border2 is drawn in the first border slot, the same slot AddBorder fills first.
	   if (_border2 != string.Empty) {
		border1Sprite.SetSprite(_border2);
		border1Sprite.gameObject.SetActive(true);
	   } else {
		border1Sprite.gameObject.SetActive(false);
	   }
	}
   }
   public bool Emptyatstart { get; set;}
   public int TokenSpecial { get; set; }
   public int TokenSpecial2 { get; set; }
   public int Coluna { get; set; }
   public int Linha { get; set; }

   string _border1, _border2;
   bool _quina1, _quina2, _quina3, _quina4;
   [SerializeField] Token _token = null;
   public tk2dSprite border1Sprite, border2Sprite, border3Sprite, border4Sprite;
   bool _visible = false;
   public Transform cachedTransform;
   public tk2dSprite SpriteTokenSpecial, SpriteTokenSpecial2, SpriteTokenSpecialGlow;
   public tk2dSprite TabSprite;
   public bool Wood;
   /// <summary>
   /// Fills the first inactive of the four border slots; an empty name, or all four slots already
   /// active, adds nothing.
   /// </summary>
   public void AddBorder(string _border) {
	   if (!border1Sprite.gameObject.activeSelf) {
		   if (_border != string.Empty) {
				border1Sprite.SetSprite(_border);
				border1Sprite.gameObject.SetActive(true);
			}
	   } else if (!border2Sprite.gameObject.activeSelf && _border != string.Empty) {
				border2Sprite.SetSprite(_border);
				border2Sprite.gameObject.SetActive(true);
	   } else if (!border3Sprite.gameObject.activeSelf && _border != string.Empty) {
				border3Sprite.SetSprite(_border);
				border3Sprite.gameObject.SetActive(true);
	   } else if (!border4Sprite.gameObject.activeSelf && _border != string.Empty) {
				border4Sprite.SetSprite(_border);
				border4Sprite.gameObject.SetActive(true);
	   }
   }


   void Awake() {
	cachedTransform=transform;
   }
   void Start() {
   }
   void FixedUpdate() {
	NaoPodeChecarQuebraAgora = false;
	if (FallBlockedTickCount>0)
	   FallBlockedTickCount-=Time.fixedDeltaTime;

	if (Spawn) {
		// When the timer drops below zero it is reset to a random value in [0, 0.3) seconds, then
		// reduced by deltaTime each step until it passes zero again.
		if (SpawnLevelitemTickCount<0)
			SpawnLevelitemTickCount=Random.Range(0,0.3f);
		SpawnLevelitemTickCount-=Time.deltaTime;
	}
	if (Board.SpawnActive) {
	   if (Spawn && Token==null) {
		// A chest is considered only when fewer than MaxChests are on the board,
		// LastChestTickCount is above 2, chests on board plus collected are below the objective,
		// and no chest animation is running. Example: with Qtde 3, one chest on board and one
		// collected gives 1+1<3, so this passes.
		if (global::Board.board.Info.MaxChests>global::Board.board.ChestList.Count && global::Board.board.LastChestTickCount>2 &&
		    (global::Board.board.ChestList.Count+global::Board.board.Objectives.Chest.QtdeCompleted)<global::Board.board.Objectives.Chest.Qtde &&
		    global::Board.board.ChestsAnimating==null) {
			// Even with the chest conditions met, a normal token spawns until both the cell timer
			// and the board's minimum spawn counter reach zero.
			if (SpawnLevelitemTickCount<=0 && global::Board.board.SpawnLevelItemMinSpawn<=0) {
				SpawnToken(true, TipoToken.Chest);
				global::Board.board.LastChestTickCount=0;
				return;
			} else {
				SpawnToken(true, TipoToken.Token);
				return;
			}
		} else
			SpawnToken(true, TipoToken.Token);
	   }
	}

	// Copies the tile colour, including its fade alpha, onto every overlay sprite so they all fade
	// together.
	SpriteTokenSpecial.color = TabSprite.color;
	SpriteTokenSpecial2.color = TabSprite.color;
	border1Sprite.color = TabSprite.color;
	border2Sprite.color = TabSprite.color;
	border3Sprite.color = TabSprite.color;
	border4Sprite.color = TabSprite.color;
	spriteFocused.color = TabSprite.color;
	
	if (Board.board.EditorMode) {				
		labelNoSpawnEditor.gameObject.SetActive(NoSpawn);
		labelEmptyEditor.gameObject.SetActive(Emptyatstart);
	}
   }
   

   /// <summary>
   /// Takes a Token object from the BoardItems pool and lets its Init attach it to this cell; the
   /// value returned is whatever Token holds after that. While playing, each spawn lowers the
   /// board's minimum spawn counter.
   /// </summary>
   public Token SpawnToken(bool FadeIn, TipoToken _tipo, int _tokenID=-1) {
	if (global::Board.board.isPlaying())
		global::Board.board.SpawnLevelItemMinSpawn--;
	global::Board.board.LastSpawnTickCount=0;
		
	Transform T = PathologicalGames.PoolManager.Pools["BoardItems"].Spawn("Token");
	T.gameObject.GetComponent<Token>().Init(this, FadeIn, _tipo, _tokenID);
	return Token;
   }
   public void Init(Board _board, int _coluna, int _linha) {
	Board = _board;
	Coluna=_coluna;
	Linha=_linha;
	Border1 = string.Empty;
	Border2 = string.Empty;
	border2Sprite.gameObject.SetActive(false);
	border3Sprite.gameObject.SetActive(false);
	border4Sprite.gameObject.SetActive(false);
	Emptyatstart = false;
	TokenSpecial = 0;
	TokenSpecial2 = 0;
	Visible = false;
	NoSpawn = false;
	// Row 0 sits highest: y = TabHeight * (13 - Linha), so with TabHeight 1, row 13 is at 0 and
	// row 0 is at 13.
	this.transform.localPosition = new Vector3(Board.Info.TabWidth * Coluna, Board.Info.TabHeight * (13 - Linha), 1);
	this.name = "Tab"+Coluna + "_"+Linha;
	// Outside the editor the tile starts transparent, ready to be shown later by FadeIn.
	if (!Board.board.EditorMode) {
	   TabSprite.color = new Color(1f,1f,1f,0f);
	}
	Configure();
   }
   /// <summary>
   /// Rebuilds a saved cell: the base Init resets everything, then the saved values are applied and
   /// Configure runs again to show the special tiles. Each listed TipoToken spawns its own kind. A
   /// non-empty PresoPattern also spawns a plain token carrying that pattern; only when there is
   /// none does a saved Token type spawn with its saved ID.
   /// </summary>
   public void Init(Board _board, BoardTabSave _save) {
	Init(_board, _save.Coluna, _save.Linha);
	Emptyatstart = _save.EmptyAtStart;
	TokenSpecial = _save.TokenSpecial;
	TokenSpecial2 = _save.TokenSpecial2;
	Visible = true;
	NoSpawn=_save.NoSpawn;
	Configure();
	if (_save.TipoToken==TipoToken.Box)
		SpawnToken(false, TipoToken.Box);
	if (_save.TipoToken==TipoToken.Stone)
		SpawnToken(false, TipoToken.Stone);
	if (_save.TipoToken==TipoToken.Lava)
		SpawnToken(false, TipoToken.Lava);
	if (_save.TipoToken==TipoToken.Thing)
		SpawnToken(false, TipoToken.Thing);
	if (_save.TipoToken==TipoToken.Chest)
		SpawnToken(false, TipoToken.Chest);
	if (_save.TipoToken==TipoToken.Ice)
		SpawnToken(false, TipoToken.Ice);
	if (_save.TipoToken==TipoToken.OnboardPowerUp01)
		SpawnToken(false, TipoToken.OnboardPowerUp01);
	if (_save.TipoToken==TipoToken.OnboardPowerUp02a)
		SpawnToken(false, TipoToken.OnboardPowerUp02a);
	if (_save.TipoToken==TipoToken.OnboardPowerUp02b)
		SpawnToken(false, TipoToken.OnboardPowerUp02b);
	if (_save.TipoToken==TipoToken.OnboardPowerUp03)
		SpawnToken(false, TipoToken.OnboardPowerUp03);
	if (_save.PresoPattern != string.Empty) {
		SpawnToken(false, TipoToken.Token);
		Token.PresoPattern=_save.PresoPattern;
	} else if (_save.TipoToken==TipoToken.Token) {
		Token tok=SpawnToken(false, TipoToken.Token, _save.IDToken);
		// Marks the token as loaded so TemAlgo can skip it when asked.
		tok.NasceuViaLoading=true;
	}
   }
   /// <summary>
   /// Shows the gold sprite for any positive TokenSpecial, and the metal sprite for TokenSpecial2
   /// values 1 and 2; other positive values keep the layer active with its previous sprite.
   /// </summary>
   public void Configure() {
	SpriteTokenSpecial.gameObject.SetActive(TokenSpecial>0);
	SpriteTokenSpecial2.gameObject.SetActive(TokenSpecial2>0);
	if (TokenSpecial>0)
		SpriteTokenSpecial.SetSprite("gold_tile");
	if (TokenSpecial2==1)
		SpriteTokenSpecial2.SetSprite("metal1");
	if (TokenSpecial2==2)
		SpriteTokenSpecial2.SetSprite("metal2");
   }

   public tk2dSprite IceEffect;

   public void HideGlow() {
	SpriteTokenSpecialGlow.gameObject.SetActive(false);
   }
   public void GlowAndTreme() {
	if (Token)
	   Token.Treme(1);
   }
   public bool TemTokenNaoPodeCair() {
      return Token != null && !Token.PodeCair();
   }
   /// <summary>
   /// Decides whether a token sliding in from the side may fill this cell. Scanning from this cell
   /// up to row 0, a hidden cell, a fixed token or a locked token met first means nothing can fall
   /// straight in, so it returns true. A fallable token or a spawn cell met first returns false,
   /// and so do rows past the last one.
   /// </summary>
   public bool PodeReceberEscorrendoLaterais() {
	if (!Visible)
		return false;
	if (Linha>Board.Info.TotalLinhas-1)
		return false;
	for (int i=Linha; i>=0; i--) {
		if (!Board.Tabs[Coluna,i].Visible)
			return true;
		if (Board.Tabs[Coluna,i].TemAlgo() && !Board.Tabs[Coluna,i].Token.Info.PodeCair)
			return true;
		if (Board.Tabs[Coluna,i].TemAlgo() && Board.Tabs[Coluna,i].Token.TemAlgumaTravaParaCair())
			return true;
		if (Board.Tabs[Coluna,i].TemAlgo() && Board.Tabs[Coluna,i].Token.Info.PodeCair)
			return false;
		if (Board.Tabs[Coluna,i].Spawn)
			return false;
	}
	return false;
   }
   /// <summary>
   /// A cell accepts a falling token only when it is visible, empty, borderless and free of any
   /// fall block.
   /// </summary>
   public bool PodeCairAqui() {
      bool Retorno = Visible;
      Retorno = Retorno && Token == null;
      Retorno = Retorno && Border1 == string.Empty;
      Retorno = Retorno && !TemTokenNaoPodeCair();
      Retorno = Retorno && FallBlockedTickCount<=0;
      return Retorno;
   }
   /// <summary>
   /// When IgnoraNasceuDoLoading is true, tokens placed by loading count as absent.
   /// </summary>
   public bool TemAlgo(bool IgnoraNasceuDoLoading=false) {
      return Token != null && (!IgnoraNasceuDoLoading || !Token.NasceuViaLoading);
   }
   public bool TemToken() {
      return (Token != null && Token.Info.TipoToken == TipoToken.Token);
   }
   public void CheckCombinadosCom() {
      if (Token != null && Token.PodeCombinar())
         Token.CheckCombinandoCom();
   }
   public bool IsBlocked() {
      return !Visible;
   }
   public Vector3 PositionCameraInterface() {
      return transform.position;
   }
   /// <summary>
   /// True only if every cell above is visible and none is a spawn cell; this cell itself is not
   /// checked.
   /// </summary>
   public bool PodeCairObjetoVerticalmente() {
	for (int i=Linha-1; i>=0; i--) {
		if (Board.Tabs[Coluna,i].Spawn)
			return false;
		if (!Board.Tabs[Coluna,i].Visible)
			return false;
	}
	return true;
   }
	public bool TemObjectoPodePular() {
		return TemAlgo() && !Token.Info.PodeCair;
	}
	public void RotacionaDireita() {
		TabSprite.transform.eulerAngles = new Vector3(0, 0, TabSprite.transform.eulerAngles.z-90);
	}
	/// <summary>
	/// Applies one hit to an obstacle on this cell and returns true if the hit had an effect. Boxes
	/// and things break at once and stones take two hits. Lava needs water or a power-up, and ice
	/// needs fire or a power-up. Lava and ice do not set the per-step guard.
	/// </summary>
	public bool QuebraSeTiverAlgo(Token _quemEstaQuebrando, bool Agua = false, bool Fogo=false, bool PowerUp = false ) {
		if (NaoPodeChecarQuebraAgora)
		   return false;
		if (Token && (Token.Info.TipoToken == TipoToken.Box)) {
			ScoreEffect.Spawn(100, transform.position, 1.0f);
			PathologicalGames.PoolManager.Pools["BoardItems"].Spawn("prefab_crystalbreak", PositionCameraInterface(), Quaternion.identity);
			MasterAudio.PlaySound("sfx_crystal_break");
			Token.Despawn();
			NaoPodeChecarQuebraAgora = true;
			return true;
		} else if (Token && (Token.Info.TipoToken == TipoToken.Stone)) {
			MasterAudio.PlaySound("sfx_breaking_stone");
			// The first hit turns stone_01 into stone_02; a stone already showing any other sprite
			// is destroyed.
			if (Token.tokenSprite.CurrentSprite.name == "stone_01")
			{
				// so armadura, nao kill
				PathologicalGames.PoolManager.Pools["BoardItems"].Spawn("prefab_stonebreak_small", PositionCameraInterface(), Quaternion.identity);
				Token.tokenSprite.SetSprite("stone_02");
			}
			else
			{   // mata a armadura
				ScoreEffect.Spawn(200, transform.position, 1.0f);
				PathologicalGames.PoolManager.Pools["BoardItems"].Spawn("prefab_stonebreak", PositionCameraInterface(), Quaternion.identity);
				Token.Despawn();
			}
			NaoPodeChecarQuebraAgora = true;
			return true;
		} else if (Token && (Token.Info.TipoToken == TipoToken.Thing)) {
			MasterAudio.PlaySound("sfx_thing_kill");
			PathologicalGames.PoolManager.Pools["BoardItems"].Despawn(PathologicalGames.PoolManager.Pools["BoardItems"].Spawn("thing_kill", transform.position, Quaternion.identity), 4);
			Token.Despawn();
			NaoPodeChecarQuebraAgora = true;
			ScoreEffect.Spawn(200, transform.position, 1.0f);
			return true;
		} else if (Token && (Token.Info.TipoToken == TipoToken.Lava)) {
			if (Agua || PowerUp) {
				// Morrendo stops a second water ball for the same lava, so a repeat call returns
				// false.
				if (!Token.Morrendo) {
					Token.Morrendo = true;
					PathologicalGames.PoolManager.Pools["BoardItems"].Spawn("water_ball", _quemEstaQuebrando.transform.position, Quaternion.identity).GetComponent<WaterBall>().Play(this, PowerUp);
					return true;
				}
			}
		} else if (Token && (Token.Info.TipoToken == TipoToken.Ice)) {
			if (Fogo || PowerUp) {
				PathologicalGames.PoolManager.Pools["BoardItems"].Despawn(PathologicalGames.PoolManager.Pools["BoardItems"].Spawn("ice_smoke", this.transform.position, Quaternion.identity), 4);
				// Ice also takes two hits; with fire its fade lasts 2 seconds, otherwise 0.5.
				if (Token.tokenSprite.CurrentSprite.name == "ice_01"){
					Token.tokenSprite.SetSprite("ice_02");
					IceEffect.gameObject.SetActive(true);
					IceEffect.color = Color.white;
					IceEffect.SetSprite("ice_01");
					DOTween.ToAlpha(() => IceEffect.color, x => IceEffect.color = x, 0, (Fogo)?2:0.5f).OnComplete(() => {
							IceEffect.gameObject.SetActive(false);
						});
				} else {
					IceEffect.gameObject.SetActive(true);
					IceEffect.color = Color.white;
					IceEffect.SetSprite("ice_02");
					// Blocks falling into this cell for as long as the ice fade lasts; the
					// objective and score are counted only when the fade ends.
					this.FallBlockedTickCount = (Fogo)?2:0.5f;
					Token.Despawn();
					DOTween.ToAlpha(() => IceEffect.color, x => IceEffect.color = x, 0, (Fogo)?2:0.5f).OnComplete(() => {
							IceEffect.gameObject.SetActive(false);
							global::Board.board.Objectives.Ice.QtdeCompleted++;
							ScoreEffect.Spawn(200, transform.position, 1.0f);
						});
				}
				MasterAudio.PlaySound("sfx_ice");
				return true;
			}
		}
		return false;
	}
	public void KillSpecialTokenIfPossible(Token _token) {
		// Metal is handled before gold, so a cell with both loses a metal layer first.
		if (TokenSpecial2 > 0) {
			KillSpecialToken2();
		} else if (TokenSpecial == 1) {
			KillGoldTile();
		}
	}
	public void KillGoldTile() {
		LevelObjective _objective = LevelObjectives.instance.GetSpecialObjective(global::Board.board.Objectives.SpecialToken1);
		CoinBonus.Spawn(50, transform.position);
		MasterAudio.PlaySound("sfx_gold");
		TokenSpecial = 0;
		Configure();
		global::Board.board.Objectives.SpecialToken1.QtdeCompleted++;
		// Records the collected gold as level_column_row; for example, level 5, column 3, row 7
		// gives 5_3_7.
		Main.main.player.SaveData.GoldCollected.Add(Main.main.player.SaveData.Level + "_" + Coluna + "_" + Linha);
	}
	public void KillSpecialToken2() {
		// Metal takes two hits: 1 becomes 2, and any other value becomes 0 and counts toward the
		// objective.
		if (TokenSpecial2 == 1) {
			TokenSpecial2 = 2;
			Configure();
		} else {
			TokenSpecial2 = 0;
			Configure();
			global::Board.board.Objectives.Metal.QtdeCompleted++;
		}
	}
	/// <summary>
	/// Sets alpha to 0, then fades to 1 over 0.3 seconds after the delay.
	/// </summary>
	public void FadeIn(float _delay) {
		TabSprite.color = new Color(TabSprite.color.r, TabSprite.color.g, TabSprite.color.b, 0);
		DOTween.ToAlpha(() => TabSprite.color, x => TabSprite.color = x, 1, 0.3f).SetDelay(_delay);
	} 

	public void FadeOut(float _delay) {
		DOTween.ToAlpha(() => TabSprite.color, x => TabSprite.color = x, 0, 0.3f).SetDelay(_delay);
		spriteFocused.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// False on the outer ring; for example, with 9 columns, columns 0 and 8 are not editable.
	/// </summary>
	public bool CanBeEdited()
	   { return !(Coluna==0 || Coluna==global::Board.board.Info.TotalColunas-1 || Linha==0 || Linha==global::Board.board.Info.TotalLinhas-1); }
   #region PoolManager
   /// <summary>
   /// Resets pooled state on reuse. The collider is enabled only in the editor, the overlays are
   /// hidden, and the border slots are deactivated with their renderers on, ready for AddBorder.
   /// </summary>
   public void OnSpawned() {
	GetComponent<Collider>().enabled = Board.board.EditorMode;	
	spriteFocused.gameObject.SetActive(false);
	IceEffect.gameObject.SetActive(false);
	if (Board.board.EditorMode) 
		TabSprite.SetSprite("tab_grid");
	else
		TabSprite.SetSprite("tile1");
	border1Sprite.GetComponent<Renderer>().enabled=true;
	border2Sprite.GetComponent<Renderer>().enabled=true;
	border3Sprite.GetComponent<Renderer>().enabled=true;
	border4Sprite.GetComponent<Renderer>().enabled=true;
	border1Sprite.gameObject.SetActive(false);
	border2Sprite.gameObject.SetActive(false);
	border3Sprite.gameObject.SetActive(false);	
	border4Sprite.gameObject.SetActive(false);	
   }

   public string TileSprite() {
   	return "tile1";
   }
	public void OnMouseEnter() {
		// Outside the editor, hover focus is taken only while the board is playing.
		if (!Board.board.EditorMode) { if (Board.board.Status!= BoardStatus.bsPlaying) { return; }		}
		if ((Board.board.Status == BoardStatus.bsPlaying) || this.Board.EditorMode) {
			TabFocused= this;
			spriteFocused.gameObject.SetActive(true);
		}
	}

	public void OnMouseOver() {
		if (!Board.board.EditorMode) { if (Board.board.Status!= BoardStatus.bsPlaying) { return; }		}
		if ((Board.board.Status == BoardStatus.bsPlaying) || this.Board.EditorMode) {
			// so para pegar se estiver sobre algum outro objeto que atrapalhe o pick no mouse
			if ((TabFocused != this)) {
				TabFocused= this;
				spriteFocused.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Clears TabFocused only if this cell still holds it, so a newer focus set by another cell
	/// survives.
	/// </summary>
	public void OnMouseExit() {
		if (TabFocused == this)
			TabFocused = null;
		spriteFocused.gameObject.SetActive(false);
	}
	/// <summary>
	/// Despawning the cell also returns its token to the pool.
	/// </summary>
	public void OnDespawned() {
		if (Token)
			Token.Despawn();
	}
   #endregion
	/// <summary>
	/// Maps this cell's world position through the board camera into screen space, then into the
	/// interface camera's world space.
	/// </summary>
	public Vector3 CameraInterfacePosition() { return LevelInterface.instance.CameraInterface.ScreenToWorldPoint(Board.board.BoardCamera.WorldToScreenPoint(transform.position)); }
	public TMPro.TextMeshPro labelNoSpawnEditor, labelEmptyEditor;
   	public tk2dSprite spriteFocused;
}
