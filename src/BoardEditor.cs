/*
 * Runs a mouse-driven level editor over the shared Board.board. The player picks an
 * EditorOperation with toolbar toggles, and Update applies it to the tab under the cursor, adding
 * with the left button and removing with the right. FixedUpdate mirrors board info and statistics
 * into labels, and UpdateBoardObjectives rebuilds the objectives from the available tokens and the
 * tabs. Level number -1 marks an unsaved board: Save and Play then open the save form instead of
 * writing. Level navigation keeps Main.main.player.SaveData.Level in step with the loaded board.
 */
using DG.Tweening;
using UnityEngine;

public enum EditorOperation
{
    CreateTab,
    Stone,
    Chain,
    Potion,
    RocketLeftRight,
    RocketUpDown,
    Bomb,
    Token,
    Special1,
    Box,
    Lava,
    Virus,
    Ice,
    Chest,
    Metal,
    NoSpawn,
    EmptyAtStart,

}

[System.Serializable]
public class BoardEditorLevelTokens
{
    public GameObject Token1;
    public GameObject Token2;
    public GameObject Token3;
    public GameObject Token4;
    public GameObject Token5;
    public GameObject Token6;
    public void Update()
    {
        // Fills the six display slots in order from Info.AvailableTokens and hides every slot past
        // the list's count; with 4 tokens, Token5 and Token6 are hidden.
        if(Board.board.Info.AvailableTokens.Count >= 1) UpdateToken(Token1, Board.board.Info.AvailableTokens[0]);
        else Token1.gameObject.SetActive(false);
        if(Board.board.Info.AvailableTokens.Count >= 2) UpdateToken(Token2, Board.board.Info.AvailableTokens[1]);
        else Token2.gameObject.SetActive(false);
        if(Board.board.Info.AvailableTokens.Count >= 3) UpdateToken(Token3, Board.board.Info.AvailableTokens[2]);
        else Token3.gameObject.SetActive(false);
        if(Board.board.Info.AvailableTokens.Count >= 4) UpdateToken(Token4, Board.board.Info.AvailableTokens[3]);
        else Token4.gameObject.SetActive(false);
        if(Board.board.Info.AvailableTokens.Count >= 5) UpdateToken(Token5, Board.board.Info.AvailableTokens[4]);
        else Token5.gameObject.SetActive(false);
        if(Board.board.Info.AvailableTokens.Count >= 6) UpdateToken(Token6, Board.board.Info.AvailableTokens[5]);
        else Token6.gameObject.SetActive(false);
    }

    private void UpdateToken(GameObject token, string _token)
    {
        token.gameObject.SetActive(true);
        // The token string is used directly as the tk2d sprite name, so entries in AvailableTokens
        // must match sprite names in the collection.
        token.GetComponent<tk2dSprite>().SetSprite(_token);
    }
}

public class BoardEditor : MonoBehaviour
{
    /// <summary>
    /// Set only at the end of Start, so the instance.UpdateBoardObjectives calls made from
    /// SetAvailableTokens or EditorNew during Start are skipped.
    /// </summary>
    public static BoardEditor instance = null;
    public BoardEditorLevelTokens LevelTokens;
    public GameObject AvailableTokens;
    public Board Board;
    /// <summary>
    /// Chosen by SetOperation and read by Update to decide what a click does to the focused tab.
    /// </summary>
    public EditorOperation ActiveOperation;
    /// <summary>
    /// Remembers the tab already edited during the current button hold, so dragging across a tab
    /// edits it once instead of every frame.
    /// </summary>
    public BoardTab LastTabEdited;
    public BoardTab LastTabFocused;
    /// <summary>
    /// Set by SetOperation so the click that pressed a toolbar button is not also applied to a tab;
    /// Update clears it at the end of every frame.
    /// </summary>
    public bool IgnoreClick = false;
    public tk2dUIToggleButton cbAutoCalculate;

    public GameObject btNew;
    public GameObject btSave;
    public GameObject btPrior;
    public GameObject btNext;

    #region dialogObjectives
    public GameObject dialogObjectives;

    public TMPro.TextMeshPro labelBackground;
    public TMPro.TextMeshPro labelSize;

    public TMPro.TextMeshPro label1Star;
    public TMPro.TextMeshPro label2Star;
    public TMPro.TextMeshPro label3Star;
    
    public TMPro.TextMeshPro labelIce;
    public TMPro.TextMeshPro labelMetal;
    public TMPro.TextMeshPro labelLava;
    public TMPro.TextMeshPro labelVirus;
    public TMPro.TextMeshPro labelStone;
    public TMPro.TextMeshPro labelChain;
    public TMPro.TextMeshPro labelBox;
    public TMPro.TextMeshPro labelSpecial;

    public TMPro.TextMeshPro labelTokensEnfeiticadosValue;
    
    public TMPro.TextMeshPro labelMovimentsLimitValue;
    public TMPro.TextMeshPro labelLevelGoldValue;

    public TMPro.TextMeshPro labelChestQtde;

    public TMPro.TextMeshPro labelChestQtdeLevel;
    public TMPro.TextMeshPro labelChestMax;
    #endregion

    #region Forms
    public TMPro.TextMeshPro labelAvailableTokens;
    public TMPro.TextMeshPro labelLevelName;

    public GameObject formLoad;
    public GameObject formSave;
    public static bool Running;
    #endregion

    void Start()
    {
        Board.Info.TabWidth = 60;
        Board.Info.TabHeight = 60;

        // Starts the available-token panel at -90 degrees on y, the angle ShowHideAvailableTokens
        // reads back as 270.
        AvailableTokens.transform.eulerAngles = new Vector3(0f, -90f, 0f);
        // Rebuilds Info.AvailableTokens from the toggle states in the panel before the board is
        // created and loaded.
        SetAvailableTokens();

        Board.NewBoard();

        // A stored level of -1 means the last session ended on an unsaved board, so the editor
        // opens level 1 instead.
        if (Main.main.player.SaveData.Level == -1)
        {
            Main.main.player.SaveData.Level = 1;
        }
        // If the level cannot be loaded, a fresh 12x12 board replaces it.
        if (!BoardSaveLoad.Load(Main.main.player.SaveData.Level))
        {
            EditorNew();
        }

        instance = this;
        Running = true;
    }

    void FixedUpdate()
    {
        // Keeps the checkbox in step with Info.AutoCalculateScore, which MoreStarScore and
        // LessStarScore can switch off.
        cbAutoCalculate.IsOn = Board.board.Info.AutoCalculateScore;

        #region Scores
        labelBackground.text = Board.board.Info.Background.ToString();
        labelIce.text = Board.board.Statistics.Ice.ToString();
        labelMetal.text = Board.board.Statistics.Metal.ToString();
        labelBox.text = Board.board.Statistics.Box.ToString();
        labelSpecial.text = Board.board.Statistics.Special.ToString();
        labelLava.text = Board.board.Statistics.Lava.ToString();
        labelVirus.text = Board.board.Statistics.Virus.ToString();
        labelStone.text = Board.board.Statistics.Stone.ToString();
        labelChain.text = Board.board.Statistics.Chain.ToString();

        labelMovimentsLimitValue.text = Board.board.Info.MovementsLimit.ToString();
        labelLevelGoldValue.text = " x" + Board.board.Info.LevelGold.ToString();

        labelChestMax.text = Board.board.Info.MaxChests.ToString();
        labelChestQtdeLevel.text = Board.board.Statistics.Chest.ToString();
        labelChestQtde.text = Board.board.Info.Chests.ToString();

        int minCol = -1;
        int minRow = -1;
        int maxCol = -1;
        int maxRow = -1;
        int count = 0;

        // Counts the visible tabs for the size label by scanning column indices below TotalColunas
        // - 1 and row indices below TotalLinhas - 1.
        for (int i = 0; i < Board.board.Info.TotalColunas-1; i++)
        {
            for (int j = 0; j < Board.board.Info.TotalLinhas-1; j++)
            {
                if (Board.board.Tabs[i, j].Visible)
                {
                    count++;

                    if (minCol == -1 || i < minCol) minCol = i;
                    if (minRow == -1 || j < minRow) minRow = j;
                    if (maxCol == -1 || i > maxCol) maxCol = i;
                    if (maxRow == -1 || j > maxRow) maxRow = j;
                }
            }
        }

        labelSize.text = count + " Tiles";

        // When auto-calculation is on, the star scores are recomputed every fixed step,
        // overwriting any value set by hand.
        if(Board.board.Info.AutoCalculateScore) Board.board.Info.CalculateScore();

        label1Star.text = Board.board.Info.Star1Score.ToString();
        label2Star.text = Board.board.Info.Star2Score.ToString();
        label3Star.text = Board.board.Info.Star3Score.ToString();
        #endregion
    }

    void Update()
    {
        // show level name
        labelLevelName.text = Board.board.Info.Level == -1 ? "New" : Board.board.Info.Level.ToString();
        // The prior-level button shows only above level 1, so PriorLevel is never offered from
        // level 1 or from an unsaved board at -1.
        btPrior.gameObject.SetActive(Main.main.player.SaveData.Level>1);
        LevelTokens.Update();

        //accept edit
        if (!IgnoreClick && BoardTab.TabFocused && BoardTab.TabFocused.CanBeEdited())
        {
            //left mouse button
            if (Input.GetMouseButton(0))
            {
                // Acts only when the cursor reaches a different tab than the last one edited while
                // the button is held.
                if (LastTabEdited != BoardTab.TabFocused)
                {
                    LastTabEdited = BoardTab.TabFocused;

                    switch (ActiveOperation)
                    {
                        case EditorOperation.CreateTab:
                            // Making a tab visible also clears its special flag, and the tab then
                            // loses any token it had.
                            SetLastTabVisible();

                            if (LastTabEdited.Token)
                            {
                                LastTabEdited.Token.Despawn(false);
                            }
                            break;
                        case EditorOperation.Special1:

                            // Takes the last character of the enum name, so "Special1" yields 1.
                            int special = int.Parse(ActiveOperation.ToString().Substring(ActiveOperation.ToString().Length - 1, 1));
                            // Clicking a tab that already has special 1 clears it, so the left
                            // button toggles this flag.
                            if (LastTabEdited.TokenSpecial != 1)
                            {
                                SetLastTabVisible();
                                LastTabEdited.TokenSpecial = special;
                            }
                            else
                            {
                                LastTabEdited.TokenSpecial = 0;
                            }
                            LastTabEdited.Configure();
                            break;

                        case EditorOperation.Box:
                            SetLastTabVisible();
                            if (LastTabEdited.Token)
                            {
                                LastTabEdited.Token.Despawn(false);
                            }
                            LastTabEdited.SpawnToken(false, TipoToken.Box);
                            break;
                        
                        case EditorOperation.Chain:
                            SetLastTabVisible();
                            if (LastTabEdited.Token)
                            {
                                LastTabEdited.Token.Despawn(false);
                            }
                            LastTabEdited.SpawnToken(false, TipoToken.Token);
                            LastTabEdited.Token.PresoPattern = "chain";
                            break;
                        
                        case EditorOperation.Potion:
                            SetLastTabVisible();
                            if (LastTabEdited.Token)
                            {
                                LastTabEdited.Token.Despawn(false);
                            }
                            LastTabEdited.SpawnToken(false, TipoToken.OnboardPowerUp01);
                            break;

                        case EditorOperation.Bomb:
                            SetLastTabVisible();
                            if (LastTabEdited.Token)
                            {
                                LastTabEdited.Token.Despawn(false);
                            }
                            LastTabEdited.SpawnToken(false, TipoToken.OnboardPowerUp03);
                            break;

                        // Unlike the other token operations, this places a plain token without
                        // making the tab visible or clearing its special flag.
                        case EditorOperation.Token:
                            if (LastTabEdited.Token)
                            {
                                LastTabEdited.Token.Despawn(false);
                            }
                            LastTabEdited.SpawnToken(false, TipoToken.Token);
                            break;

                        case EditorOperation.RocketLeftRight:
                            SetLastTabVisible();
                            if (LastTabEdited.Token)
                            {
                                LastTabEdited.Token.Despawn(false);
                            }
                            LastTabEdited.SpawnToken(false, TipoToken.OnboardPowerUp02a);
                            break;

                        case EditorOperation.RocketUpDown:
                            SetLastTabVisible();
                            if (LastTabEdited.Token)
                            {
                                LastTabEdited.Token.Despawn(false);
                            }
                            LastTabEdited.SpawnToken(false, TipoToken.OnboardPowerUp02b);
                            break;

                        case EditorOperation.Stone:
                            SetLastTabVisible();
                            if (LastTabEdited.Token)
                            {
                                LastTabEdited.Token.Despawn(false);
                            }
                            LastTabEdited.SpawnToken(false, TipoToken.Stone);
                            break;

                        case EditorOperation.Lava:
                            SetLastTabVisible();
                            if (LastTabEdited.Token)
                            {
                                LastTabEdited.Token.Despawn(false);
                            }
                            LastTabEdited.SpawnToken(false, TipoToken.Lava);
                            break;

                        case EditorOperation.Virus:
                            SetLastTabVisible();
                            if (LastTabEdited.Token)
                            {
                                LastTabEdited.Token.Despawn(false);
                            }
                            LastTabEdited.SpawnToken(false, TipoToken.Thing);
                            break;

                        case EditorOperation.Chest:
                            SetLastTabVisible();
                            if (LastTabEdited.Token)
                            {
                                LastTabEdited.Token.Despawn(false);
                            }
                            LastTabEdited.SpawnToken(false, TipoToken.Chest);
                            break;

                        case EditorOperation.Ice:
                            SetLastTabVisible();
                            if (LastTabEdited.Token)
                            {
                                LastTabEdited.Token.Despawn(false);
                            }
                            LastTabEdited.SpawnToken(false, TipoToken.Ice);
                            break;

                        // Toggles TokenSpecial2 between 0 and 1 without touching visibility or the
                        // token.
                        case EditorOperation.Metal:

                            if (LastTabEdited.TokenSpecial2 == 0)
                            {
                                LastTabEdited.TokenSpecial2 = 1;
                            }
                            else
                            {
                                LastTabEdited.TokenSpecial2 = 0;
                            }
                            LastTabEdited.Configure();
                            break;

                        case EditorOperation.NoSpawn:
                            // NoSpawn and EmptyAtStart toggle only on visible tabs; clicks on
                            // hidden tabs change nothing.
                            if (LastTabEdited.Visible)
                            {
                                LastTabEdited.NoSpawn = !LastTabEdited.NoSpawn;
                            }
                            break;

                        case EditorOperation.EmptyAtStart:
                            if (LastTabEdited.Visible)
                            {
                                LastTabEdited.Emptyatstart = !LastTabEdited.Emptyatstart;
                            }
                            break;

                        default:
                            // Any operation without a case here throws, so a new EditorOperation
                            // value needs a left-button case.
                            throw new System.ArgumentOutOfRangeException();
                    }
                }
                // Runs every frame the button is held, even when no tab changed, so the objectives
                // always reflect the current board.
                UpdateBoardObjectives();
            }
            else if (Input.GetMouseButton(1))
            {
                if (LastTabEdited != BoardTab.TabFocused)
                {
                    LastTabEdited = BoardTab.TabFocused;

                    switch (ActiveOperation)
                    {
                        case EditorOperation.CreateTab:
                            // Hiding a tab strips its token and both special flags, then rebuilds
                            // the borders around the new visible area.
                            if (LastTabEdited.Visible)
                            {
                                LastTabEdited.Visible = false;
                                if (LastTabEdited.Token)
                                {
                                    LastTabEdited.Token.Despawn(false);
                                }
                                LastTabEdited.TokenSpecial = 0;
                                LastTabEdited.TokenSpecial2 = 0;
                                LastTabEdited.Configure();

                                Board.board.CreateBorders();
                            }
                            break;
                        case EditorOperation.Box:
                        case EditorOperation.Ice:
                        case EditorOperation.Lava:
                        case EditorOperation.Virus:
                        case EditorOperation.Chest:
                        case EditorOperation.Stone:
                        case EditorOperation.Chain:
                        case EditorOperation.Potion:
                        case EditorOperation.RocketLeftRight:
                        case EditorOperation.RocketUpDown:
                        case EditorOperation.Bomb:
                        case EditorOperation.Token:
                            if (LastTabEdited.Token)
                            {
                                // Right-click on any token-placing operation removes whatever
                                // token the tab holds, whatever kind it is.
                                LastTabEdited.Token.Despawn(true);
                            }
                            break;

                        case EditorOperation.Special1:
                            LastTabEdited.TokenSpecial = 0;
                            LastTabEdited.Configure();
                            break;

                        case EditorOperation.Metal:
                            LastTabEdited.TokenSpecial2 = 0;
                            LastTabEdited.Configure();
                            break;

                        case EditorOperation.NoSpawn:
                            if (LastTabEdited.Visible)
                            {
                                LastTabEdited.NoSpawn = false;
                            }
                            break;

                        case EditorOperation.EmptyAtStart:
                            if (LastTabEdited.Visible)
                            {
                                LastTabEdited.Emptyatstart = false;
                            }
                            break;
                    }
                }
                UpdateBoardObjectives();
            }
            else
            {
                // Releasing both buttons forgets the last tab, so the next click on that same tab
                // is applied again.
                LastTabEdited = null;

            }
            
        }

        // Cleared after the edit check, so a toolbar click suppresses tab editing for exactly one
        // frame.
        IgnoreClick = false;

    }

    public void UpdateBoardObjectives()
    {
        // Token slots 1 to 5 take the first five available tokens in list order, and any slot
        // without a token gets an empty sprite ID.
        Board.board.Objectives.Clear();

        Board.board.Objectives.Token1.spriteID = Board.board.Info.AvailableTokens.Count >= 1
            ? Board.board.Info.AvailableTokens[0]
            : string.Empty;
        Board.board.Objectives.Token2.spriteID = Board.board.Info.AvailableTokens.Count >= 2
            ? Board.board.Info.AvailableTokens[1]
            : string.Empty;
        Board.board.Objectives.Token3.spriteID = Board.board.Info.AvailableTokens.Count >= 3
            ? Board.board.Info.AvailableTokens[2]
            : string.Empty;
        Board.board.Objectives.Token4.spriteID = Board.board.Info.AvailableTokens.Count >= 4
            ? Board.board.Info.AvailableTokens[3]
            : string.Empty;
        Board.board.Objectives.Token5.spriteID = Board.board.Info.AvailableTokens.Count >= 5
            ? Board.board.Info.AvailableTokens[4]
            : string.Empty;

        Board.board.Objectives.SpecialToken1.Qtde = 0;
        // Counts tabs flagged special 1 and tabs holding a chest token, then adds the Info.Chests
        // setting; with 3 chest tabs and Chests at 2, Chest.Qtde grows by 5 over the value left
        // after Clear.
        foreach (var tab in Board.board.Tabs)
        {
            if (tab.TokenSpecial == 1)
            {
                Board.board.Objectives.SpecialToken1.Qtde++;
            }

            if (tab.Token && tab.Token.Info.TipoToken == TipoToken.Chest)
            {
                Board.board.Objectives.Chest.Qtde++;
            }
        }

        Board.board.Objectives.Chest.Qtde += Board.board.Info.Chests;
    }

    /// <summary>
    /// Shared first step of most left-click operations: clears the special flag and shows the tab,
    /// rebuilding the borders only when visibility actually changes.
    /// </summary>
    private void SetLastTabVisible()
    {
        LastTabEdited.TokenSpecial = 0;
        LastTabEdited.Configure();

        if (!LastTabEdited.Visible)
        {
            LastTabEdited.Visible = true;
            Board.board.CreateBorders();
        }
    }

    public void EditorNew()
    {
        // new board
        Board.Info.TotalColunas = 12;
        // Sets a 12x12 grid with 60-unit tabs before NewBoard builds it.
        Board.Info.TotalLinhas = 12;
        Board.Info.TabWidth = 60;
        Board.Info.TabHeight = 60;

        // Next, Save and New stay hidden until the board is saved or a level is loaded.
        btNext.gameObject.SetActive(false);
        btSave.gameObject.SetActive(false);
        btNew.gameObject.SetActive(false);

        Board.NewBoard();

        // Marks both the board and the saved progress as the unsaved level -1.
        Board.board.Info.Level = -1;
        Main.main.player.SaveData.Level = -1;

        // Makes visible every tab with column and row indices below TotalColunas - 1 and
        // TotalLinhas - 1, which is 0..10 for a 12 grid.
        for (int i = 0; i < Board.board.Info.TotalColunas - 1; i++)
        {
            for (int j = 0; j < Board.board.Info.TotalLinhas - 1; j++)
            {
                Board.board.Tabs[i, j].Visible = true;
            }
        }

        if (instance)
        {
            instance.UpdateBoardObjectives();
        }

    }

    /// <summary>
    /// Maps the pressed toggle's GameObject name to an operation; a name with no match leaves the
    /// current operation unchanged.
    /// </summary>
    public void SetOperation(tk2dUIToggleButton item)
    {
        if (item.name == "btTab") ActiveOperation = EditorOperation.CreateTab;
        if (item.name == "btSpecial1") ActiveOperation = EditorOperation.Special1;
        if (item.name == "btBox") ActiveOperation = EditorOperation.Box;
        if (item.name == "btIce") ActiveOperation = EditorOperation.Ice;
        if (item.name == "btLava") ActiveOperation = EditorOperation.Lava;
        if (item.name == "btChest") ActiveOperation = EditorOperation.Chest;
        if (item.name == "btVirus") ActiveOperation = EditorOperation.Virus;
        if (item.name == "btMetal") ActiveOperation = EditorOperation.Metal;
        if (item.name == "btNoSpawn") ActiveOperation = EditorOperation.NoSpawn;
        if (item.name == "btEmpty") ActiveOperation = EditorOperation.EmptyAtStart;

        if (item.name == "btStone") ActiveOperation = EditorOperation.Stone;
        if (item.name == "btBox") ActiveOperation = EditorOperation.Box;
        if (item.name == "btChain") ActiveOperation = EditorOperation.Chain;
        if (item.name == "btPotion") ActiveOperation = EditorOperation.Potion;
        if (item.name == "btBomb") ActiveOperation = EditorOperation.Bomb;
        if (item.name == "btToken") ActiveOperation = EditorOperation.Token;
        if (item.name == "btRocketLeftRight") ActiveOperation = EditorOperation.RocketLeftRight;
        if (item.name == "btRocketUpDown") ActiveOperation = EditorOperation.RocketUpDown;
        IgnoreClick = true;
    }

    public void ShowHideAvailableTokens()
    {
        // Unity reports -90 as 270 through eulerAngles. From that angle the panel tweens to zero
        // in 0.4 s; from any other angle, including mid-tween, it tweens back to -90.
        if (AvailableTokens.transform.eulerAngles.y == 270f)
        {
            AvailableTokens.transform.DOLocalRotate(Vector3.zero, 0.4f).SetEase(Ease.OutBounce);
        }
        else
        {
            AvailableTokens.transform.DOLocalRotate(new Vector3(0f, -90, 0f), 0.4f).SetEase(Ease.InBounce);
        }
    }

    public void ShowObjectives()
    {
        Utils.ShowDialog(dialogObjectives, 0f, 1f, true);
    }

    /// <summary>
    /// Reverse of SetAvailableTokens: sets each toggle from whether its name is in
    /// Info.AvailableTokens, so toggle names double as token names.
    /// </summary>
    public void LoadAvailableTokens()
    {
        var tokenButtons = AvailableTokens.GetComponentsInChildren<tk2dUIToggleButton>();

        foreach (var token in tokenButtons)
        {
            token.IsOn = Board.board.Info.AvailableTokens.Contains(token.name);
        }
        labelAvailableTokens.text = "Available Tokens (" + Board.board.Info.AvailableTokens.Count + ")";
    }

    public void SetAvailableTokens()
    {
        // Rebuilt from scratch, so the list order follows the toggles' order in the hierarchy,
        // which also decides the objective and display slots.
        Board.board.Info.AvailableTokens.Clear();

        var tokenButtons = AvailableTokens.GetComponentsInChildren<tk2dUIToggleButton>();

        foreach (var token in tokenButtons)
        {
            if (token.IsOn)
            {
                Board.board.Info.AvailableTokens.Add(token.name);
            }
        }

        labelAvailableTokens.text = "Available Tokens (" + Board.board.Info.AvailableTokens.Count + ")";

        if (instance)
        {
            instance.UpdateBoardObjectives();
        }
    }

    /// <summary>
    /// Refreshes the objectives first so they are current when SaveOk writes the board.
    /// </summary>
    public void Save()
    {
        UpdateBoardObjectives();

        if (Board.board.Info.Level != -1)
        {
            SaveOk();
        }
        else
        {
            SaveAs();
        }
    }

    public void SaveAs()
    {
        Utils.ShowDialog(formSave, 0f, 1f, true);
    }

    public void Close()
    {
        // Closes the most recently opened modal dialog, the last entry in Utils.ModalDialogs.
        Utils.CloseDialog(Utils.ModalDialogs[Utils.ModalDialogs.Count-1],0f);
    }

    public void Load()
    {
        btNext.gameObject.SetActive(true);
        btSave.gameObject.SetActive(true);
        btNew.gameObject.SetActive(true);

        Utils.ShowDialog(formLoad, 0f, 1f, true);
    }

    /// <summary>
    /// Stores the board's level as the player's current level and writes the board through
    /// BoardSaveLoad.
    /// </summary>
    public void SaveOk()
    {
        btNext.gameObject.SetActive(true);
        btSave.gameObject.SetActive(true);
        btNew.gameObject.SetActive(true);

        Main.main.player.SaveData.Level = Board.board.Info.Level;
        

        var saveLoad = new BoardSaveLoad(Board.board);
        saveLoad.Save();

        if (instance)
        {
            instance.UpdateBoardObjectives();
        }
    }

    public void NextLevel()
    {
        // Saves the current level before moving on. If the next level fails to load, the counter
        // is stepped back and the current board stays.
        SaveOk();
        Main.main.player.SaveData.Level++;
        if (!BoardSaveLoad.Load(Main.main.player.SaveData.Level))
        {
            Main.main.player.SaveData.Level--;
        }
    }

    public void PriorLevel()
    {
        SaveOk();
        // No load check here; the prior button is shown only above level 1.
        Main.main.player.SaveData.Level--;
        BoardSaveLoad.Load(Main.main.player.SaveData.Level);
    }

    public void Play()
    {
        // An unsaved board opens the save form instead of starting play.
        if (Board.board.Info.Level == -1)
        {
            SaveAs();
            return;
        }

        SaveOk();
        // Saves first so the "level" scene can read the board that is being edited.
        Application.LoadLevel("level");
    }

    public void NextBackground()
    {
        // Cycles the background through 1..7, wrapping from 7 to 1 and from 1 to 7 in
        // PriorBackground.
        Board.board.Info.Background++;
        if(Board.board.Info.Background > 7)
        {
            Board.board.Info.Background = 1;
        }
        Board.board.LoadBackground();
    }

    public void PriorBackground()
    {
        Board.board.Info.Background--;
        if (Board.board.Info.Background < 1)
        {
            Board.board.Info.Background = 7;
        }
        Board.board.LoadBackground();

    }

    public void MoreMovimentsLimit()
    {
        // Left Alt steps by 100, Left Shift by 10, otherwise 1; Alt wins when both are held.
        Board.board.Info.MovementsLimit += Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
    }

    public void LessMoviments()
    {
        Board.board.Info.MovementsLimit -= Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
        // Floored at 0; from 5 an Alt step gives -95, which is then set to 0.
        if (Board.board.Info.MovementsLimit < 0)
        {
            Board.board.Info.MovementsLimit = 0;
        }
    }

    public void MoreLevelGold()
    {
        Board.board.Info.LevelGold += Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
    }

    public void LessLevelGold()
    {
        Board.board.Info.LevelGold -= Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
        if (Board.board.Info.LevelGold < 0)
        {
            Board.board.Info.LevelGold = 0;
        }
    }

    public void MoreChests()
    {
        Board.board.Info.Chests++;
        UpdateBoardObjectives();
    }

    public void LessChests()
    {
        // Floored at 0, and the objectives are refreshed because Chests adds to the chest
        // objective count.
        Board.board.Info.Chests--;
        if (Board.board.Info.Chests < 0)
        {
            Board.board.Info.Chests = 0;
        }
        UpdateBoardObjectives();
    }

    public void MoreMaxChests()
    {
        Board.board.Info.MaxChests++;
    }

    public void LessMaxChests()
    {
        Board.board.Info.MaxChests--;
    }


    public void MoreStarScore(tk2dUIItem item)
    {
        // Turning auto-calculation off keeps FixedUpdate from overwriting the value set by hand.
        Board.board.Info.AutoCalculateScore = false;

        // The parent object's name (Star1, Star2 or Star3) picks the score to change. The step is
        // 100 with Left Control, 1 with Left Shift, 1000 with Left Alt and 10 otherwise, checked
        // in that order.
        if (item.transform.parent.name == "Star1")
        {
            Board.board.Info.Star1Score += Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 1 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 10;
        }
        if (item.transform.parent.name == "Star2")
        {
            Board.board.Info.Star2Score += Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 1 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 10;
        }
        if (item.transform.parent.name == "Star3")
        {
            Board.board.Info.Star3Score += Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 1 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 10;
        }
    }

    public void LessStarScore(tk2dUIItem item)
    {
        Board.board.Info.AutoCalculateScore = false;

        if (item.transform.parent.name == "Star1")
        {
            Board.board.Info.Star1Score -= Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 1 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 10;
        }
        if (item.transform.parent.name == "Star2")
        {
            Board.board.Info.Star2Score -= Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 1 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 10;
        }
        if (item.transform.parent.name == "Star3")
        {
            Board.board.Info.Star3Score -= Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 1 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 10;
        }
    }

    public void ChangeAutoCalculate()
    {
        // Toggles auto-calculation and syncs the checkbox at once instead of waiting for the next
        // FixedUpdate.
        Board.board.Info.AutoCalculateScore = !Board.board.Info.AutoCalculateScore;
        cbAutoCalculate.IsOn = Board.board.Info.AutoCalculateScore;
    }

}
