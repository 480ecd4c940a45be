/*
 * Runs a match-three style grid of BoardTab cells, each of which may hold a Token, and publishes
 * the single live instance through the static board field. NewBoard must run first: it pools out
 * old cells and allocates the Tabs[column, row] array that every other method indexes. After that,
 * CreateBorders picks edge and corner art, StartBoard marks spawn cells and fills the grid, and
 * StartGame rerolls ready-made triples and sets the board playing. Each FixedUpdate settles
 * falling tokens and then resolves matches. Update advances the shared timers
 * (LastMovementTickCount, ParadoTickCount, CheckNoMoreMoves, HintTickCount), which drive automatic
 * hints, an automatic shuffle when no move exists, and the completion flow: bonus power-ups, final
 * explosions and the completed dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using PathologicalGames;
using DarkTonic.MasterAudio;
using DG.Tweening;

/// <summary>
/// Other classes reach this component through the static board field, and several methods here also
/// go through that field instead of this, so both refer to the same object only while it is
/// enabled.
/// </summary>
public class Board : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake and set back to null in OnDisable, so readers see null once the board is
    /// disabled.
    /// </summary>
    public static Board board;
    public BoardConfiguration Configuration;
    public Camera BoardCamera;
    public tk2dCamera CameraBackground;
    [Header("Editor")]
    public List<Sprite> LevelItemsSprites = new List<Sprite>();
    public float AparecendoSpeed = 8;
    public BoardEditor Editor;
    public bool EditorMode = false;
    public GameObject Foco = null;
    /// <summary>
    /// Seconds of unblocked play counted in Update; once it passes 10, an automatic hint is shown
    /// and the counter returns to 0.
    /// </summary>
    public float HintTickCount = 0;
    public BoardInfo Info;
    public float LastRotationTickCount = 0;
    public BoardObjectives Objectives = null;
    /// <summary>
    /// Set by FezMovimentoValido and consumed in FixedUpdate once the board has been still for more
    /// than half a second, so growth happens at most once per valid move.
    /// </summary>
    public bool NeedGrowThings = false;
    public bool GrowThingsCheckFromLeft = false;
    public BoardStatistics Statistics = null;
    public Token TokenEmFoco = null;
    public Token TokenMouseOver = null;
    public bool SpawnActive = true;
    /// <summary>
    /// Starts at bsShowing; isPlaying treats both bsPlaying and bsCompletedWaitFinish as active, so
    /// falling and matching continue while completion is being wrapped up.
    /// </summary>
    public BoardStatus Status = BoardStatus.bsShowing;
    public List<Token> TokensSelecionados = new List<Token>();
    public List<Token> ChestList = new List<Token>();

    /// <summary>
    /// Indexed [column, row] and sized TotalColunas by TotalLinhas in NewBoard; rows grow downward,
    /// since tokens fall from row r to r + 1.
    /// </summary>
    public BoardTab[,] Tabs {
        get;
        set;
    }

    /// <summary>
    /// Pass-through to the public _Background field; reading or writing either one touches the same
    /// string.
    /// </summary>
    public string Background {
        get {
            return _Background;
        }
        set {
            _Background = value;
        }
    }

    public string _Background = string.Empty;
    private Token _tokenSelecionado = null;
    /// <summary>
    /// The setter plays the click sound on every assignment, including null, so clearing the
    /// selection in FixedUpdate is audible too.
    /// </summary>
    public Token TokenSelecionado {
        get {
            return _tokenSelecionado;
        }
        set {
            _tokenSelecionado = value;
            MasterAudio.PlaySound("sfx-token-click");
        }
    }

    /// <summary>
    /// Filled in Awake from transform.
    /// </summary>
    public Transform cachedTransform = null;

    /// <summary>
    /// PodeRotacionar compares only the z components of currentRotation and desiredRotation.
    /// </summary>
    public Vector3 currentRotation = new Vector3(0, 0, 0);
    public Vector3 desiredRotation = new Vector3(0, 0, 0);
    public float RotationSpeed = 150;
    public GameObject[] taskButtons;

    /// <summary>
    /// Runs after serialized fields are loaded, so Info must already be assigned here.
    /// SpawnLevelItemMinSpawn is forced to 10, which replaces both its initializer value of 4 and
    /// any inspector value.
    /// </summary>
    public void Awake() {
        board = this;
        // Each board starts with an empty token-name list. HideObstacles later picks random
        // entries from it, so something has to fill it first.
        Info.AvailableTokens = new List<string>();
        Statistics = new BoardStatistics();
        cachedTransform = transform;
        SpawnLevelItemMinSpawn = 10;
    }

    /// <summary>
    /// Only the editor path loads its background here; in normal play LoadBackground must be called
    /// by other code.
    /// </summary>
    void Start () {
        if (EditorMode) {
            LoadBackground();
        }
        
	    // TokenList is emptied once at Start, so tokens registered on it before this point are
	    // dropped.
	    TokenList.Clear();
    }

    /// <summary>
    /// Replaces whatever is under the background camera with the prefab named by Info.Background.
    /// </summary>
    public void LoadBackground() {
        // DestroyImmediate removes the child at once, so childCount falls on each pass and the
        // loop ends; a deferred Destroy would leave childCount unchanged and the loop would never
        // finish.
        while (CameraBackground.transform.childCount > 0) {
            DestroyImmediate(CameraBackground.transform.GetChild(0).gameObject);
        }
        // The resource path is "Prefabs/Backgrounds/bk" followed by Info.Background, for example
        // "Prefabs/Backgrounds/bk3" for a value of "3". If that prefab does not exist,
        // Resources.Load returns null and this line cannot produce an object.
        GameObject bg = Instantiate(Resources.Load("Prefabs/Backgrounds/bk" + Info.Background)) as GameObject;
        // The parent is set before the position, so Vector3.zero is applied as a world position
        // after reparenting.
        bg.transform.parent = CameraBackground.transform;
        bg.transform.position = Vector3.zero;
    }

    public float LastSpawnTickCount = 0;
    
    public bool CanMoveDiagonal = false;
    public bool CanMoveWithoutMatch = false;
    public bool CanMoveAnyToken = false;
    public bool ExtraTokenReward = false;
    
    [Header("Runtime")]
    public float LastMovementTickCount = 0;
    /// <summary>
    /// Seconds the board has been still. FazShuffle sets it to -3, and Update sets it to 0 when the
    /// board turns out not to be fully still.
    /// </summary>
    public float ParadoTickCount = 0;
    /// <summary>
    /// Grows only while ParadoTickCount is above 0.2 and no dialog or UI block is active. Passing 2
    /// triggers the no-valid-move check, after which it goes back to 0.
    /// </summary>
    public float CheckNoMoreMoves = 0;
    public List<Token> GrowThingsList = new List<Token>();
    public float BasicTickCount = 4;
    public float FullTickCount = 7;
    /// <summary>
    /// Emptied in Start. Hints, the stillness test, thing growth and obstacle hiding all iterate
    /// this list.
    /// </summary>
    public List<Token> TokenList = new List<Token>();

    /// <summary>
    /// Set only for the duration of FazShuffle; while it is true, the no-move check in Update is
    /// skipped.
    /// </summary>
    private bool FazendoShuffle = false;
    /// <summary>
    /// Grace countdown in seconds before the automatic shuffle. It is restored to 0.3 after each
    /// shuffle and whenever a valid move is found.
    /// </summary>
    public float WaitUntilShowNoMoreMoves = 0.3f;
    /// <summary>
    /// Once it exceeds 3 seconds, the bonus multiplier is put back to 1 and this counter restarts.
    /// </summary>
    public float BonusMultiplierTickCount = 0;

    /// <summary>
    /// Per-frame timers and state transitions; movement and matching themselves run in FixedUpdate.
    /// </summary>
    void Update() {
        // In cheat mode, holding H shows a hint on every frame.
        if (Main.main.MainConfig.CheatMode && Input.GetKey("h")) {
            ShowHint();
        }
        LastMovementTickCount += Time.deltaTime;
	    board.ParadoTickCount += Time.deltaTime;
        BonusMultiplierTickCount += Time.deltaTime;
        // For example, if nothing resets this counter, the multiplier returns to 1 at 3 s, 6 s, 9
        // s and so on.
        if (BonusMultiplierTickCount > 3) {
            Statistics.BonusMultiplier = 1;
            BonusMultiplierTickCount = 0;
        }

        //Gameplay
        if (board.Status == BoardStatus.bsPlaying) {
            // Chain arrows are refreshed only while the status is exactly bsPlaying, not during
            // bsCompletedWaitFinish.
            VerificaArrowChain();
        }
        if (isPlaying()) {
            LastSpawnTickCount += Time.deltaTime;
            //Para counts.
            if (Status == BoardStatus.bsPlaying && Dialogs.Modals.Count == 0 && Main.main.BlockedUITickCount <= 0) {
                HintTickCount += Time.deltaTime;
                // A stillness time of 0.2 s or less means something moved very recently, so the
                // no-move counter starts over.
                if (ParadoTickCount <= .2f) {
                    CheckNoMoreMoves = 0;
                } else {
                    CheckNoMoreMoves += Time.deltaTime;
                }
                Statistics.TimePlaying += Time.deltaTime;
            }
            // The automatic hint is suppressed in chain mode.
            if (HintTickCount > 10 && !board.ChainMode) {
                ShowHint();
                HintTickCount = 0;
            }
            // Every condition must hold together: more than 2 s counted toward no-moves, more than
            // 0.5 s still, no shuffle running, more than 5 s of play, no UI block and at least 2 s
            // since the last movement. The 5 s rule keeps the check from firing right after the
            // level opens.
            if (CheckNoMoreMoves > 2 && ParadoTickCount > 0.5f && !FazendoShuffle && Statistics.TimePlaying > 5 && Main.main.BlockedUITickCount <= 0 && LastMovementTickCount >= 2) {
                // If any token is still settling, the stillness time is reset and the frame ends
                // early, which also skips the completion checks for this frame.
                if (EstaTudoRealmenteParado()) {
                    // ShowHint(true) only searches for a move and draws no arrow; false means no
                    // valid move was found.
                    if (!ShowHint(true)) {
                        // Each pass through this check subtracts one frame's delta, and the
                        // shuffle fires once the total reaches zero.
                        WaitUntilShowNoMoreMoves -= Time.deltaTime;
                        if (WaitUntilShowNoMoreMoves <= 0) {
                            LevelInterface.instance.FazShuffle(0);

                            // The label starts at zero scale, grows to full size over 1 s with an
                            // OutBack ease, then after a 3 s delay shrinks back over 1 s. The two
                            // scale tweens do not overlap because the first ends at 1 s. The label
                            // is deactivated when the shrink completes.
                            LevelInterface.instance.labelNoValidMoves.gameObject.SetActive(true);
                            LevelInterface.instance.labelNoValidMoves.transform.localScale = new Vector3(0, 0, 1);
                            LevelInterface.instance.labelNoValidMoves.transform.DOScale(Vector3.one, 1).SetEase(Ease.OutBack);
                            LevelInterface.instance.labelNoValidMoves.transform.DOScale(new Vector3(0, 0, 1), 1).SetEase(Ease.InBack).SetDelay(3).OnComplete(delegate () {
                                LevelInterface.instance.labelNoValidMoves.gameObject.SetActive(false);
                            });

                            WaitUntilShowNoMoreMoves = 0.3f;
                        }
                    } else {
                        WaitUntilShowNoMoreMoves = 0.3f;
                    }
                    // Reset after every check, so the next check needs another 2 s of
                    // accumulation.
                    CheckNoMoreMoves = 0;
                } else {
                    ParadoTickCount = 0;
                    return;
                }
            }
            // Requiring bsPlaying makes this transition happen only once. A non-null
            // ChestsAnimating holds completion back until the chest animation reference is
            // cleared.
            if (Objectives.Completed() && Status == BoardStatus.bsPlaying && !ChestsAnimating) {
                Status = BoardStatus.bsCompletedWaitFinish;
                // Records the remaining and used move counts at the moment of completion, before
                // any bonus conversion spends the leftover moves.
                JustCompletedEvents();
            }
        }

        if (Status == BoardStatus.bsCompletedWaitFinish) {
            // Only in challenge mode, only once per level through GerouPowerUpsLevelCompleted, and
            // only when moves remain. If extra moves were bought, the flag is still set but no
            // power-ups are generated.
            if (Main.main.player.SaveData.GameMode == GameMode.gmChallenge && !GerouPowerUpsLevelCompleted && board.Statistics.Movements < board.Info.MovementsLimit) {
                GerouPowerUpsLevelCompleted = true;
                if (!Statistics.BoughtExtraMoves) {
                    StartCoroutine(GenerateBonusPowerUpFromRemainingMovesLevelCompleted());
                }
            }

            // Once the board has been idle for half a second, leftover specials are detonated.
            // Each detonation sets LastMovementTickCount to -1, which pushes back both this check
            // and the one below.
            if (LastMovementTickCount >= 0.5f) {
                StartCoroutine(ExplodePowerUpsFinais());
            }
            // After a full second with no movement the level closes. LevelCompleted changes
            // Status, so this branch does not run again.
            if (LastMovementTickCount >= 1f) {
                LevelCompleted();
            }
        }
    }

    /// <summary>
    /// Advanced only while playing, in fixed steps.
    /// </summary>
    public float LastChestTickCount = 0;
    /// <summary>
    /// Completion waits while this is non-null.
    /// </summary>
    public ChestCompleted ChestsAnimating = null;

    /// <summary>
    /// Falling is settled before matches are evaluated in each physics step, so matches see tokens
    /// after they have moved.
    /// </summary>
    void FixedUpdate() {
        if (isPlaying()) {
            LastChestTickCount += Time.fixedDeltaTime;
            VerificaQuedas();
            VerificaCombinadosCom();
            // A selected token that can no longer be focused is deselected, which also plays the
            // click sound through the setter.
            if (TokenSelecionado != null && !TokenSelecionado.PodeFocar(true)) {
                TokenSelecionado = null;
            }
        }

        // Growth waits until the board has been still for more than half a second after a valid
        // move.
        if (LastMovementTickCount > .5f && NeedGrowThings) {
            GrowThings();
            NeedGrowThings = false;
        }
        
        // Statistics are updated on every physics step, whatever the board status.
        Statistics.Update();
    }

    /// <summary>
    /// Makes one Thing token grow through GrowBlackThing, choosing candidates at random until one
    /// succeeds or none are left.
    /// </summary>
    private void GrowThings() {
        // If the existing list still has a Thing it is reused; otherwise the list is refilled from
        // every Thing on the board.
        bool found = false;
        foreach (Token t in GrowThingsList) {
            if (t.Info.TipoToken == TipoToken.Thing) {
                found = true;
            }
        }
        if (!found) {
            foreach (Token t in TokenList) {
                if (t.Info.TipoToken == TipoToken.Thing) {
                    if (!GrowThingsList.Contains(t)) {
                        GrowThingsList.Add(t);
                    }
                    found = true;
                }
            }
        }

        // Each outer pass draws random entries, dropping nulls and non-Things, until it holds a
        // Thing. If GrowBlackThing succeeds, the method returns and leaves the list for the next
        // call; if it fails, that token is removed and another is drawn. For example, with [A
        // (Thing), B (other)], drawing B removes it, then A is drawn and tried.
        if (found) {
            Token t2 = null;
            while (GrowThingsList.Count > 0) {
                while (GrowThingsList.Count > 0 && (t2 == null || t2.Info.TipoToken != TipoToken.Thing)) {
                    int n = UnityEngine.Random.Range(0, GrowThingsList.Count);
                    t2 = GrowThingsList[n];
                    if (t2 == null || t2.Info.TipoToken != TipoToken.Thing) {
                        GrowThingsList.RemoveAt(n);
                    }
                }
                // The count check matters because the inner loop can empty the list and leave t2
                // holding a non-Thing.
                if (GrowThingsList.Count > 0 && t2.GrowBlackThing()) {
                    return;
                } else {
                    GrowThingsList.Remove(t2);
                    t2 = null;
                }
            }
        }
    }

    /// <summary>
    /// FadeOut sets Status to bsNotCompleted, so that is the value left when this method returns;
    /// either value stops the completion branch in Update.
    /// </summary>
    void LevelCompleted() {
        Status = BoardStatus.bsCompleted;
        LevelInterface.instance.Hide();
        FadeOut();
        MasterAudio.PlaySound("sfx-frame-show", 1f, null, 0.5f);
        MasterAudio.ChangePlaylistByName("Music", "LevelCompleted", true);
        // The completed dialog appears 1.5 s later, sliding in.
        Dialogs.ShowDialog(LevelInterface.instance.formLevelCompleted, 1.5f, ShowDialogEffect.Move);
    }

    /// <summary>
    /// Appends one statistics row to log.csv in the configured save folder by reading the whole
    /// file and writing it back with the new row added.
    /// </summary>
    public void SaveLogIfNecessary() {
        if (Main.main.MainConfig.SaveLogs) {
            string fileName = Path.Combine(Main.main.MainConfig.SaveFolder, "log.csv");
            string data = string.Empty;
            if (File.Exists(fileName)) {
                StreamReader sr = new StreamReader(fileName);
                data = sr.ReadToEnd();
                sr.Close();
            } else {
                // The header row is written only when the file does not exist yet, so it appears
                // once at the top.
                data = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}\r\n", "Level", "Time", "Movements", "Movements Left", "Score", "Stars", "Coins", "Challenge Mode");
            }
            // The row content comes from Statistics.ToExcel; WriteLine then adds a line break
            // after all the data.
            data += Statistics.ToExcel();
            StreamWriter sw = new StreamWriter(fileName);
            sw.WriteLine(data);
            sw.Close();
        }
    }

    /// <summary>
    /// Works in two passes: every tab first recomputes its combination counts, and only then do
    /// tokens with CombinandoComTotal above 1 perform their match. All counts therefore come from
    /// the same board state before any FazCombinacao changes it.
    /// </summary>
    public void VerificaCombinadosCom() {
        for (int col = 0; col < Info.TotalColunas - 1; col++) {
            for (int row = 0; row < Info.TotalLinhas - 1; row++) {
                if (Tabs[col, row] != null) {
                    Tabs[col, row].CheckCombinadosCom();
                }
            }
        }
        for (int col = 0; col < Info.TotalColunas - 1; col++) {
            for (int row = 0; row < Info.TotalLinhas - 1; row++) {
                if (Tabs[col, row] != null) {
                    if (Tabs[col, row].Token != null && Tabs[col, row].Token.CombinandoComTotal > 1) {
                        Tabs[col, row].Token.FazCombinacao();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Must run before any method that indexes Tabs. It returns the old cells and their tokens to
    /// the BoardItems pool, then builds a fresh grid.
    /// </summary>
    public void NewBoard() {
        // Kill all Objects on board
        if (Tabs != null) {
            foreach (BoardTab boardTab in Tabs) {
                // Unity's bool conversion is false for both null and destroyed objects, so missing
                // cells are skipped.
                if (boardTab) {
                    if (boardTab.Token) {
                        PoolManager.Pools["BoardItems"].Despawn(boardTab.Token.transform);
                    }
                    PoolManager.Pools["BoardItems"].Despawn(boardTab.transform);
                }
            }
        }

        // Create Board
        Tabs = new BoardTab[Info.TotalColunas, Info.TotalLinhas];
        for (int c = 0; c < Info.TotalColunas; c++) {
            for (int r = 0; r < Info.TotalLinhas; r++) {
                // Each cell is a pooled "Tab" instance, parented under the board and told its own
                // column and row through Init.
                BoardTab boardTab = PoolManager.Pools["BoardItems"].Spawn("Tab").GetComponent<BoardTab>();
                boardTab.transform.parent = transform;
                boardTab.Init(this, c, r);
                Tabs[c, r] = boardTab;
            }
        }

        // Create Board objectives
        Objectives = new BoardObjectives();
    }

    /// <summary>
    /// Spawns a regular token in each visible cell that holds nothing and is not marked
    /// Emptyatstart.
    /// </summary>
    private void FillWithTokens() {
        for (int col = 0; col < Info.TotalColunas - 1; col++) {
            for (int row = 0; row < Info.TotalLinhas - 1; row++) {
                if (Tabs[col, row].Visible && !Tabs[col, row].TemAlgo(false) && !Tabs[col, row].Emptyatstart) {
                    Tabs[col, row].SpawnToken(false, TipoToken.Token);
                }
            }
        }
    }

    /// <summary>
    /// Coordinates outside the grid return null instead of throwing, so callers can probe
    /// neighbours such as column + 3 freely. A token is returned only when TemAlgo reports
    /// something in the cell; for example, (-1, 0) gives null.
    /// </summary>
    public Token BoardTokenInColunaLinha(int col, int row, bool IgnoraNasceuDoLoading = false) {
        if (col >= 0 && row >= 0 && col <= Info.TotalColunas - 1 && row <= Info.TotalLinhas - 1) {
            if (Tabs[col, row].TemAlgo(IgnoraNasceuDoLoading)) {
                return Tabs[col, row].Token;
            }
        }
        return null;
    }

    /// <summary>
    /// Same bounds rule as above; an out-of-range or empty cell gives false.
    /// </summary>
    public bool CheckTipoTokenInColunaLinha(int col, int row, TipoToken _tipo) {
        if (col >= 0 && row >= 0 && col <= Info.TotalColunas - 1 && row <= Info.TotalLinhas - 1) {
            if (Tabs[col, row].TemAlgo(false)) {
                return Tabs[col, row].Token.Info.TipoToken == _tipo;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the cell even when it is hidden or empty; only out-of-range coordinates give null.
    /// </summary>
    public BoardTab BoardTabinColunaLinha(int col, int row) {
        if (col >= 0 && row >= 0 && col <= Info.TotalColunas - 1 && row <= Info.TotalLinhas - 1) {
            return Tabs[col, row];
        }
        return null;
    }

    /// <summary>
    /// Rerolls token types until no regular token starts a line of three. Each cell is tested as
    /// the end of a triple in four directions. The outer loop repeats full passes until one makes
    /// no change, up to 100 passes through trava. Each cell gets at most 50 reroll attempts, and
    /// going past that leaves the whole method at once.
    /// </summary>
    public void TrocaRepetidos() {
        bool executarNovamente = true;
        int trava = 100;
        while (executarNovamente && trava > 0) {
            trava--;
            executarNovamente = false;
            for (int c = Info.TotalColunas - 1; c >= 0; c--) {
                for (int r = Info.TotalLinhas - 1; r >= 0; r--) {
                    int tentativas = 0;
                    // Hidden cells, cells marked empty at start, empty cells and tokens that came
                    // from loading keep their current types.
                    if (Tabs[c, r].Visible && !Tabs[c, r].Emptyatstart && Tabs[c, r].TemToken() && !Tabs[c, r].Token.NasceuViaLoading) {
                        bool executarNovamenteColuna = false;
                        do {
                            executarNovamenteColuna = false;
                            tentativas++;
                            if (tentativas > 50) {
                                Debug.Log("Mais de 1000 troca de tokens! Erro!");
                                return;
                            }
                            // Neighbours for cell (3, 4): t1 and t2 are (4, 4) and (5, 4), t3 and
                            // t4 are (3, 5) and (3, 6), t5 and t6 are (2, 4) and (1, 4), t7 and t8
                            // are (3, 3) and (3, 2). A token in the middle of a line is caught
                            // when the scan reaches one of the line's end cells.
                            Token t1 = BoardTokenInColunaLinha(c + 1, r);
                            Token t2 = BoardTokenInColunaLinha(c + 2, r);
                            Token t3 = BoardTokenInColunaLinha(c, r + 1);
                            Token t4 = BoardTokenInColunaLinha(c, r + 2);
                            Token t5 = BoardTokenInColunaLinha(c - 1, r);
                            Token t6 = BoardTokenInColunaLinha(c - 2, r);
                            Token t7 = BoardTokenInColunaLinha(c, r - 1);
                            Token t8 = BoardTokenInColunaLinha(c, r - 2);

                            //frente
                            if (TemTokenECombina(Tabs[c, r].Token, new Token[] { t1, t2 })) {
                                Debug.Log(string.Format("{0}/{1} {2} Frente", c, r, Tabs[c, r].Token.TokenID));
                                Tabs[c, r].Token.TrocaTipo();
                                Debug.Log(string.Format("Trocado para {0}", Tabs[c, r].Token.TokenID));
                                // Both flags are set: the cell is rechecked, and another full pass
                                // follows, because the new type can complete a triple with cells
                                // that were already scanned.
                                executarNovamente = true;
                                executarNovamenteColuna = true;
                            }

                            //baixo
                            if (TemTokenECombina(Tabs[c, r].Token, new Token[] { t3, t4 })) {
                                Debug.Log(string.Format("{0}/{1} {2} Baixo", c, r, Tabs[c, r].Token.TokenID));
                                Tabs[c, r].Token.TrocaTipo();
                                Debug.Log(string.Format("Trocado para {0}", Tabs[c, r].Token.TokenID));
                                executarNovamente = true;
                                executarNovamenteColuna = true;
                            };

                            //cima
                            if (TemTokenECombina(Tabs[c, r].Token, new Token[] { t7, t8 })) {
                                Debug.Log(string.Format("{0}/{1} {2} Cima", c, r, Tabs[c, r].Token.TokenID));
                                Tabs[c, r].Token.TrocaTipo();
                                Debug.Log(string.Format("Trocado para {0}", Tabs[c, r].Token.TokenID));
                                executarNovamente = true;
                                executarNovamenteColuna = true;
                            };

                            //tras
                            if (TemTokenECombina(Tabs[c, r].Token, new Token[] { t5, t6 })) {
                                Debug.Log(string.Format("{0}/{1} {2} Traz", c, r, Tabs[c, r].Token.TokenID));
                                Tabs[c, r].Token.TrocaTipo();
                                Debug.Log(string.Format("Trocado para {0}", Tabs[c, r].Token.TokenID));
                                executarNovamente = true;
                                executarNovamenteColuna = true;
                            };
                        } while (executarNovamenteColuna);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True only when every listed neighbour exists, both it and token1 are plain TipoToken.Token,
    /// and the TokenIDs are equal. For example, IDs 2, 2, 2 give true, while 2, 2 and a null
    /// neighbour give false.
    /// </summary>
    private bool TemTokenECombina(Token token1, Token[] tokenslist) {
        bool achou = true;
        foreach (Token t in tokenslist) {
            achou = achou && (t != null && token1.Info.TipoToken == TipoToken.Token && t.Info.TipoToken == TipoToken.Token && token1.TokenID == t.TokenID);
        }
        return achou;
    }

    /// <summary>
    /// Out-of-grid coordinates count as empty, so cells on the edge of the grid treat the outside
    /// as empty space.
    /// </summary>
    private bool EmptyTab(int Acol, int Arow) {
        if (Acol > Info.TotalColunas - 1 || Arow > Info.TotalLinhas - 1 || Acol < 0 || Arow < 0) {
            return true;
        }
        return !Tabs[Acol, Arow].Visible;
    }

    /// <summary>
    /// Out-of-grid coordinates never match. Otherwise it matches either stored border name or the
    /// name of the cell's current sprite.
    /// </summary>
    private bool TemEstaBorda(string ABorda, int Acol, int Arow) {
        if (Acol > Info.TotalColunas - 1 || Arow > Info.TotalLinhas - 1 || Acol < 0 || Arow < 0) {
            return false;
        }
        return Tabs[Acol, Arow].Border1 == ABorda || Tabs[Acol, Arow].TabSprite.CurrentSprite.name == ABorda || Tabs[Acol, Arow].Border2 == ABorda;
    }

    /// <summary>
    /// Runs three passes. The first resets every cell and assigns its base tile, the second gives
    /// hidden cells border names based on which neighbours are visible, and the third marks corner
    /// pieces (Quina1 to Quina4) on hidden cells where two bordered neighbours meet.
    /// </summary>
    public void CreateBorders() {
        string tile = "tile1";
        for (int r = 0; r <= Info.TotalLinhas - 1; r++) {
            for (int c = 0; c <= Info.TotalColunas - 1; c++) {
                // The tile depends only on the running cell count r * TotalColunas + c: an even
                // count gives tile2 and an odd count gives tile1. With an odd column count this
                // makes a checkerboard; with an even count every row repeats the same sequence.
                if (tile == "tile1") {
                    tile = "tile2";
                } else {
                    tile = "tile1";
                }
                Tabs[c, r].Border1 = string.Empty;
                Tabs[c, r].Border2 = string.Empty;
                Tabs[c, r].Quina1 = false;
                Tabs[c, r].Quina2 = false;
                Tabs[c, r].Quina3 = false;
                Tabs[c, r].Quina4 = false;
                Tabs[c, r].border1Sprite.gameObject.SetActive(false);
                Tabs[c, r].border2Sprite.gameObject.SetActive(false);
                // In editor mode, hidden cells show the grid sprite so they can still be seen and
                // edited.
                if (EditorMode && !Tabs[c, r].Visible) {
                    Tabs[c, r].TabSprite.SetSprite("tab_grid");
                } else {
                    Tabs[c, r].TabSprite.SetSprite(tile);
                }
                // The second border's z rotation mirrors the cell's own rotation; a cell at 90
                // degrees gives 270.
                Tabs[c, r].border2Sprite.transform.localEulerAngles = new Vector3(Tabs[c, r].transform.localEulerAngles.x, Tabs[c, r].transform.localEulerAngles.y, 360 - Tabs[c, r].transform.localEulerAngles.z);
            }
        }
        // Later matches overwrite earlier ones, so the last true test wins. For example, with
        // left, below and above visible and right empty, b12 is set first and then replaced by
        // b16.
        for (int c = 0; c <= Info.TotalColunas - 1; c++) {
            for (int r = 0; r <= Info.TotalLinhas - 1; r++) {
                if (Tabs[c, r] != null && EmptyTab(c, r)) {
                    if (!EmptyTab(c - 1, r) && !EmptyTab(c, r + 1) && EmptyTab(c + 1, r)) {
                        Tabs[c, r].Border1 = "b12";
                    }
                    if (EmptyTab(c - 1, r) && !EmptyTab(c, r + 1) && !EmptyTab(c + 1, r)) {
                        Tabs[c, r].Border1 = "b13";
                    }
                    if (!EmptyTab(c, r - 1) && !EmptyTab(c + 1, r) && EmptyTab(c, r + 1)) {
                        Tabs[c, r].Border1 = "b10";
                    }
                    if (!EmptyTab(c, r - 1) && !EmptyTab(c - 1, r) && EmptyTab(c, r + 1)) {
                        Tabs[c, r].Border1 = "b11";
                    }
                    if (!EmptyTab(c - 1, r) && !EmptyTab(c, r + 1) && !EmptyTab(c, r - 1) && EmptyTab(c + 1, r)) {
                        Tabs[c, r].Border1 = "b16";
                    }
                    if (!EmptyTab(c + 1, r) && !EmptyTab(c, r + 1) && !EmptyTab(c, r - 1) && EmptyTab(c - 1, r)) {
                        Tabs[c, r].Border1 = "b17";
                    }
                    if (!EmptyTab(c - 1, r) && !EmptyTab(c, r + 1) && !EmptyTab(c + 1, r) && EmptyTab(c, r - 1)) {
                        Tabs[c, r].Border1 = "b14";
                    }
                    if (!EmptyTab(c - 1, r) && !EmptyTab(c, r - 1) && !EmptyTab(c + 1, r) && EmptyTab(c, r + 1)) {
                        Tabs[c, r].Border1 = "b15";
                    }
                    if (!EmptyTab(c - 1, r) && !EmptyTab(c + 1, r) && !EmptyTab(c, r - 1) && !EmptyTab(c, r + 1)) {
                        Tabs[c, r].Border1 = "b9";
                    }
                    // This else-if chain handles one-cell gaps between two empty sides. For
                    // example, an empty left and right with visible cells above and below gives b1
                    // and a second border of b2.
                    if (EmptyTab(c - 1, r) && EmptyTab(c + 1, r) && !EmptyTab(c, r - 1)) {
                        Tabs[c, r].Border1 = "b1";
                        if (!EmptyTab(c, r + 1)) {
                            Tabs[c, r].Border2 = "b2";
                        }
                    } else if (EmptyTab(c - 1, r) && EmptyTab(c + 1, r) && !EmptyTab(c, r + 1)) {
                        Tabs[c, r].Border1 = "b2";
                        if (!EmptyTab(c, r - 1)) {
                            Tabs[c, r].Border2 = "b1";
                        }
                    } else if (EmptyTab(c, r - 1) && EmptyTab(c, r + 1) && !EmptyTab(c - 1, r)) {
                        Tabs[c, r].Border1 = "b4";
                        if (!EmptyTab(c + 1, r)) {
                            Tabs[c, r].Border2 = "b3";
                        }
                    } else if (EmptyTab(c, r - 1) && EmptyTab(c, r + 1) && !EmptyTab(c + 1, r)) {
                        Tabs[c, r].Border1 = "b3";
                        if (!EmptyTab(c - 1, r)) {
                            Tabs[c, r].Border2 = "b4";
                        }
                    }
                }
            }
        }
        // Corners are placed only on hidden cells. Quina1, for instance, needs the cell below to
        // carry b3, b13, b14 or b17 and the cell to the right to carry b2, b13 or b17.
        for (int c = 0; c <= Info.TotalColunas - 1; c++) {
            for (int r = 0; r <= Info.TotalLinhas - 1; r++) {
                if (!Tabs[c, r].Visible) {
                    if (TemEstaBorda("b3", c, r + 1) ||
                        TemEstaBorda("b13", c, r + 1) ||
                        TemEstaBorda("b14", c, r + 1) ||
                        TemEstaBorda("b17", c, r + 1)) {
                        if (TemEstaBorda("b2", c + 1, r) ||
                            TemEstaBorda("b13", c + 1, r) ||
                            TemEstaBorda("b17", c + 1, r)) {
                            Tabs[c, r].Quina1 = true;
                        }
                    }
                    if (TemEstaBorda("b4", c, r + 1) ||
                        TemEstaBorda("b12", c, r + 1) ||
                        TemEstaBorda("b14", c, r + 1) ||
                        TemEstaBorda("b17", c, r + 1)) {
                        if (TemEstaBorda("b2", c - 1, r) ||
                            TemEstaBorda("b12", c - 1, r) ||
                            TemEstaBorda("b16", c - 1, r)) {
                            Tabs[c, r].Quina4 = true;
                        }
                    }
                    if (TemEstaBorda("b1", c - 1, r) ||
                        TemEstaBorda("b11", c - 1, r) ||
                        TemEstaBorda("b16", c - 1, r)) {
                        if (TemEstaBorda("b4", c, r - 1) ||
                            TemEstaBorda("b11", c, r - 1) ||
                            TemEstaBorda("b15", c, r - 1)) {
                            Tabs[c, r].Quina3 = true;
                        }
                    }
                    if (TemEstaBorda("b1", c + 1, r) ||
                        TemEstaBorda("b10", c + 1, r) ||
                        TemEstaBorda("b17", c + 1, r)) {
                        if (TemEstaBorda("b3", c, r - 1) ||
                            TemEstaBorda("b10", c, r - 1) ||
                            TemEstaBorda("b15", c, r - 1)) {
                            Tabs[c, r].Quina2 = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The outer ring of rows and columns is never touched. Every interior spawn flag is cleared,
    /// then each interior column gets a spawn on its topmost visible interior cell.
    /// </summary>
    private void CreateSpawn() {
        //Primeiro, colocar tudo false
        bool SpawnCriado = false;
        for (int c = 1; c < Info.TotalColunas - 1; c++) {
            for (int l = 1; l < Info.TotalLinhas - 1; l++) {
                Tabs[c, l].Spawn = false;
            }
        }

        for (int c = 1; c < Info.TotalColunas - 1; c++) {
            SpawnCriado = false;
            for (int r = 1; r < Info.TotalLinhas - 1; r++) {
                if (!SpawnCriado && Tabs[c, r].Visible) {
                    // SpawnCriado is set even when the cell is NoSpawn, so a NoSpawn topmost cell
                    // leaves its column without any spawn. For example, if rows 1 and 2 of column
                    // 3 are hidden and row 3 is visible, (3, 3) becomes the spawn.
                    if (!Tabs[c, r].NoSpawn) Tabs[c, r].Spawn = true;
                    SpawnCriado = true;
                }
            }
        }
    }

    /// <summary>
    /// True only when the cell is visible, holds something, and the token passes both PodeCair()
    /// and Info.PodeCair.
    /// </summary>
    private bool TemObjetoPodeCair(int AColuna, int ALinha) {
        bool result = false;
        try {
            if (AColuna <= Info.TotalColunas - 1 && ALinha <= Info.TotalLinhas - 1 && Tabs[AColuna, ALinha] != null) {
                BoardTab AAreaTab = Tabs[AColuna, ALinha];
                result = AAreaTab.Visible;
                result = result && AAreaTab.TemAlgo(false);
                result = result && AAreaTab.Token.PodeCair();
                result = result && AAreaTab.Token.Info.PodeCair;
            }
        } catch {
            Debug.Log(AColuna + " - " + ALinha);
        }
        
        return result;
    }

    /// <summary>
    /// Runs two phases, each repeated until a whole scan moves nothing. Vertical falls come first,
    /// then diagonal slides, so straight refills are preferred. Rows are scanned from the top (0 to
    /// TotalLinhas - 3) and columns from the right down to 1.
    /// </summary>
    private void VerificaQuedas() {
        bool executarNovamente = true;

        while (executarNovamente) {
            executarNovamente = false;

            for (int r = 0; r < Info.TotalLinhas - 2; r++) {
                
                for (int c = Info.TotalColunas - 1; c > 0; c--) {
                    if (TemObjetoPodeCair(c, r)) {
                        // A chest can drop over hidden cells into the first cell below them that
                        // accepts it. The longest gap, four hidden cells, is tested first, then
                        // three, two and one. For example, a chest at (2, 1) with rows 2 and 3
                        // hidden and row 4 accepting lands at (2, 4).
                        if (Tabs[c, r].Token.Info.TipoToken == TipoToken.Chest &&
                            BoardTabinColunaLinha(c, r + 1) != null && !BoardTabinColunaLinha(c, r + 1).Visible &&
                            BoardTabinColunaLinha(c, r + 2) != null && !BoardTabinColunaLinha(c, r + 2).Visible &&
                            BoardTabinColunaLinha(c, r + 3) != null && !BoardTabinColunaLinha(c, r + 3).Visible &&
                            BoardTabinColunaLinha(c, r + 4) != null && !BoardTabinColunaLinha(c, r + 4).Visible &&
                            BoardTabinColunaLinha(c, r + 5) != null && Tabs[c, r + 5].PodeCairAqui()
                            ) {
                                DerrubaObjeto(Tabs[c, r].Token, c, r + 5);
                                executarNovamente = true;
                                // Each drop leaves the column loop and asks the while loop for
                                // another full scan, because the drop changes which cells are
                                // free.
                                break;
                        }
                        if (Tabs[c, r].Token.Info.TipoToken == TipoToken.Chest &&
                            BoardTabinColunaLinha(c, r + 1) != null && !BoardTabinColunaLinha(c, r + 1).Visible &&
                            BoardTabinColunaLinha(c, r + 2) != null && !BoardTabinColunaLinha(c, r + 2).Visible &&
                            BoardTabinColunaLinha(c, r + 3) != null && !BoardTabinColunaLinha(c, r + 3).Visible &&
                            BoardTabinColunaLinha(c, r + 4) != null && Tabs[c, r + 4].PodeCairAqui()
                            ) {
                            DerrubaObjeto(Tabs[c, r].Token, c, r + 4);
                            executarNovamente = true;
                            break;
                        }
                        if (Tabs[c, r].Token.Info.TipoToken == TipoToken.Chest &&
                            BoardTabinColunaLinha(c, r + 1) != null && !BoardTabinColunaLinha(c, r + 1).Visible &&
                            BoardTabinColunaLinha(c, r + 2) != null && !BoardTabinColunaLinha(c, r + 2).Visible &&
                            BoardTabinColunaLinha(c, r + 3) != null && Tabs[c, r + 3].PodeCairAqui()
                            ) {
                            DerrubaObjeto(Tabs[c, r].Token, c, r + 3);
                            executarNovamente = true;
                            break;
                        }
                        if (Tabs[c, r].Token.Info.TipoToken == TipoToken.Chest &&
                            BoardTabinColunaLinha(c, r + 1) != null && !BoardTabinColunaLinha(c, r + 1).Visible &&
                            BoardTabinColunaLinha(c, r + 2) != null && Tabs[c, r + 2].PodeCairAqui()
                            ) {
                            DerrubaObjeto(Tabs[c, r].Token, c, r + 2);
                            executarNovamente = true;
                            break;
                        }

                        // Runs once, for rn = r + 1, so an ordinary token falls only into the cell
                        // directly below; longer drops build up over repeated scans.
                        for (int rn = r + 1; rn <= r + 1; rn++) {
                            if (Tabs[c, rn].PodeCairAqui()) {
                                DerrubaObjeto(Tabs[c, r].Token, c, r + 1);
                                executarNovamente = true;
                                break;
                            } else {
                                if (Tabs[c, rn].Visible && !Tabs[c, rn].TemObjectoPodePular()) {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        executarNovamente = true;

        while (executarNovamente) {
            executarNovamente = false;

            for (int r = 0; r < Info.TotalLinhas - 2; r++) {
                
                for (int c = Info.TotalColunas - 1; c > 0; c--) {
                    // A token slides diagonally only when nothing can still fall into the empty
                    // cell above it from its own column.
                    if (TemObjetoPodeCair(c, r) && !(TemAlgoPodeCairDeCima(c, r))) {
                        // Down-left is tried before down-right, and the target must both accept a
                        // falling token and allow side slides.
                        if (Tabs[c - 1, r + 1].PodeCairAqui() && Tabs[c - 1, r + 1].PodeReceberEscorrendoLaterais()) {
                            if (Tabs[c, r].Token == null || Tabs[c, r].Token.NaPosicaoAnexado()) {
                                DerrubaObjeto(Tabs[c, r].Token, c - 1, r + 1);
                                executarNovamente = true;
                                break;
                            }
                        }

                        if (Tabs[c + 1, r + 1].PodeCairAqui() && Tabs[c + 1, r + 1].PodeReceberEscorrendoLaterais()) {
                            if (Tabs[c, r].Token == null || Tabs[c, r].Token.NaPosicaoAnexado()) {
                                DerrubaObjeto(Tabs[c, r].Token, c + 1, r + 1);
                                executarNovamente = true;
                                break;
                            }

                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks up the column above the given cell to see whether something could still come straight
    /// down. It returns false at once if the cell directly above is off-grid, hidden or occupied.
    /// Walking upward to row 1, a hidden or missing cell, or a token that cannot fall, is held by a
    /// PresoPattern or is Blocked, gives false. A falling token or a spawn cell gives true, and
    /// running past row 1 also gives true.
    /// </summary>
    private bool TemAlgoPodeCairDeCima(int coluna, int linha) {
        BoardTab tab = BoardTabinColunaLinha(coluna, linha - 1);
        if (tab == null || !tab.Visible || tab.Token != null) {
            return false;
        }
        for (int r = linha - 1; r >= 1; r--) {
            tab = BoardTabinColunaLinha(coluna, r);
            if (!tab) {
                return false;
            }
            if (!tab.Visible) {
                return false;
            }
            if (tab.Token) {
                if (!tab.Token.Info.PodeCair || tab.Token.PresoPattern != string.Empty || tab.Token.Blocked) {
                    return false;
                }
            }
            if (tab.Token) {
                return true;
            }
            if (tab.Spawn) {
                return true;
            }
        }
        return true;
    }

    /// <summary>
    /// A null token is ignored; otherwise the token moves itself through Derruba.
    /// </summary>
    private void DerrubaObjeto(Token AToken, int Col, int Row) {
        if (AToken != null) {
            AToken.Derruba(Col, Row);
        }
    }

    /// <summary>
    /// Gives exactly the same answer as TemObjetoPodeCair for the same cell.
    /// </summary>
    private bool TemObjetoPodeEscorrerLaterais(int AColuna, int ALinha) {
        return TemObjetoPodeCair(AColuna, ALinha);
    }

    public bool PodeRotacionar() {
        // Uses Mathf.Approximately, so tiny float differences still count as settled.
        return Mathf.Approximately(desiredRotation.z, currentRotation.z);
    }

    public bool isPlaying() {
        return Status == BoardStatus.bsPlaying || Status == BoardStatus.bsCompletedWaitFinish;
    }

    /// <summary>
    /// Collects every token that can fall, reorders them with the Shuffle extension seeded with
    /// whole seconds of Time.time, and drops the first PorcentagemTokensToRemove share. The rest
    /// are then swapped in random pairs through FazShuffleCom. For example, 20 tokens with 0.25
    /// drops 5, and the remaining 15 form 7 swaps with one token left where it is.
    /// </summary>
    public void FazShuffle(float PorcentagemTokensToRemove) {
        FazendoShuffle = true;
        List<Token> tokens = new List<Token>();
        Statistics.Shuffle++;
        // Both counters are set negative, so the automatic no-move check has to count back up
        // before it can fire again.
        CheckNoMoreMoves = -5;
        ParadoTickCount = -3;
        for (int c = Info.TotalColunas - 1; c >= 0; c--) {
            for (int r = Info.TotalLinhas - 1; r >= 0; r--) {
                if (Tabs[c, r].TemAlgo(false) && Tabs[c, r].Token.PodeCair()) {
                    tokens.Add(Tabs[c, r].Token);
                }
            }
        }
        tokens.Shuffle(new System.Random((int)Time.time));
        tokens.RemoveRange(0, (int)(tokens.Count * PorcentagemTokensToRemove));
        // Draws two random indices; the same token drawn twice is simply redrawn. The loop ends
        // with zero or one token left.
        while (tokens.Count > 1) {
            Token t1 = tokens[UnityEngine.Random.Range(0, tokens.Count)];
            Token t2 = tokens[UnityEngine.Random.Range(0, tokens.Count)];
            if (t1 != t2) {
                tokens.Remove(t1);
                tokens.Remove(t2);
                t1.FazShuffleCom(t2);
            }
        }
        FazendoShuffle = false;
    }

    /// <summary>
    /// Returns true for the first focusable token that could make a match by swapping with a
    /// neighbour, and, unless OnlyCheck is set, points the hint arrow from that token. Right and
    /// left each test four patterns: straight ahead two cells beyond, and the neighbour's column or
    /// row paired as +1/+2, -1/+1 and -1/-2. Up tests three patterns along row - 1. Down tests
    /// three along row + 1 plus the straight r + 2 and r + 3 case. Tokens are visited in TokenList
    /// order.
    /// </summary>
    public bool ShowHint(bool OnlyCheck = false) {
        foreach (Token t in board.TokenList) {
            if (t == null) continue;
            if (!t.PodeFocar(true)) continue;

            //---- Tokens para mover para direita.
            if (TemAlgoLivraParaMover(BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha)) && t.CombinaCom(BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 2, t.AnexadoEm.Linha), BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 3, t.AnexadoEm.Linha))) {
                if (!OnlyCheck) LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right, t.transform.position);
                return true;
            }
            if (BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha) != null && BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha).PodeFocar(true) && t.CombinaCom(BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha + 1), BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha + 2))) {
                if (!OnlyCheck) LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right, t.transform.position);
                return true;
            }
            if (BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha) != null && BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha).PodeFocar(true) && t.CombinaCom(BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha + 1))) {
                if (!OnlyCheck) LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right, t.transform.position);
                return true;
            }
            if (BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha) != null && BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha).PodeFocar(true) && t.CombinaCom(BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha - 2))) {
                if (!OnlyCheck) LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right, t.transform.position);
                return true;
            }
            
            //---- Tokens para mover para esquerda.
            if (TemAlgoLivraParaMover(BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha)) && t.CombinaCom(BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 2, t.AnexadoEm.Linha), BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 3, t.AnexadoEm.Linha))) {
                if (!OnlyCheck) LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, t.transform.position);
                return true;
            }
            if (BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha) != null && BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha).PodeFocar(true) && t.CombinaCom(BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha + 1), BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha + 2))) {
                if (!OnlyCheck) LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, t.transform.position);
                return true;
            }
            if (BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha) != null && BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha).PodeFocar(true) && t.CombinaCom(BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha - 2))) {
                if (!OnlyCheck) LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, t.transform.position);
                return true;
            }
            if (BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha) != null && BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha).PodeFocar(true) && t.CombinaCom(BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha + 1))) {
                if (!OnlyCheck) LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, t.transform.position);
                return true;
            }
            
            //---- Tokens para mover para cima.
            if (BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha - 1) != null && BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha - 1).PodeFocar(true) && t.CombinaCom(BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 2, t.AnexadoEm.Linha - 1))) {
                if (!OnlyCheck) LevelInterface.instance.HintArrow.Show(HintArrowDirection.Up, t.transform.position);
                return true;
            }
            if (BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha - 1) != null && BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha - 1).PodeFocar(true) && t.CombinaCom(BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha - 1))) {
                if (!OnlyCheck) LevelInterface.instance.HintArrow.Show(HintArrowDirection.Up, t.transform.position);
                return true;
            }
            if (BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha - 1) != null && BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha - 1).PodeFocar(true) && t.CombinaCom(BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 2, t.AnexadoEm.Linha - 1))) {
                if (!OnlyCheck) LevelInterface.instance.HintArrow.Show(HintArrowDirection.Up, t.transform.position);
                return true;
            }

            //---- Tokens para mover para baixo.
            if (BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha + 1) != null && BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha + 1).PodeFocar(true) && t.CombinaCom(BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha + 1), BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 2, t.AnexadoEm.Linha + 1))) {
                if (!OnlyCheck) LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, t.transform.position);
                return true;
            }
            if (BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha + 1) != null && BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha + 1).PodeFocar(true) && t.CombinaCom(BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha + 1), BoardTokenInColunaLinha(t.AnexadoEm.Coluna + 1, t.AnexadoEm.Linha + 1))) {
                if (!OnlyCheck) LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, t.transform.position);
                return true;
            }
            if (BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha + 1) != null && BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha + 1).PodeFocar(true) && t.CombinaCom(BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 1, t.AnexadoEm.Linha + 1), BoardTokenInColunaLinha(t.AnexadoEm.Coluna - 2, t.AnexadoEm.Linha + 1))) {
                if (!OnlyCheck) LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, t.transform.position);
                return true;
            }
            if (BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha + 1) != null && BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha + 1).PodeFocar(true) && t.CombinaCom(BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha + 2), BoardTokenInColunaLinha(t.AnexadoEm.Coluna, t.AnexadoEm.Linha + 3))) {
                if (!OnlyCheck) LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, t.transform.position);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Requires a present token that can fall and has no PresoPattern. When
    /// MostrandoHintVeioLoading is set, only tokens that came from loading qualify.
    /// </summary>
    private bool TemAlgoLivraParaMover(Token boardTokenInColunaLinha) {
        return boardTokenInColunaLinha && boardTokenInColunaLinha.Info.PodeCair && boardTokenInColunaLinha.PresoPattern == string.Empty && (!MostrandoHintVeioLoading || boardTokenInColunaLinha.NasceuViaLoading);
    }

    /// <summary>
    /// Only cells that are visible or carry a border or corner fade in. The delay is the distance
    /// from (1, 7) divided by 10; for example, cell (4, 3) is 5 away and starts after 0.5.
    /// </summary>
    public void FadeIn() {
        MasterAudio.PlaySound("sfx-board-show");
        BoardCamera.enabled = true;
        foreach (BoardTab tab in Tabs) {
            if (tab.Visible || tab.Border1 != string.Empty || tab.Border2 != string.Empty || tab.Quina1 || tab.Quina2 || tab.Quina3 || tab.Quina4) tab.FadeIn(
                Vector2.Distance(new Vector2(tab.Coluna, tab.Linha), new Vector2(1, 7)) / 10
            );
        }
    }
    /// <summary>
    /// Sets the status to bsNotCompleted before fading. The delay is measured from (TotalColunas,
    /// 7); with 9 columns, cell (9, 7) starts at once and cell (1, 7) after 0.8.
    /// </summary>
    public void FadeOut() {
        Status = BoardStatus.bsNotCompleted;
        foreach (BoardTab tab in Tabs) {
            if (tab.Visible || tab.Border1 != string.Empty || tab.Border2 != string.Empty || tab.Quina1 || tab.Quina2 || tab.Quina3 || tab.Quina4) tab.FadeOut(
                Vector2.Distance(new Vector2(tab.Coluna, tab.Linha), new Vector2(Info.TotalColunas, 7)) / 10
            );
        }
    }

    /// <summary>
    /// Status becomes bsPlaying before the rerolls. TrocaRepetidos runs twice, so a second round of
    /// passes follows even after the first one stops at its limits.
    /// </summary>
    public void StartGame() {
        Status = BoardStatus.bsPlaying;
        MasterAudio.PlaySound("sfx_menu_in");
        // Se foi recarregado com posições antigas, trocar!
        TrocaRepetidos();
        TrocaRepetidos();
        LevelInterface.instance.Show();
    }

    /// <summary>
    /// Ordered tokens of the current chain; VerificaArrowChain draws an arrow from each one to the
    /// next.
    /// </summary>
    public List<Token> ChainList = new List<Token>();
    public bool ChainMode = false;

    /// <summary>
    /// Spawn cells must be chosen before filling, and both steps need the grid from NewBoard.
    /// </summary>
    public void StartBoard() {
        Statistics.Update();
        CreateSpawn();
        FillWithTokens();
    }

    /// <summary>
    /// Completes the level straight away, then counts each unfinished level item of the current
    /// level as found once. The inner loop's break lets it run at most once per item.
    /// </summary>
    public void Skip() {
        Status = BoardStatus.bsCompletedWaitFinish;
        JustCompletedEvents();
        foreach (LevelItem levelitem in Main.main.player.SaveData.LevelItems) {
            if (levelitem.Level == Main.main.player.SaveData.Level) {
                while (levelitem.QtdeFound < levelitem.Qtde) {
                    levelitem.QtdeFound++;
                    Main.main.player.LevelItemFound(levelitem.ItemName);
                    break;
                }
            }
        }
    }

    public Token RandomToken() {
        return Token.RandomToken();
    }

    /// <summary>
    /// Time-match mode always has moves. Otherwise the limit must exceed the moves used; with a
    /// limit of 20 and 20 used, the result is false.
    /// </summary>
    public bool HaveMovementsAvailable() {
        return Main.main.player.SaveData.GameMode == GameMode.gmTimeMatch || board.Info.MovementsLimit - board.Statistics.Movements > 0;
    }

    /// <summary>
    /// Each valid move adds one to the move count and schedules thing growth.
    /// </summary>
    public void FezMovimentoValido() {
        NeedGrowThings = true;
        Statistics.Movements++;
    }

    /// <summary>
    /// Returns false as soon as any token that is allowed to fall, has no PresoPattern and is not a
    /// chest reports PodeCair() as false. An empty TokenList gives true.
    /// </summary>
    public bool EstaTudoRealmenteParado() {
        bool result = true;
        for (int i = board.TokenList.Count - 1; i >= 0; i--) {
            Token t = board.TokenList[i];
            if (t.Info.PodeCair && t.PresoPattern == string.Empty && t.Info.TipoToken != TipoToken.Chest && !t.PodeCair()) {
                result = false;
                break;
            }
        }
        return result;
    }

    public bool ShowingHelpSwapMode;
    /// <summary>
    /// When true, the straight hint patterns only count tokens that came from loading.
    /// </summary>
    public bool MostrandoHintVeioLoading = false;

    public bool UsingArrow;
    public tk2dSprite Arrow1;
    public tk2dSprite Arrow2;

    /// <summary>
    /// Linear search by name; the first match is returned, or null when none matches.
    /// </summary>
    public Sprite getLevelItemSprite(string itemName) {
        foreach (Sprite sprite in LevelItemsSprites) {
            if (sprite.name == itemName) {
                return sprite;
            }
        }
        return null;
    }
    
    /// <summary>
    /// For example, a limit of 25 with 18 moves used records 7 left and 18 used.
    /// </summary>
    private void JustCompletedEvents() {
        Statistics.MovementsLeftOnLevelCompleted = Info.MovementsLimit - Statistics.Movements;
        Statistics.MovementsOnLevelCompleted = Statistics.Movements;
    }

    private bool GerouPowerUpsLevelCompleted = false;
    /// <summary>
    /// Converts each remaining move into a power-up on a random regular token. It first shows a
    /// score of 500 per move left, so 7 moves show 3500. LastMovementTickCount is kept at 0
    /// throughout, which holds off the final explosions and the completed dialog in Update until
    /// the moves run out.
    /// </summary>
    public IEnumerator GenerateBonusPowerUpFromRemainingMovesLevelCompleted() {
        LastMovementTickCount = 0;

        if (!Statistics.BoughtExtraMoves) {
            ScoreEffect.Spawn((board.Info.MovementsLimit - board.Statistics.Movements) * 500, LevelInterface.instance.MovesInterface.transform.position);
        }
        
        while (board.Statistics.Movements < board.Info.MovementsLimit) {
            LastMovementTickCount = 0;
            BonusPowerUp PowerUp = PoolManager.Pools["BoardItems"].Spawn("BonusPowerUp", LevelInterface.instance.MovesInterface.transform.position, Quaternion.identity).GetComponent<BonusPowerUp>();
            Token TokenToTurn = RandomToken();
            int Tentativas = 0;
            // Retries up to 10 times for a regular token that is not blocked, appearing or
            // falling. After that, the last draw is used whenever it is non-null, even if it fails
            // these tests.
            while ((TokenToTurn == null || TokenToTurn.Blocked || TokenToTurn.Aparecendo || TokenToTurn.Caindo || TokenToTurn.Info.TipoToken != TipoToken.Token) && Tentativas < 10) {
                TokenToTurn = RandomToken();
                Tentativas++;
            }

            if (TokenToTurn) {
                TokenToTurn.SetBlocked("Bonus PowerUp");
                // Random.Range with ints excludes the upper bound, so Qual is 0 to 4. Cases 0 and
                // 1 both give OnboardPowerUp01, a 2 in 5 chance, and each other type has 1 in 5.
                int Qual = UnityEngine.Random.Range(0, 5);
                TipoToken Spawn = TipoToken.OnboardPowerUp01;
                switch (Qual) {
                    case 0:
                    case 1: {
                            Spawn = TipoToken.OnboardPowerUp01;
                            PowerUp.GetComponent<tk2dSprite>().SetSprite("onboard_powerup_01");
                            break;
                        }
                    case 2: {
                            Spawn = TipoToken.OnboardPowerUp02a;
                            PowerUp.GetComponent<tk2dSprite>().SetSprite("onboard_powerup_02a");
                            break;
                        }
                    case 3: {
                            Spawn = TipoToken.OnboardPowerUp02b;
                            PowerUp.GetComponent<tk2dSprite>().SetSprite("onboard_powerup_02b");
                            break;
                        }
                    case 4: {
                            Spawn = TipoToken.OnboardPowerUp03;
                            PowerUp.GetComponent<tk2dSprite>().SetSprite("onboard_powerup_03");
                            break;
                        }
                }
                PowerUp.Animate(TokenToTurn, Spawn);
            } else {
                PoolManager.Pools["BoardItems"].Despawn(PowerUp.transform);
            }

            // A move is spent whether or not a token was found, so the loop always ends. The 0.15
            // s pause happens only after a real conversion.
            board.Statistics.Movements++;
            board.LastMovementTickCount = 0;
            if (TokenToTurn) yield return new WaitForSeconds(.15f);
        }

        board.LastMovementTickCount = 0;
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Kills every token whose type is at or after Specials_Coringa in the enum order, unless it is
    /// blocked or already dying, 0.05 s apart. Setting LastMovementTickCount to -1 means
    /// LevelCompleted needs at least 2 s of calm after the last explosion.
    /// </summary>
    private IEnumerator ExplodePowerUpsFinais() {
        foreach(var Tab in Tabs) {
            if (Tab.Token && Tab.Token.Info.TipoToken >= TipoToken.Specials_Coringa &&
                !Tab.Token.Blocked && !Tab.Token.Morrendo) {
                Tab.Token.Mata(1, true);
                LastMovementTickCount = -1;
                yield return new WaitForSeconds(.05f);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Hides PresoSprite overlays, and dresses tokens whose type lies from Thing_01 to Schop_02 in
    /// enum order as random ordinary tokens. AvailableTokens needs at least one entry for the
    /// random pick.
    /// </summary>
    public void HideObstacles() {
        foreach (Token t in TokenList) {
            if (t.PresoPattern != string.Empty) {
                t.PresoSprite.gameObject.SetActive(false);
            }
            if (t.Info.TipoToken >= TipoToken.Thing_01 && t.Info.TipoToken <= TipoToken.Schop_02) {
                t.tokenSprite.GetComponent<MeshRenderer>().enabled = false;
                t.FakeToken.gameObject.SetActive(true);
                t.FakeToken.SetSprite(Board.board.Info.AvailableTokens[UnityEngine.Random.Range(0, Board.board.Info.AvailableTokens.Count)]);
            }
        }
    }

    /// <summary>
    /// Undoes HideObstacles. Overlays fade from alpha 0 to 1 over one second, and each revealed
    /// token plays a burn sound and a fire_burn effect that goes back to the pool after 3 seconds.
    /// </summary>
    public void ShowObstacles() {
        foreach (Token t in TokenList) {
            if (t.PresoPattern != string.Empty) {
                t.PresoSprite.gameObject.SetActive(true);
                t.PresoSprite.color = new Color(1, 1, 1, 0);
                t.PresoSprite.DOFade(1, 1);
                MasterAudio.PlaySound("sfx_fireburn");
                PoolManager.Pools["BoardItems"].Despawn(PoolManager.Pools["BoardItems"].Spawn("fire_burn", t.transform.position, Quaternion.identity), 3);
            }
            if (t.Info.TipoToken >= TipoToken.Thing_01 && t.Info.TipoToken <= TipoToken.Schop_02) {
                t.tokenSprite.GetComponent<MeshRenderer>().enabled = true;
                t.FakeToken.gameObject.SetActive(false);
                MasterAudio.PlaySound("sfx_fireburn");
                PoolManager.Pools["BoardItems"].Despawn(PoolManager.Pools["BoardItems"].Spawn("fire_burn", t.transform.position, Quaternion.identity), 3);
            }
        }
    }

    /// <summary>
    /// Overwritten with 10 in Awake.
    /// </summary>
    public int SpawnLevelItemMinSpawn = 4;

    /// <summary>
    /// Points each chain token's arrow at the next token in ChainList; the last token's arrow is
    /// left as it is. Rows grow downward, so row - 1 is up at 90 degrees. Straight steps use a
    /// 35-unit offset and diagonals 30 on each axis. For example, a step from (2, 5) to (3, 4) puts
    /// the arrow at (+30, +30) at 45 degrees. A pair that is not adjacent still shows the arrow,
    /// with its previous placement.
    /// </summary>
    private void VerificaArrowChain() {
        for (int i = 1; i < board.ChainList.Count; i++) {
            tk2dSprite arrow = board.ChainList[i - 1].TokenArrow;
            arrow.gameObject.SetActive(true);
            if (board.ChainList[i].AnexadoEm.Coluna == board.ChainList[i - 1].AnexadoEm.Coluna + 1 && board.ChainList[i].AnexadoEm.Linha == board.ChainList[i - 1].AnexadoEm.Linha) {
                arrow.transform.localPosition = new Vector3(35, 0, -1);
                arrow.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            if (board.ChainList[i].AnexadoEm.Coluna == board.ChainList[i - 1].AnexadoEm.Coluna - 1 && board.ChainList[i].AnexadoEm.Linha == board.ChainList[i - 1].AnexadoEm.Linha) {
                arrow.transform.localPosition = new Vector3(-35, 0, -1);
                arrow.transform.localEulerAngles = new Vector3(0, 0, 180);
            }
            if (board.ChainList[i].AnexadoEm.Coluna == board.ChainList[i - 1].AnexadoEm.Coluna && board.ChainList[i].AnexadoEm.Linha == board.ChainList[i - 1].AnexadoEm.Linha - 1) {
                arrow.transform.localPosition = new Vector3(0, 35, -1);
                arrow.transform.localEulerAngles = new Vector3(0, 0, 90);
            }
            if (board.ChainList[i].AnexadoEm.Coluna == board.ChainList[i - 1].AnexadoEm.Coluna - 1 && board.ChainList[i].AnexadoEm.Linha == board.ChainList[i - 1].AnexadoEm.Linha - 1) {
                arrow.transform.localPosition = new Vector3(-30, +30, -1);
                arrow.transform.localEulerAngles = new Vector3(0, 0, 135);
            }
            if (board.ChainList[i].AnexadoEm.Coluna == board.ChainList[i - 1].AnexadoEm.Coluna + 1 && board.ChainList[i].AnexadoEm.Linha == board.ChainList[i - 1].AnexadoEm.Linha - 1) {
                arrow.transform.localPosition = new Vector3(+30, +30, -1);
                arrow.transform.localEulerAngles = new Vector3(0, 0, 45);
            }
            if (board.ChainList[i].AnexadoEm.Coluna == board.ChainList[i - 1].AnexadoEm.Coluna && board.ChainList[i].AnexadoEm.Linha == board.ChainList[i - 1].AnexadoEm.Linha + 1) {
                arrow.transform.localPosition = new Vector3(0, -35, -1);
                arrow.transform.localEulerAngles = new Vector3(0, 0, 270);
            }
            if (board.ChainList[i].AnexadoEm.Coluna == board.ChainList[i - 1].AnexadoEm.Coluna - 1 && board.ChainList[i].AnexadoEm.Linha == board.ChainList[i - 1].AnexadoEm.Linha + 1) {
                arrow.transform.localPosition = new Vector3(-30, -30, -1);
                arrow.transform.localEulerAngles = new Vector3(0, 0, 225);
            }
            if (board.ChainList[i].AnexadoEm.Coluna == board.ChainList[i - 1].AnexadoEm.Coluna + 1 && board.ChainList[i].AnexadoEm.Linha == board.ChainList[i - 1].AnexadoEm.Linha + 1) {
                arrow.transform.localPosition = new Vector3(+30, -30, -1);
                arrow.transform.localEulerAngles = new Vector3(0, 0, 315);
            }
        }
    }

    public Token UltimoTokenChain = null;

    /// <summary>
    /// Clearing the static field means code that reads Board.board after this sees null rather than
    /// a disabled board.
    /// </summary>
    public void OnDisable() {
        board = null;
    }
}
