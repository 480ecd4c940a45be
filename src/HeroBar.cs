/*
 * Drives the in-level hero skill: it spawns the chosen hero under this bar, fills a button as
 * tokens are collected, and runs the chosen skill when the button is used. The fill comes from the
 * board's token count plus a per-hero carry-over stored in save data, measured from the hero's
 * LastTokensUnlocked baseline, so progress can continue across levels. Show defers setup until the
 * board is playing, Update then counts down timed skills by moves, and UseCompleted resets the
 * baselines so the bar starts filling again. OnDisable writes the carry-over back to save data and
 * then clears the static Board.board reference. Level 1 skips nearly all of this.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine.UI;
using I2.Loc;
using TMPro;



/// <summary>
/// Single scene instance reached through the static instance field; Awake must run before anything
/// calls Show, UseSkill or UseArrow.
/// </summary>
public class HeroBar : MonoBehaviour
{
    public CanvasGroup btSkillGroup;
    public CanvasGroup btSkillGroupUse;
    public Image btSkillFill;
    public Image btSkillGlow;
    public Button btSkill;
    public RectTransform SkillUse;
    public TextMeshProUGUI SkillDescription;
    public TextMeshProUGUI SkillQtdeLeft;

    [Header("Runtime")]
    public Hero ActiveHero;
    /// <summary>
    /// True while a lasting skill (Archer, Dwarf, Sorceress, Warrior) is active; while set, Update
    /// stops refreshing the fill on token changes and counts down instead.
    /// </summary>
    public bool Using = false;
    /// <summary>
    /// Moves or uses left in the active skill, shown in SkillQtdeLeft; Update recomputes it each
    /// frame for the Dwarf, Sorceress and Warrior.
    /// </summary>
    public int QtdeLeft = 0;
    /// <summary>
    /// Sorceress duration captured at use time, because her length varies and Update needs the
    /// starting value to count down from.
    /// </summary>
    public int QtdeLeftOnUse = 0;
    public static HeroBar instance;

    /// <summary>
    /// Target fill fraction, not clamped, so it can go well above 1 when the baseline is negative.
    /// </summary>
    public float FillAmount;
    /// <summary>
    /// Cleared once the board reaches bsCompletedWaitFinish so the shrink tween on the button
    /// starts only once.
    /// </summary>
    public bool Visible = true;

    /// <summary>
    /// Token count at the last fill update; Update compares against it so the tween restarts only
    /// when tokens change.
    /// </summary>
    private int OldTokensAnim = 0;
    /// <summary>
    /// Set by Show and consumed in Update once the board status is bsPlaying.
    /// </summary>
    private bool NeedShow = false;
    public void Awake()
    {
        instance = this;
        SkillUse.gameObject.SetActive(false);
        Visible = true;
        FillAmount = 0;

        // On level 1 no hero is created, so ActiveHero stays null; Update and ShowNow return early
        // for the same level.
        if (Main.main.player.SaveData.Level == 1) return;

        GameObject go = null;
        // Hero ids 1 to 5 map to character prefabs in Resources; the Hero component's GameObject
        // name becomes e.g. "Knight(Clone)", which UseSkill and Update compare against.
        switch(Main.main.player.SaveData.ActiveHero)
        {
            case 1: go = Instantiate(Resources.Load("Characters/Knight")) as GameObject; break;
            case 2: go = Instantiate(Resources.Load("Characters/Archer")) as GameObject; break;
            case 3: go = Instantiate(Resources.Load("Characters/Dwarf")) as GameObject; break;
            case 4: go = Instantiate(Resources.Load("Characters/Sorceress")) as GameObject; break;
            case 5: go = Instantiate(Resources.Load("Characters/Warrior")) as GameObject; break;
        }

        FillAmount = 0;
        btSkillFill.fillAmount = 0;

        btSkillGlow.gameObject.SetActive(false);
        // Endless yoyo between the glow's current alpha and 0.2; FixedUpdate turns the glow object
        // on only when the bar is full.
        btSkillGlow.DOFade(0.2f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);


        // Parenting under the bar keeps the spawned hero in this UI hierarchy.
        go.transform.SetParent(transform);
        go.gameObject.SetActive(true);
        ActiveHero = go.GetComponent<Hero>();
    }

    public void Update()
    {
        if (Main.main.player.SaveData.Level == 1) return;

        if (Main.main.MainConfig.CheatMode && Input.GetKeyDown(KeyCode.F))  Board.board.Statistics.Tokens += 1000;

        if (NeedShow)
        {
            // Returning here also skips the rest of Update, so nothing else on the bar updates
            // until play starts.
            if (Board.board.Status != BoardStatus.bsPlaying) return;
            UpdateFillAmount();
            ShowNow();
            NeedShow = false;
        }

        if (Visible == true && Board.board.Status == BoardStatus.bsCompletedWaitFinish)
        {
            Visible = false;
            btSkill.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
        }

        if (Board.board.Statistics.Tokens != OldTokensAnim && !Using)
        {
            UpdateFillAmount();
        }
        // Runs before the SetActive below, so the sound plays only on the first frame the full bar
        // finds the button still hidden, and not at the very start of a level with zero moves.
        if (btSkillFill.fillAmount >= 1 && btSkill.gameObject.activeSelf == false && Board.board.Statistics.Movements>0)
        {
            MasterAudio.PlaySound("sfx-skill-ready");
        }
        btSkill.gameObject.SetActive(btSkillFill.fillAmount >= 1);

        if (Using)
        {
            // The text is written before the countdown below, so it shows the value from the
            // previous frame.
            SkillQtdeLeft.text = QtdeLeft.ToString();


            if (ActiveHero.name == "Warrior(Clone)")
            {
                // Example: Warrior used at move 12 sets LastMoveUnlocked to 12; at move 18 this
                // gives 6 - 6 = 0, which turns off free moves and ends the skill.
                QtdeLeft = 6 - (Board.board.Statistics.Movements - ActiveHero.LastMoveUnlocked);
                if (QtdeLeft<=0)
                {
                    Board.board.CanMoveWithoutMatch = false;
                    UseCompleted();
                }
            }

            if (ActiveHero.name == "Dwarf(Clone)")
            {
                QtdeLeft = 10 - (Board.board.Statistics.Movements - ActiveHero.LastMoveUnlocked);
                if (QtdeLeft <= 0)
                {
                    Board.board.ExtraTokenReward = false;
                    UseCompleted();
                }
            }

            if (ActiveHero.name == "Sorceress(Clone)")
            {
                // Example: a Sorceress used with QtdeLeftOnUse 3 at move 27 ends at move 30,
                // turning chain mode off.
                QtdeLeft = QtdeLeftOnUse - (Board.board.Statistics.Movements - ActiveHero.LastMoveUnlocked);
                if (QtdeLeft <= 0)
                {
                    Board.board.ChainMode = false;
                    UseCompleted();
                }
            }



        }
    }

    /// <summary>
    /// Also used by ShowNow and UseSkill to force a refresh after baselines change.
    /// </summary>
    private void UpdateFillAmount()
    {
        OldTokensAnim = Board.board.Statistics.Tokens;
        // Example: 30 board tokens, 20 saved, baseline 0 and MovesToFill 100 give (30 + 20 - 0) /
        // 100 = 0.5. The float cast keeps the division from truncating.
        FillAmount = ((float)(Board.board.Statistics.Tokens + SavedUnLockPowerUp() - ActiveHero.LastTokensUnlocked) / ActiveHero.MovesToFill);
        // Killing by target stops an unfinished fill tween so two tweens never fight over
        // fillAmount.
        DOTween.Kill(btSkillFill);
        DOTween.To(() => { return btSkillFill.fillAmount; }, (x) => { btSkillFill.fillAmount = x; }, FillAmount, 0.5f).SetEase(Ease.OutSine).SetTarget(btSkillFill);
    }

    /// <summary>
    /// Carry-over tokens from earlier levels for the active hero; any id outside 1 to 5 counts as
    /// zero.
    /// </summary>
    private int SavedUnLockPowerUp()
    {
        switch (Main.main.player.SaveData.ActiveHero)
        {
            case 1: return Main.main.player.SaveData.TokensUnlockPowerUpHero1;
            case 2: return Main.main.player.SaveData.TokensUnlockPowerUpHero2;
            case 3: return Main.main.player.SaveData.TokensUnlockPowerUpHero3;
            case 4: return Main.main.player.SaveData.TokensUnlockPowerUpHero4;
            case 5: return Main.main.player.SaveData.TokensUnlockPowerUpHero5;
        }
        return 0;
    }

    public void FixedUpdate()
    {
        btSkillGlow.gameObject.SetActive(btSkillFill.fillAmount >= 1);



        // Only the Archer's skill sets UsingArrow; the arrows mark column 0 of the focused token's
        // row and the row above it.
        if (Board.board.UsingArrow)
        {
            if (Board.board.TokenMouseOver)
            {

                BoardTab tab = Board.board.Tabs[0, LevelPowerUpBar.instance.TokenEmFoco.AnexadoEm.Linha];
                if (tab)
                {
                    Board.board.Arrow1.gameObject.SetActive(true);
                    Board.board.Arrow1.transform.position = tab.transform.position;
                }

                // Row 0 has no row above, so the second arrow is hidden there.
                if (LevelPowerUpBar.instance.TokenEmFoco.AnexadoEm.Linha > 0)
                {
                    BoardTab tab2 = Board.board.Tabs[0, LevelPowerUpBar.instance.TokenEmFoco.AnexadoEm.Linha - 1];
                    if (tab2)
                    {
                        Board.board.Arrow2.gameObject.SetActive(true);
                        Board.board.Arrow2.transform.position = tab2.transform.position;
                    }
                }
                else
                {
                    Board.board.Arrow2.gameObject.SetActive(false);
                }
            }
            else
            {
                Board.board.Arrow1.gameObject.SetActive(false);
                Board.board.Arrow2.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only raises a flag, so it is safe to call before the board is ready; the real work happens
    /// in ShowNow from Update.
    /// </summary>
    public void Show()
    {
        NeedShow = true;
    }

    private void ShowNow()
    {
        if (Main.main.player.SaveData.Level == 1) return;

        btSkillGroup.alpha = 0;
        // The group stays invisible for 1.5 seconds, then fades in over half a second.
        btSkillGroup.DOFade(1, 0.5f).SetDelay(1.5f);

        ActiveHero.Show();

        switch (Main.main.player.SaveData.ActiveHero)
        {
            case 1:
                {
                    if (Main.main.player.SaveData.Help.Contains("help_hero_01") == false)
                    {
                        // A baseline of -10000 adds 10000 to the numerator in UpdateFillAmount, so
                        // on a hero's first appearance the bar is full (for any MovesToFill up to
                        // 10000) and the skill is ready at once. The help key recorded next keeps
                        // this to one time per hero.
                        ActiveHero.LastTokensUnlocked = -10000;
                        Main.main.player.SaveData.Help.Add("help_hero_01");
                        LevelInterface.instance.FormHeroUnlocked.Show("help_hero_01", 1);
                    }
                    break;
                }
            case 2:
                {
                    if (Main.main.player.SaveData.Help.Contains("help_hero_02") == false)
                    {
                        ActiveHero.LastTokensUnlocked = -10000;
                        Main.main.player.SaveData.Help.Add("help_hero_02");
                        LevelInterface.instance.FormHeroUnlocked.Show("help_hero_02", 2);
                    }
                    break;
                }
            case 3:
                {
                    if (Main.main.player.SaveData.Help.Contains("help_hero_03") == false)
                    {
                        ActiveHero.LastTokensUnlocked = -10000;
                        Main.main.player.SaveData.Help.Add("help_hero_03");
                        LevelInterface.instance.FormHeroUnlocked.Show("help_hero_03", 3);
                    }
                    break;
                }

            case 4:
                {
                    if (Main.main.player.SaveData.Help.Contains("help_hero_04") == false)
                    {
                        ActiveHero.LastTokensUnlocked = -10000;
                        Main.main.player.SaveData.Help.Add("help_hero_04");
                        LevelInterface.instance.FormHeroUnlocked.Show("help_hero_04", 4);
                    }
                    break;
                }

            case 5:
                {
                    if (Main.main.player.SaveData.Help.Contains("help_hero_05") == false)
                    {
                        ActiveHero.LastTokensUnlocked = -10000;
                        Main.main.player.SaveData.Help.Add("help_hero_05");
                        LevelInterface.instance.FormHeroUnlocked.Show("help_hero_05", 5);
                    }
                    break;
                }

        }

        UpdateFillAmount();
    }

    public void OnDisable()
    {
        // Saving is skipped while a scene load is running. The save must happen before Board.board
        // is cleared on the next line, since SaveHeroBarProgress reads it.
        if (!Loading.instance.LoadingNow) SaveHeroBarProgress();

        Board.board = null;
    }

    /// <summary>
    /// Each guard returns without saving if the player, board, statistics or hero is missing, which
    /// can happen during teardown.
    /// </summary>
    public void SaveHeroBarProgress()
    {
        if (Main.main.player == null) return;
        if (!Board.board) return;
        if (Board.board.Statistics == null) return;
        if (!ActiveHero) return;

        switch (Main.main.player.SaveData.ActiveHero)
        {
            // Example: saved 20, board tokens 50, baseline 10 gives 50 + 20 - 10 = 60, the same
            // numerator UpdateFillAmount uses, so the next level resumes at the same fill.
            case 1: Main.main.player.SaveData.TokensUnlockPowerUpHero1 = Board.board.Statistics.Tokens + Main.main.player.SaveData.TokensUnlockPowerUpHero1 - ActiveHero.LastTokensUnlocked; break;
            case 2: Main.main.player.SaveData.TokensUnlockPowerUpHero2 = Board.board.Statistics.Tokens + Main.main.player.SaveData.TokensUnlockPowerUpHero2 - ActiveHero.LastTokensUnlocked; break;
            case 3: Main.main.player.SaveData.TokensUnlockPowerUpHero3 = Board.board.Statistics.Tokens + Main.main.player.SaveData.TokensUnlockPowerUpHero3 - ActiveHero.LastTokensUnlocked; break;
            case 4: Main.main.player.SaveData.TokensUnlockPowerUpHero4 = Board.board.Statistics.Tokens + Main.main.player.SaveData.TokensUnlockPowerUpHero4 - ActiveHero.LastTokensUnlocked; break;
            case 5: Main.main.player.SaveData.TokensUnlockPowerUpHero5 = Board.board.Statistics.Tokens + Main.main.player.SaveData.TokensUnlockPowerUpHero5 - ActiveHero.LastTokensUnlocked; break;
        }

    }



    public void UseSkill()
    {
        btSkill.gameObject.SetActive(false);

        if (LevelInterface.instance.FormHeroUnlocked.gameObject.activeSelf)
        {
            LevelInterface.instance.FormHeroUnlocked.Close();
        }

        // Using the skill spends all carry-over; later fill comes only from tokens gained after
        // the new baseline.
        switch (Main.main.player.SaveData.ActiveHero)
        {
            case 1: Main.main.player.SaveData.TokensUnlockPowerUpHero1 = 0; break;
            case 2: Main.main.player.SaveData.TokensUnlockPowerUpHero2 = 0; break;
            case 3: Main.main.player.SaveData.TokensUnlockPowerUpHero3 = 0; break;
            case 4: Main.main.player.SaveData.TokensUnlockPowerUpHero4 = 0; break;
            case 5: Main.main.player.SaveData.TokensUnlockPowerUpHero5 = 0; break;
        }


        // The Knight acts at once and never sets Using. Setting the token baseline to the current
        // count, with the carry-over now zero, drops the fill back to 0.
        if (ActiveHero.name == "Knight(Clone)")
        {
            ActiveHero.LastMoveUnlocked = Board.board.Statistics.Movements;
            ActiveHero.LastTokensUnlocked = Board.board.Statistics.Tokens;

            ActiveHero.StartCoroutine(ActiveHero.Spawn3PowerUps());
            ActiveHero.SpineSkeleton.state.SetAnimation(0, "Win", false);
            ActiveHero.SpineSkeleton.state.AddAnimation(0, "Basic", true, 0);
            UpdateFillAmount();
        }


        // The Archer's use count is not counted down in Update; the skill lasts until UseCompleted
        // is called, which resets the baselines.
        if (ActiveHero.name == "Archer(Clone)")
        {
            Using = true;
            SkillQtdeLeft.gameObject.SetActive(true);
            QtdeLeft = 1;
            SkillUse.gameObject.SetActive(true);
            btSkillGroupUse.DOFade(1, 0.5f);
            ActiveHero.LastMoveUnlocked = Board.board.Statistics.Movements;
            SkillDescription.text = LocalizationManager.GetTermTranslation("hero_02_skill_use");

            
            Board.board.UsingArrow = true;
            ShowSkillQtde();
            UpdateFillAmount();
        }

        if (ActiveHero.name == "Dwarf(Clone)")
        {
            Using = true;
            SkillQtdeLeft.gameObject.SetActive(true);
            QtdeLeft = 10;
            SkillUse.gameObject.SetActive(true);
            btSkillGroupUse.DOFade(1, 0.5f);
            ActiveHero.LastMoveUnlocked = Board.board.Statistics.Movements;
            SkillDescription.text = LocalizationManager.GetTermTranslation("hero_03_skill_use");
            Board.board.ExtraTokenReward = true;
            ActiveHero.SpineSkeleton.state.SetAnimation(0, "Win", true);
            ShowSkillQtde();
            UpdateFillAmount();

        }

        if (ActiveHero.name == "Sorceress(Clone)")
        {
            Using = true;
            SkillQtdeLeft.gameObject.SetActive(true);
            // Outside normal mode the length is capped by the moves remaining: a limit of 30 with
            // 27 moves made gives min(3, 6) = 3.
            QtdeLeft = (Main.main.player.SaveData.GameMode == GameMode.gmNormal) ?   6 : System.Math.Min(Board.board.Info.MovementsLimit - Board.board.Statistics.Movements, 6);
            QtdeLeftOnUse = QtdeLeft;
            SkillUse.gameObject.SetActive(true);
            btSkillGroupUse.DOFade(1, 0.5f);
            ActiveHero.LastMoveUnlocked = Board.board.Statistics.Movements;
            SkillDescription.text = LocalizationManager.GetTermTranslation("hero_04_skill_use");
            Board.board.ChainMode = true;
            ActiveHero.SpineSkeleton.state.SetAnimation(0, "Win", true);
            ShowSkillQtde();
            UpdateFillAmount();
        }

        if (ActiveHero.name == "Warrior(Clone)")
        {
            ActiveHero.SpineSkeleton.state.SetAnimation(0, "Win", true);
            Using = true;
            SkillQtdeLeft.gameObject.SetActive(true);
            QtdeLeft = 6;
            SkillUse.gameObject.SetActive(true);
            btSkillGroupUse.DOFade(1, 0.5f);
            ActiveHero.LastMoveUnlocked = Board.board.Statistics.Movements;
            SkillDescription.text = LocalizationManager.GetTermTranslation("hero_05_skill_use");
            Board.board.CanMoveWithoutMatch = true;
            ShowSkillQtde();
            UpdateFillAmount();
        }
    }

    /// <summary>
    /// Shrinks the counter's parent to zero; it stays active, so ShowSkillQtde resets its scale
    /// before growing it again.
    /// </summary>
    private void HideSkillQtde()
    {
        SkillQtdeLeft.transform.parent.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
        MasterAudio.PlaySound("sfx_menu_in");
    }

    private void ShowSkillQtde()
    {
        SkillQtdeLeft.transform.parent.gameObject.SetActive(true);
        SkillQtdeLeft.transform.parent.localScale = Vector3.zero;
        SkillQtdeLeft.transform.parent.DOScale(Vector3.one, 1).SetEase(Ease.OutBounce);
        MasterAudio.PlaySound("sfx_menu_in", 1, null, 1);
    }

    /// <summary>
    /// Plays the win pose once, then loops the idle animation queued after it.
    /// </summary>
    public void UseArrow()
    {
        ActiveHero.SpineSkeleton.state.SetAnimation(0, "Win", false);
        ActiveHero.SpineSkeleton.state.AddAnimation(0, "Basic", true, 0);
    }

    public void UseCompleted()
    {
        Using = false;

        // Resetting both baselines restarts the fill from zero for heroes whose skill lasted
        // several moves.
        ActiveHero.LastMoveUnlocked = Board.board.Statistics.Movements;
        ActiveHero.LastTokensUnlocked = Board.board.Statistics.Tokens;
        if (ActiveHero.name == "Dwarf(Clone)" || ActiveHero.name == "Warrior(Clone)" || ActiveHero.name == "Sorceress(Clone)")
        {
            ActiveHero.SpineSkeleton.state.SetAnimation(0, "Basic", true);
        }


        if (SkillUse.gameObject.activeSelf)
        {
            HideSkillQtde();
            // After a half-second delay the panel fades out over one second; when it finishes, the
            // move baseline is taken again, because moves may have advanced during the fade.
            btSkillGroupUse.DOFade(0, 1).OnComplete(() => 
            {
                SkillUse.gameObject.SetActive(false);
                ActiveHero.LastMoveUnlocked = Board.board.Statistics.Movements;
            }).SetDelay(0.5f);
        }
    }
}
