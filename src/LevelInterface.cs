/*
 * Runs the heads-up display for one board level. Start either shows a one-time Ysellian message on
 * certain level numbers or plays the level-start animation, and only that animation's completion
 * sets the board to playing and sets Playing and CanShowHelp. From then on FixedUpdate drives
 * everything each physics tick: it advances the play timers, unlocks power-ups and opens one-time
 * tutorials, refreshes the move, score and coin labels, and opens the no-moves dialog when the
 * board is stuck. Tutorials record their tag in the player's SaveData.Help list so each one runs
 * once. Each tutorial lifts the objects it highlights onto the "UIGlobal" layer or onto
 * CanvasFront, and hands formHelp a callback that puts them back.
 */
using UnityEngine;
using System.Xml.Serialization;
using DG.Tweening;
using DarkTonic.MasterAudio;
using Thinksquirrel.CShake;
using I2.Loc;

public class LevelInterface : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake, so the most recently awakened LevelInterface is the one other code reaches.
    /// </summary>
    public static LevelInterface instance;
    public RectTransform CanvasFront;

    [Header("Help")]
    public TMPro.TextMeshProUGUI labelCoinHelp;
    public RectTransform ObjectivesBar;
    public RectTransform PanelMovements;
    public RectTransform PanelHelpMovements;
    public RectTransform PanelHelpCoin;
    public RectTransform PanelScore;
    public ArrowHelp ArrowHelp;
    public RectTransform btUpgradePowerUp1;
    /// <summary>
    /// Holds the original parent of whichever element a level-4 tutorial moved onto CanvasFront, so
    /// that tutorial's close callback can put it back. The upgrade tutorial and the score tutorial
    /// both use this field, and the later one overwrites it.
    /// </summary>
    public Transform OldParent;
    public Ysellian Ysellian;
    /// <summary>
    /// Countdown in seconds; it counts down only while it is above zero, and it starts negative.
    /// When a tick takes it below zero, the bonus power-up help opens if it has not been shown
    /// before. With 0.05 left and a fixed step of 0.02, the ticks leave 0.03, then 0.01, then
    /// -0.01, and the dialog opens on the third tick.
    /// </summary>
    public float TemBonusPowerUp = -1f;

    [Header("Editor")]
    public TMPro.TextMeshProUGUI labelLevel;
    public TMPro.TextMeshProUGUI LevelStartText;
    public TMPro.TextMeshProUGUI labelCoin;
    public SpriteRenderer LevelStartImage;
    public RectTransform MovementsLeft;
    public TMPro.TextMeshProUGUI MovementsLeftLabel;
    public TMPro.TextMeshProUGUI MovementsLeftLabelExtraMoves;
    public TMPro.TextMeshProUGUI MovementsLeftLabelHelp;
    public DynamicSoundGroupCreator DynamicSoundGroupCreator;
    public Dialog formLevelCompleted;
    public formHelp formHelp;
    public HeroUnlocked FormHeroUnlocked;
    public Dialog formHelpBonusPowerUp;
    public Dialog formNoMovesLeft;
    public RectTransform leftBar;
    public RectTransform rightbar;
    public Dialog formMenu;
    public AnimatedValue labelScore;
    public HeroBar HeroBar;
    public RectTransform MovesInterface;
    public SpriteRenderer HammerBig;
    public UnityEngine.UI.Image HammerSmallImage;

    [Header("Runtime")]
    public bool Playing;
    /// <summary>
    /// Seconds played with no modal open and help enabled; tutorials and unlocks wait until this
    /// passes 1.
    /// </summary>
    public float PlayingTickCount;
    /// <summary>
    /// Reset to 0 each time a tutorial opens; tutorials and unlocks require more than 2 seconds
    /// since the last one.
    /// </summary>
    public float LastHelpTickCount;
    public HintArrow HintArrow;
    public TMPro.TextMeshProUGUI labelNoValidMoves;
    public Camera CameraInterface;
    /// <summary>
    /// Stays false until the level-start animation completes, and while false it freezes both
    /// timers and skips every unlock and tutorial check.
    /// </summary>
    bool CanShowHelp;
    public PowerUpUnlocked formPowerUpUnlocked;
    public PowerUpUpgrade formUpgradePowerUp;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The translated "level" term acts as a TextMeshPro format string, and the level number
        // fills its placeholder.
        labelLevel.SetText(LocalizationManager.GetTermTranslation("level"), Main.main.player.SaveData.Level);

        // Only the first matching branch runs. A level whose message key is already in
        // PlayerDialog.Dialogs falls through to the start animation, as does every level other
        // than 3, 12, 22 and 30 through 90 in steps of ten.
        if ((Main.main.player.SaveData.Level == 3) && (!Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("ysellian_message_01")))
        {
            Ysellian.Show("ysellian_message_01");
        }
        else if ((Main.main.player.SaveData.Level == 12) && (!Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("ysellian_message_02")))
        {
            Ysellian.Show("ysellian_message_02");

        }
        else if ((Main.main.player.SaveData.Level == 22) && (!Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("ysellian_message_03")))
        {
            Ysellian.Show("ysellian_message_03");
        }
        else if ((Main.main.player.SaveData.Level == 30) && (!Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("ysellian_message_04")))
        {
            Ysellian.Show("ysellian_message_04");

        }
        else if ((Main.main.player.SaveData.Level == 40) && (!Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("ysellian_message_05")))
        {
            Ysellian.Show("ysellian_message_05");

        }
        else if ((Main.main.player.SaveData.Level == 50) && (!Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("ysellian_message_06")))
        {
            Ysellian.Show("ysellian_message_06");
        }
        else if ((Main.main.player.SaveData.Level == 60) && (!Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("ysellian_message_07")))
        {
            Ysellian.Show("ysellian_message_07");

        }
        else if ((Main.main.player.SaveData.Level == 70) && (!Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("ysellian_message_08")))
        {
            Ysellian.Show("ysellian_message_08");

        }
        else if ((Main.main.player.SaveData.Level == 80) && (!Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("ysellian_message_09")))
        {
            Ysellian.Show("ysellian_message_09");

        }
        else if ((Main.main.player.SaveData.Level == 90) && (!Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("ysellian_message_10")))
        {
            Ysellian.Show("ysellian_message_10");
        }
        else
        {
            // This is the only place in Start that leads to Playing and CanShowHelp being set,
            // through the start animation's completion callback.
            ShowLevelStartMessage();
        }
    }

    /// <summary>
    /// Timeline from the call: the text fades in over 1 s while the image spins and pulses in scale
    /// without end. The image alpha rises to 0.4 at 0.5 s and then swings toward 0.2 from 0.8 s. At
    /// 2.5 s the text shrinks away and the image fades out. At about 3.5 s the image is hidden, its
    /// endless tweens are killed and play starts.
    /// </summary>
    public void ShowLevelStartMessage()
    {
        LevelStartText.gameObject.SetActive(true);
        LevelStartText.SetText(LocalizationManager.GetTermTranslation("levelstart"), Main.main.player.SaveData.Level);
        LevelStartImage.gameObject.SetActive(true);

        // Both alphas start at zero so the fades below begin from invisible.
        LevelStartImage.color = new Color(LevelStartImage.color.r, LevelStartImage.color.g, LevelStartImage.color.b, 0);
        LevelStartText.color = new Color(LevelStartText.color.r, LevelStartText.color.g, LevelStartText.color.b, 0);

        LevelStartText.DOFade(1, 1f);
        // Relative plus incremental looping adds another 180 degrees each 2.5 s loop, so the spin
        // never stops on its own. The DOKill on the transform in the fade-out callback is what
        // ends it.
        LevelStartImage.transform.DOLocalRotate(new Vector3(0, 0, 180), 2.5f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetRelative().SetEase(Ease.Linear);
        DOTween.ToAlpha(() => LevelStartImage.color, x => LevelStartImage.color = x, 0.4f, 0.3f).SetDelay(0.5f);
        // Tweens made with DOTween.ToAlpha have no target by default. SetTarget lets
        // LevelStartImage.DOKill below stop this endless pulse.
        DOTween.ToAlpha(() => LevelStartImage.color, x => LevelStartImage.color = x, 0.2f, 1f).SetDelay(0.8f).SetLoops(-1, LoopType.Yoyo).SetTarget(LevelStartImage);
        // Endless ping-pong between the current scale and 900; it targets the transform, so the
        // transform DOKill below stops it.
        LevelStartImage.transform.DOScale(Vector3.one * 900, 0.5f).SetLoops(-1, LoopType.Yoyo);
        LevelStartText.transform.DOScale(new Vector3(0, 0, 1), 1).SetDelay(2.5f).SetEase(Ease.InBack).OnComplete(() => {
            LevelStartText.gameObject.SetActive(false);
        });

        // This fade has no target and is not looped, so its OnComplete fires once. That callback
        // is the handoff from the intro to gameplay.
        DOTween.ToAlpha(() => LevelStartImage.color, x => LevelStartImage.color = x, 0, 1).SetDelay(2.5f).OnComplete(() => {
            LevelStartImage.gameObject.SetActive(false);
            LevelStartImage.DOKill();
            LevelStartImage.transform.DOKill();
            Board.board.Status = BoardStatus.bsPlaying;

            Playing = true;

            CanShowHelp = true;
        });
    }

    /// <summary>
    /// Runs at the fixed physics rate, so the timers below count in fixedDeltaTime steps.
    /// </summary>
    void FixedUpdate()
    {
        // Timers pause while any modal dialog is open, so time spent reading help does not count
        // toward the next tutorial's delay.
        if (Dialogs.Modals.Count == 0 && CanShowHelp)
        {
            PlayingTickCount += Time.fixedDeltaTime;

            LastHelpTickCount += Time.fixedDeltaTime;
        }

        if ((Board.board.isPlaying()) && (CanShowHelp) && (Dialogs.Modals.Count == 0))
        {
            // Unlocks are checked before tutorials on each tick, and both use the same timer
            // thresholds.
            CheckUnlockPower();

            CheckHelp();

            // With ShowHelp off the bonus countdown does not advance at all, so it resumes from
            // the same value if help is turned back on.
            if (Main.main.player.SaveData.ShowHelp)
            {            
                if (TemBonusPowerUp > 0)
                {
                    TemBonusPowerUp -= Time.fixedDeltaTime;

                    if (TemBonusPowerUp < 0)
                    {
                        // The key is stored as spelled here, and other code that checks or writes
                        // it has to use the same spelling.
                        if (!Main.main.player.SaveData.Help.Contains("Bonus_PoweUp"))
                        {
                            Main.main.player.SaveData.Help.Add("Bonus_PoweUp");

                            Dialogs.ShowDialog(formHelpBonusPowerUp, 0, ShowDialogEffect.Move);
                        }
                    }
                }
            }
        }

        // The moves panel is visible only in challenge mode, but its labels are refreshed in every
        // mode.
        MovementsLeft.gameObject.SetActive(Main.main.player.SaveData.GameMode == GameMode.gmChallenge);
        // After extra moves are bought, the main label is pinned to "0" and the remaining count
        // moves to a second label as "+N". For example, a limit of 25 with 20 used shows "+5". The
        // activeSelf check makes the slide-and-fade animation run only on the first tick after the
        // purchase.
        if (Board.board.Statistics.BoughtExtraMoves)
        {
            MovementsLeftLabel.text = "0";
            if (!MovementsLeftLabelExtraMoves.gameObject.activeSelf)
            {
                MovementsLeftLabelExtraMoves.gameObject.SetActive(true);
                MovementsLeftLabel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(49f, -5f), 0.5f, false).SetEase(Ease.OutBounce);
                MovementsLeftLabel.transform.DOScale(Vector3.one * 0.9f, 0.5f);
                MovementsLeftLabelExtraMoves.color = new Color(MovementsLeftLabelExtraMoves.color.r, MovementsLeftLabelExtraMoves.color.g, MovementsLeftLabelExtraMoves.color.b, 0f);
                MovementsLeftLabelExtraMoves.DOFade(1f, 0.5f);
            }
            MovementsLeftLabelExtraMoves.text = "+" + (Board.board.Info.MovementsLimit - Board.board.Statistics.Movements);
        }
        else
        {
            MovementsLeftLabel.text = (Board.board.Info.MovementsLimit - Board.board.Statistics.Movements).ToString();
        }
        // The help panel's label always shows the plain remaining count, whether or not extra
        // moves were bought.
        MovementsLeftLabelHelp.text = (Board.board.Info.MovementsLimit - Board.board.Statistics.Movements).ToString();

        labelScore.SetValue(Board.board.Statistics.Score);

        // Coins still animating are subtracted from the shown total. For example, 500 coins with
        // 20 still animating show "480", and the two coin labels are kept identical.
        labelCoin.text = (Main.main.player.SaveData.Coin - (int)Board.board.Statistics.CoinsAnimating).ToString();
        labelCoinHelp.text = labelCoin.text;

        // While any dialog is open, LastMovementTickCount is forced to -1. This makes the "> 1"
        // check below fail and restarts the count from -1 once the dialog closes.
        if (Dialogs.Modals.Count > 0)
        {
            Board.board.LastMovementTickCount = -1f;
        }
        // The no-moves dialog needs all of these: play started, no modal, board playing, no move
        // available, and more than one second since the last movement and the last spawn. Chest
        // animations must also be finished, with ChestsAnimating null. Playing is cleared so the
        // dialog opens once.
        if ((Playing) && (Dialogs.Modals.Count == 0) 
            && (Board.board.Status == BoardStatus.bsPlaying) 
            && (!Board.board.HaveMovementsAvailable())
            && (Board.board.LastMovementTickCount > 1f) 
            && (Board.board.LastSpawnTickCount > 1f) 
            && (Board.board.ChestsAnimating == null))
        {
            Playing = false;
            Dialogs.ShowDialog(formNoMovesLeft, 0, ShowDialogEffect.Move);
        }

        // In cheat mode, pressing S runs the full hammer shuffle with nothing removed.
        if (Main.main.MainConfig.CheatMode)
        {
            if (Input.GetKeyDown(KeyCode.S))
            {
                FazShuffle();
            }
        }
    }

    public void Hide()
    {
        // Sends both side bars to local Y 1000 over half a second; this is an absolute position,
        // not an offset.
        leftBar.transform.DOLocalMoveY(1000f, 0.5f).SetEase(Ease.InQuad);
        rightbar.transform.DOLocalMoveY(1000f, 0.5f).SetEase(Ease.InQuad);
    }

    /// <summary>
    /// Expects the bars at their resting position. It pushes them up 1000 units and then tweens
    /// them down by the same relative amount, so they land back where they began. When the left bar
    /// arrives it shows the hero bar, whose skill group was made transparent first. When the right
    /// bar arrives it starts the board fade-in.
    /// </summary>
    public void Show()
    {
        leftBar.anchoredPosition = new Vector2(leftBar.anchoredPosition.x, leftBar.anchoredPosition.y + 1000);
        rightbar.anchoredPosition = new Vector2(rightbar.anchoredPosition.x, rightbar.anchoredPosition.y + 1000);
        HeroBar.btSkillGroup.alpha = 0;

        leftBar.transform.DOLocalMoveY(-1000f, 1.5f).SetEase(Ease.OutCirc).SetRelative().OnComplete(() => {
            HeroBar.Show();
        });
        rightbar.transform.DOLocalMoveY(-1000f, 1.5f).SetEase(Ease.OutCirc).SetRelative().OnComplete(FadeIn);
    }

    void FadeIn()
    {
        Board.board.FadeIn();         
    }
    // -------------------------------------------------------------------------------- TOOLS

    public void RestartLevel()
    {
        // Cleared before reloading so the sound groups this creator made are not removed on the
        // scene change.
        DynamicSoundGroupCreator.removeGroupsOnSceneChange = false;

        Loading.instance.LoadLevel("level");
    }

    public void BackToMap()
    {
        // Hero bar progress is saved before the fade, so it is stored even though the scene change
        // only starts after the 1-second fade to black.
        HeroBar.instance.SaveHeroBarProgress();

        Main.main.FadeInBlack(
            () => {
            Loading.instance.PreFadeIn("map");
        }, 1f
            );
    }

    public void Menu()
    {
        Dialogs.ShowDialog(formMenu, 0, ShowDialogEffect.Move);
    }

    // -------------------------------------------------------------------------------- OPTIONS MENU

    public void ChangeShowHelp(tk2dUIToggleButton button)
    {
        Main.main.player.SaveData.ShowHelp = button.IsOn;
    }

    public void ShowOptions()
    {
        // The menu is closed before options open, so only one of the two dialogs is up at a time.
        Dialogs.CloseDialog(formMenu);
        Dialogs.ShowDialog(Main.main.formOptions, 0, ShowDialogEffect.Move);
    }


    // -------------------------------------------------------------------------------- EXIT LEVEL
    public void MainMenu()
    {
        Loading.instance.LoadLevel("mainmenu");
    }

    /// <summary>
    /// Plays the hammer animation and shuffles the board at the strike. UI input is blocked for 3.6
    /// s (1.2 × 3), which matches the moment the hammer finishes returning. PorcentagemToRemove is
    /// passed unchanged to Board.board.FazShuffle.
    /// </summary>
    public void FazShuffle(float PorcentagemToRemove = 0f)
    {
        Main.main.SetBlockedUITickCount(1.2f * 3f);

        // The big hammer starts at the small hammer icon's position and 0.23 scale, so it appears
        // to grow out of the icon. It then grows to 0.7 and moves to its strike spot within 1 s.
        HammerBig.gameObject.SetActive(true);
        HammerBig.color = Color.white;
        HammerBig.transform.localScale = Vector3.one * 0.23f;
        HammerBig.transform.position = HammerSmallImage.transform.position;            
        HammerBig.transform.DOScale(Vector3.one * 0.7f, 1f).SetEase(Ease.OutBack);
        HammerBig.transform.DOLocalMove(new Vector3(171f, 70f, 0f), 1, false).SetEase(Ease.InOutSine);
        // The wind-up to -60 degrees starts at 1.2 s. The 180-degree swing starts at 1.7 s and
        // ends at 2.2 s, and its completion shakes every camera and performs the actual shuffle.
        HammerBig.transform.DOLocalRotate(new Vector3(0f, 0f, -60f), 0.5f, RotateMode.FastBeyond360).SetDelay(1.2f);
        HammerBig.transform.DOLocalRotate(new Vector3(0f, 0f, 180f), 0.5f, RotateMode.LocalAxisAdd).SetDelay(1.7f).SetEase(Ease.OutBack).OnComplete(
            () => {
                CameraShake.ShakeAll();
                Board.board.FazShuffle(PorcentagemToRemove);
            }
        );
        // The hammer sound is requested now with a 1.65 s delay, so it plays during the swing
        // instead of at the start.
        MasterAudio.PlaySound("sfx_hammer", 1f, null, 1.65f, null, false, false);
        // After the strike the hammer turns back to zero rotation. From 2.8 s it shrinks and flies
        // back to the icon, and it fades from 3.5 s. It stays active but invisible afterwards.
        HammerBig.transform.DOLocalRotate(Vector3.zero, 1, RotateMode.FastBeyond360).SetDelay(2.2f);
        HammerBig.DOFade(0f, 0.3f).SetDelay(3.5f);
        HammerBig.transform.DOScale(Vector3.one * 0.23f, 0.8f).SetDelay(2.8f).SetEase(Ease.InBack);
        HammerBig.transform.DOMove(HammerSmallImage.transform.position, 0.8f, false).SetDelay(2.8f).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// At most one tutorial opens per tick. Within a level, the else-if chain reaches a tutorial
    /// only after the earlier tags are recorded, so they appear in order, each at least 2 s of
    /// unpaused play after the last. On level 1, for example, chest help comes first, then
    /// swap-mode help, then moves help once more than 3 moves are made in challenge mode.
    /// </summary>
    void CheckHelp()
    {
        if ((Board.board.Status == BoardStatus.bsPlaying)
            && (Main.main.player.SaveData.ShowHelp) && (Dialogs.Modals.Count == 0) && (PlayingTickCount > 1f) && (LastHelpTickCount > 2f))
        {
            if (Main.main.player.SaveData.Level == 1)
            {
                // Pattern used by most tutorials: the if body runs when the help opens and moves
                // the highlighted objects and all their children to "UIGlobal". The callback given
                // to formHelp sets them back to "Board", not to whatever layer they had before.
                if (CheckNeedShowHelp(1, new[] { "help_chest"}, 0f, -120f, () => {
                    foreach (Token token in Board.board.ChestList)
                    {
                        token.gameObject.layer = LayerMask.NameToLayer("Board");
                        foreach (Transform t in token.transform.GetComponentsInChildren<Transform>())
                        {
                            t.gameObject.layer = LayerMask.NameToLayer("Board");
                        }
                    }
                }))
                {
                    foreach (Token token in Board.board.ChestList)
                    {
                        token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        foreach (Transform t in token.transform.GetComponentsInChildren<Transform>())
                        {
                            t.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        }
                    }
                }
                else if (CheckNeedShowHelp(1, new[] { "help_swapmode" }, 0f, 0, null))
                {
                    // Levels 14 and 30 make the same three calls, which show a board hint together
                    // with the help.
                    Board.board.ShowingHelpSwapMode = true;
                    Board.board.MostrandoHintVeioLoading = true;
                    Board.board.ShowHint();
                }
                else if ((Main.main.player.SaveData.GameMode == GameMode.gmChallenge) && (Board.board.Statistics.Movements > 3) && (CheckNeedShowHelp(1, new[] { "help_moves"}, 40f, 0f, () => {
                    PanelHelpMovements.gameObject.SetActive(false);
                    this.ArrowHelp.transform.DOScale(new Vector3(0f, 0f, 1f), 0.5f).OnComplete(() => {
                        this.ArrowHelp.transform.SetParent(this.formHelp.transform);
                        this.ArrowHelp.gameObject.SetActive(false);
                    });
                })))
                {     
                    // The help copy of the moves panel is placed over the real panel, and the
                    // arrow is parented to it so the arrow follows the copy. The negative X scale
                    // mirrors the arrow. The callback shrinks the arrow and returns it under
                    // formHelp before hiding it.
                    PanelHelpMovements.transform.position = PanelMovements.transform.position;
                    this.ArrowHelp.transform.SetParent(PanelHelpMovements.transform);
                    this.ArrowHelp.transform.localPosition = new Vector3(210f, -10f, -1f);
                    this.ArrowHelp.Offset = new Vector2(-50f, 0f);
                    this.ArrowHelp.transform.localScale = new Vector3(0f, 0f, 1f);
                    this.ArrowHelp.transform.DOScale(new Vector3(-0.6f, 0.6f, 0.6f), 1f);
                    this.ArrowHelp.gameObject.SetActive(true);
                    PanelHelpMovements.gameObject.SetActive(true);
                }
            }
            else if (Main.main.player.SaveData.Level == 2)
            {
                // Only Box tokens are raised to "UIGlobal" for the crystal help.
                if (CheckNeedShowHelp(1, new[] { "help_crystal" }, 190f, -170f, () =>
                {
                    foreach (Token token in Board.board.TokenList)
                    {
                        if (token.Info.TipoToken == TipoToken.Box)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("Board");
                            foreach (Transform t in token.transform.GetComponentsInChildren<Transform>())
                            {
                                t.gameObject.layer = LayerMask.NameToLayer("Board");
                            }
                        }
                    }
                }))
                {
                    foreach (Token token in Board.board.TokenList)
                    {
                        if (token.Info.TipoToken == TipoToken.Box)
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            foreach (Transform t in token.transform.GetComponentsInChildren<Transform>())
                            {
                                t.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            }
                        }
                    }
                }
                else if ((Board.board.Statistics.Movements >= 4) && (CheckNeedShowHelp(1, new[] { "help_taskbar"}, 50f, 0, () =>
                {
                    foreach (LevelObjective objective in LevelObjectives.instance.Objectives)
                    {
                        objective.gameObject.layer = LayerMask.NameToLayer("Default");
                        if (objective.GetComponentInChildren<TMPro.TextMeshPro>() != null)
                        {
                            objective.GetComponentInChildren<TMPro.TextMeshPro>().gameObject.layer = LayerMask.NameToLayer("Default");
                        }
                    }
                    this.ArrowHelp.transform.DOScale(new Vector3(0f, 0f, 1f), 0.5f).OnComplete(() => {
                        this.ArrowHelp.gameObject.SetActive(false);
                    });
                })))
                {
                    this.ArrowHelp.transform.localPosition = new Vector3(-260f, 190f, -1f);
                    this.ArrowHelp.Offset = new Vector2(-50f, 0f);
                    this.ArrowHelp.transform.localScale = new Vector3(0f, 0f, 1f);
                    // The same mirrored-arrow scale trick as in the moves help, here at about
                    // 0.714.
                    this.ArrowHelp.transform.DOScale(new Vector3(-0.7142857f, 0.7142857f, 0.7142857f), 1f);
                    this.ArrowHelp.gameObject.SetActive(true);
                    foreach (LevelObjective objective in LevelObjectives.instance.Objectives)
                    {
                        objective.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        if (objective.GetComponentInChildren<TMPro.TextMeshPro>() != null)
                        {
                            objective.GetComponentInChildren<TMPro.TextMeshPro>().gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        }
                    }
                }
            }
            else if (
                (Board.board.Statistics.Movements >= 2) 
                && (Main.main.player.SaveData.Level == 3) 
                && (CheckNeedShowHelp(1, new[] {"help_goldentile"}, 0f, 230f, () =>
            {
                BoardTab t;
                for (int x = 0; x < Board.board.Tabs.GetLength(0); x++)
                {
                    for (int y = 0; y < Board.board.Tabs.GetLength(1); y++)
                    {
                        t = Board.board.Tabs[x, y];
                        // Tabs with TokenSpecial of 0 or more are expected to have a child named
                        // "SpriteSpecialToken"; only that child's layer is changed, not its
                        // children.
                        if (t.TokenSpecial >= 0)
                        {
                            t.transform.FindChild("SpriteSpecialToken").gameObject.layer = LayerMask.NameToLayer("Board");
                        }
                    }
                }
                PanelHelpCoin.gameObject.SetActive(false);
            })))
            {
                BoardTab t;
                for (int x = 0; x < Board.board.Tabs.GetLength(0); x++)
                {
                    for (int y = 0; y < Board.board.Tabs.GetLength(1); y++)
                    {
                        t = Board.board.Tabs[x, y];
                        if (t.TokenSpecial >= 0)
                        {
                            t.transform.FindChild("SpriteSpecialToken").gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        }
                    }
                }
                PanelHelpCoin.gameObject.SetActive(true);
            }
            else if (Main.main.player.SaveData.Level == 4)
            {
                if (CheckNeedShowHelp(1, new[] { "help_upgrade"}, 0f, 0f, () => {
                    this.ArrowHelp.transform.DOScale(new Vector3(0f, 0f, 1f), 0.5f).OnComplete(() => {
                        this.ArrowHelp.transform.SetParent(this.formHelp.transform);
                        this.ArrowHelp.gameObject.SetActive(false);
                    });
                    // Restores the upgrade button to the parent saved in OldParent when the
                    // tutorial opened.
                    btUpgradePowerUp1.SetParent(OldParent);
                }))
                {
                    // The parent is saved before the move. SetParent keeps world position by
                    // default, so the button stays where it was but now sits under CanvasFront as
                    // its last child, which draws it over its siblings.
                    OldParent = btUpgradePowerUp1.transform.parent;
                    btUpgradePowerUp1.SetParent(CanvasFront);
                    btUpgradePowerUp1.SetAsLastSibling();
                    this.ArrowHelp.transform.SetParent(CanvasFront.transform);
                    this.ArrowHelp.transform.position = new Vector3(btUpgradePowerUp1.transform.position.x - 150f, btUpgradePowerUp1.transform.position.y, -1f);
                    this.ArrowHelp.Offset = new Vector2(50, 0);
                    this.ArrowHelp.transform.localScale = new Vector3(0f, 0f, 1f);
                    this.ArrowHelp.transform.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 1f);
                    this.ArrowHelp.gameObject.SetActive(true);
                }
                else if ((LevelScore.instance.Star1Ready) && (CheckNeedShowHelp(1, new[] { "help_score"}, 0f, 0f, () => {
                    this.ArrowHelp.transform.DOScale(new Vector3(0f, 0f, 1f), 0.5f).OnComplete(() => {
                        this.ArrowHelp.transform.SetParent(this.formHelp.transform);
                        this.ArrowHelp.gameObject.SetActive(false);
                    });
                    PanelScore.SetParent(OldParent);
                })))
                {
                    OldParent = PanelScore.transform.parent;
                    PanelScore.SetParent(CanvasFront);
                    PanelScore.SetAsLastSibling();
                    // The arrow is parented to PanelScore and placed 150 units to its left by
                    // anchored position. Both are set to last sibling so they draw above the rest
                    // of CanvasFront.
                    this.ArrowHelp.transform.SetParent(PanelScore.transform);
                    this.ArrowHelp.GetComponent<RectTransform>().anchoredPosition  = new Vector3(-150f, 0f, -1f);
                    this.ArrowHelp.Offset = new Vector2(50, 0);
                    this.ArrowHelp.transform.localScale = new Vector3(0f, 0f, 1f);
                    this.ArrowHelp.transform.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 1f);
                    this.ArrowHelp.GetComponent<RectTransform>().SetAsLastSibling();
                    this.ArrowHelp.gameObject.SetActive(true);
                }
            }
            else if ((Main.main.player.SaveData.Level == 6) && (CheckNeedShowHelp(1, new[] { "help_chain" }, 0f, 160f, () => {
                foreach (Token token in Board.board.TokenList)
                {
                    // Tokens are matched by PresoPattern equal to "chain", not by token type.
                    if (token.PresoPattern == "chain")
                    {
                        token.gameObject.layer = LayerMask.NameToLayer("Board");
                        foreach (Transform t in token.transform.GetComponentsInChildren<Transform>())
                        {
                            t.gameObject.layer = LayerMask.NameToLayer("Board");
                        }
                    }
                }
            })))
            {
                foreach (Token token in Board.board.TokenList)
                {
                    if (token.PresoPattern == "chain")
                    {
                        token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        foreach (Transform t in token.transform.GetComponentsInChildren<Transform>())
                        {
                            t.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        }
                    }
                }
            }
            else if ((Main.main.player.SaveData.Level == 9) && (CheckNeedShowHelp(1, new[] { "help_stone" }, 0f, 160f, () => {
                foreach (Token token in Board.board.TokenList)
                {
                    if (token.Info.TipoToken  == TipoToken.Stone)
                    {
                        token.gameObject.layer = LayerMask.NameToLayer("Board");
                        foreach (Transform t in token.transform.GetComponentsInChildren<Transform>())
                        {
                            t.gameObject.layer = LayerMask.NameToLayer("Board");
                        }
                    }
                }
            })))
            {
                foreach (Token token in Board.board.TokenList)
                {
                    if (token.Info.TipoToken == TipoToken.Stone)
                    {
                        token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        foreach (Transform t in token.transform.GetComponentsInChildren<Transform>())
                        {
                            t.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        }
                    }
                }
            }
            else if ((Main.main.player.SaveData.Level == 18) && (CheckNeedShowHelp(Main.main.player.SaveData.ActiveHero, new[] { "help_thing" }, 0f, 40, () => {
                foreach (Token token in Board.board.TokenList)
                {
                    if (token.Info.TipoToken == TipoToken.Thing)
                    {
                        token.gameObject.layer = LayerMask.NameToLayer("Board");
                        foreach (Transform t in token.transform.GetComponentsInChildren<Transform>())
                        {
                            t.gameObject.layer = LayerMask.NameToLayer("Board");
                        }
                    }
                }
            })))
            {
                foreach (Token token in Board.board.TokenList)
                {
                    if (token.Info.TipoToken == TipoToken.Thing)
                    {
                        token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        foreach (Transform t in token.transform.GetComponentsInChildren<Transform>())
                        {
                            t.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        }
                    }
                }
            }
            else if ((Main.main.player.SaveData.Level == 14) && (CheckNeedShowHelp(Main.main.player.SaveData.ActiveHero, new[] { "help_lava" }, 0f, 40, () =>
            {
                foreach (Token token in Board.board.TokenList)
                {
                    if (token.Info.TipoToken == TipoToken.Lava)
                    {
                        token.gameObject.layer = LayerMask.NameToLayer("Board");
                        foreach (Transform t in token.transform.GetComponentsInChildren<Transform>())
                        {
                            t.gameObject.layer = LayerMask.NameToLayer("Board");
                        }
                    }
                }
            })))
            {
                foreach (Token token in Board.board.TokenList)
                {
                    if (token.Info.TipoToken == TipoToken.Lava)
                    {
                        token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        foreach (Transform t in token.transform.GetComponentsInChildren<Transform>())
                        {
                            t.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        }
                    }
                }
                Board.board.ShowingHelpSwapMode = true;
                Board.board.MostrandoHintVeioLoading = true;
                Board.board.ShowHint();
            }
            else if ((Main.main.player.SaveData.Level == 30) && (CheckNeedShowHelp(Main.main.player.SaveData.ActiveHero, new[] { "help_ice" }, 0f, 140, () =>
            {
                foreach (Token token in Board.board.TokenList)
                {
                    if (token.Info.TipoToken == TipoToken.Ice)
                    {
                        token.gameObject.layer = LayerMask.NameToLayer("Board");
                        foreach (Transform t in token.transform.GetComponentsInChildren<Transform>())
                        {
                            t.gameObject.layer = LayerMask.NameToLayer("Board");
                        }
                    }
                }
            })))
            {
                foreach (Token token in Board.board.TokenList)
                {
                    if (token.Info.TipoToken == TipoToken.Ice)
                    {
                        token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        foreach (Transform t in token.transform.GetComponentsInChildren<Transform>())
                        {
                            t.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                        }
                    }
                }
                Board.board.ShowingHelpSwapMode = true;
                Board.board.MostrandoHintVeioLoading = true;
                Board.board.ShowHint();
            }
        }
    }
    
    /// <summary>
    /// Checks levels 3, 8, 16 and 26 in order and stops at the first power-up it unlocks. Each
    /// power-up unlocks only once, because CheckNeedUnlock skips it once its Unlocked flag is set.
    /// Unlocks do not reset LastHelpTickCount.
    /// </summary>
    public void CheckUnlockPower()
    {
        if ((Board.board.Status == BoardStatus.bsPlaying) && (Dialogs.Modals.Count == 0) && (PlayingTickCount > 1f) && (LastHelpTickCount > 2f))
        {
            if (CheckNeedUnlock(3, LevelPowerUps.Sword, "help_sword",1))
            {
                return;
            }

            if (CheckNeedUnlock(8, LevelPowerUps.Mace, "help_mace",1))
            {
                return;
            }

            if (CheckNeedUnlock(16, LevelPowerUps.Hammer, "help_hammer", Main.main.player.SaveData.ActiveHero))
            {
                return;
            }

            if (CheckNeedUnlock(26, LevelPowerUps.Staff, "help_staff", Main.main.player.SaveData.ActiveHero))
            {
                return;
            }

        }
    }

    /// <summary>
    /// Unlocks only on the matching level and only if not already unlocked. It sets the power-up's
    /// save to level 1 with 1000 tokens and shows its button on the power-up bar. The unlock
    /// happens even when help is off; ShowHelp controls only whether the announcement dialog
    /// appears. It returns true whenever it unlocked something.
    /// </summary>
    public bool CheckNeedUnlock(int Level, LevelPowerUps PowerUp, string textTag, int Char)
    {
        if ((Main.main.player.SaveData.Level == Level) && (!(Main.main.player.GetPowerUpSave(PowerUp).Unlocked)))
        {
            Main.main.player.GetPowerUpSave(PowerUp).Unlocked = true;
            Main.main.player.GetPowerUpSave(PowerUp).Level = 1;
            Main.main.player.GetPowerUpSave(PowerUp).Tokens = 1000;
            LevelPowerUpBar.instance.GetPowerUp(PowerUp).gameObject.SetActive(true);
            LevelPowerUpBar.instance.GetPowerUp(PowerUp).ControlLevelUnlock();

            if (Main.main.player.SaveData.ShowHelp)
            {
                formPowerUpUnlocked.Show(textTag, PowerUp, Char, 0, 0);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only Tags[0] is checked and recorded; the whole array, X, Y and the callback go to formHelp
    /// unchanged. An empty array throws IndexOutOfRangeException. The tag is recorded before the
    /// form opens, so the help counts as shown even if the player never finishes it. Resetting
    /// LastHelpTickCount starts the 2-second gap before the next tutorial.
    /// </summary>
    public bool CheckNeedShowHelp(int Char, string[] Tags, float X, float Y, System.Action onComplete)
    {
        if (!Main.main.player.SaveData.Help.Contains(Tags[0]))
        {
            Main.main.player.SaveData.Help.Add(Tags[0]);
            this.formHelp.Show(Char, Tags, X, Y, onComplete);
            LastHelpTickCount = 0f;
            return true;
        }
        return false;
    }
}
