/*
 * Drives the level map screen. On each fixed step it opens at most one pending popup: a finished
 * or new quest, then a newly unlocked hero, then a one-time scroll to the selected level button.
 * It also watches for the ending sequence and the demo limit. ShowDialog picks a story dialog by
 * matching the player's UnlockedLevel against a fixed table, and formDialog saves a tag for each
 * dialog it finishes, which NeedShowDialog checks so the dialog does not play again. The scroll
 * offset is written to save data every step and read back in Start, so the map reopens where it
 * was left.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Map : MonoBehaviour
{
    [Header("Editor")]
    public Camera MapCamera;

    public RectTransform Content;
    public Dialog formMenu;
    public formHelpMap formHelpMap;
    public RectTransform btPlay;

    /// <summary>
    /// DOTween.KillAll stops every running tween, not only this map's. Passing false kills them
    /// where they are instead of jumping them to their end values.
    /// </summary>
    public void OnDisable()
    {
        DOTween.KillAll(false);
    }

    /// <summary>
    /// Set in Awake. MapLevel and MapQuest reach the map through this field, so only one Map should
    /// be active at a time.
    /// </summary>
    public static Map instance;
    public RectTransform ScrollView;
    /// <summary>
    /// Keeps FixedUpdate from opening the demo-ended dialog more than once per map session.
    /// </summary>
    bool ShowedDemoMessage;
    public Dialog formHero;
    public Dialog formDemoEnded;
    public formDialog formDialog;
    public Dialog formQuests;
    public formNewHero formNewHero;
    public formHeroEnding formHeroEnding;
    public Ysellian Ysellian;
    /// <summary>
    /// getQuestSprite searches this list by sprite name, so each sprite's name must equal a quest's
    /// ingredient string.
    /// </summary>
    public List<Sprite> QuestSprites = new List<Sprite>();

    void Awake()
    {
        instance = this;
        // Runs in Awake, before any Start, so the quest data is checked before the level buttons
        // and the dialog checks read it.
        Main.main.player.CheckIfQuestsAreCorrect();
    }

    // Use this for initialization
    void Start()
    {
        // Restores the vertical scroll offset that FixedUpdate saves every step.
        Content.anchoredPosition = new Vector2(0, Main.main.player.SaveData.MapOffSet);
        Invoke("ShowDialog", 1);
        Main.main.SetBlockedUITickCount(1);
        // Only players past level 1 get the automatic scroll to the selected button, which starts
        // after 1.5 seconds. The value -1 disables it, because FixedUpdate only counts down
        // positive values.
        NeedFocusButtonTickCount = Main.main.player.SaveData.Level > 1 ? 1.5f : -1;
        FixedUpdate();

        ShowDialog();

        Main.main.FadeOutBlack();
    }

    /// <summary>
    /// Seconds left before the map scrolls to the active level button. Zero or below means the
    /// scroll is done or disabled.
    /// </summary>
    public float NeedFocusButtonTickCount = 1.5f;
    /// <summary>
    /// Popups wait until no modal is open and Main's UI block counter has reached zero.
    /// </summary>
    private bool CanShowDialog()
    {
        return Dialogs.Modals.Count == 0 && Main.main.BlockedUITickCount <= 0;
    }

    void FixedUpdate()
    {
        if (CanShowDialog())
        {
            // Returning on the first popup opened means only one of quest, hero or scroll starts
            // per step. The level cap, the ending check and the offset save are skipped for that
            // step too.
            if (CheckNewQuest())
                return;

            if (CheckUnlockedHero())
                return;

            if (Dialogs.Modals.Count == 0 && NeedFocusButtonTickCount > 0)
            {
                NeedFocusButtonTickCount -= Time.fixedDeltaTime;
                if (NeedFocusButtonTickCount <= 0 && MapLevel.ActiveMapLevelButton != null)
                {
                    var ActiveButtonY = MapLevel.ActiveMapLevelButton.GetComponent<RectTransform>().anchoredPosition.y;
                    // Maps the button's y to a content offset of 2064 - y, clamped to 768..3264.
                    // Example: a button at y 500 gives 1564, and a button at y 2000 gives 64,
                    // which is raised to 768. The scroll tween lasts 2 seconds.
                    Content.DOAnchorPos(new Vector2(Content.anchoredPosition.x, Mathf.Clamp(2064 - ActiveButtonY, 768, 3264)), 2).SetEase(Ease.InOutSine);
                    // Zero stops the countdown, so the scroll runs only once.
                    NeedFocusButtonTickCount = 0;
                }
            }
        }

        if (Main.main.player.SaveData.Level > 100)
        {
            // Keeps the selected level within the 100 playable levels.
            Main.main.player.SaveData.Level = 100;
        }

        CheckEndingDialogs();




        // Saved every step, including while the focus tween is running, so the stored offset
        // always matches the latest position.
        Main.main.player.SaveData.MapOffSet = Content.anchoredPosition.y;

        // Requires the counter to be at -1 or below. This is a later point than the zero limit
        // that CanShowDialog uses.
        if (Main.main.MainConfig.Demo && Main.main.BlockedUITickCount <= -1 && !ShowedDemoMessage && Dialogs.Modals.Count == 0)
        {
            ShowDemoMessage();
        }
    }

    /// <summary>
    /// The ending runs in two steps once level 101 is unlocked and dialog101 has been seen. First
    /// Ysellian shows game_end_1 and the UI is blocked for 5. On a later step, when Ysellian is
    /// hidden again, the hero ending form opens. Each tag is saved before its step is shown, so
    /// each step happens once.
    /// </summary>
    private void CheckEndingDialogs()
    {
        if (Main.main.player.SaveData.UnlockedLevel == 101 && Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("dialog101")
            && Main.main.BlockedUITickCount <= 0 && Dialogs.Modals.Count == 0 && !Ysellian.gameObject.activeSelf)
        {

            if (!Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("game_end_1"))
            {
                Main.main.player.SaveData.PlayerDialog.Dialogs.Add("game_end_1");
                Ysellian.Show("game_end_1");
                Main.main.SetBlockedUITickCount(5);


            }
            else if (!Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("game_end_heroes"))
            {
                Main.main.player.SaveData.PlayerDialog.Dialogs.Add("game_end_heroes");
                formHeroEnding.Show();
            }
        }
    }

    /// <summary>
    /// Each level maps to one hero: level 2 to hero 1, 10 to 4, 20 to 3, 28 to 5 and 38 to 2. The
    /// hero is marked unlocked before the form shows, so each check fires once. Only hero 1 also
    /// becomes the active hero.
    /// </summary>
    private bool CheckUnlockedHero()
    {
        if (Main.main.player.SaveData.Level == 2 && !Main.main.player.SaveData.getHero(1).Unlocked)
        {
            Main.main.player.SaveData.getHero(1).Unlocked = true;
            Main.main.player.SaveData.ActiveHero = 1;
            formNewHero.Show(1);
            return true;
        }

        if (Main.main.player.SaveData.Level == 38 && !Main.main.player.SaveData.getHero(2).Unlocked)
        {
            Main.main.player.SaveData.getHero(2).Unlocked = true;

            formNewHero.Show(2);
            return true;
        }

        if (Main.main.player.SaveData.Level == 20 && !Main.main.player.SaveData.getHero(3).Unlocked)
        {
            Main.main.player.SaveData.getHero(3).Unlocked = true;

            formNewHero.Show(3);
            return true;
        }

        if (Main.main.player.SaveData.Level == 10 && !Main.main.player.SaveData.getHero(4).Unlocked)
        {
            Main.main.player.SaveData.getHero(4).Unlocked = true;

            formNewHero.Show(4);
            return true;
        }

        if (Main.main.player.SaveData.Level == 28 && !Main.main.player.SaveData.getHero(5).Unlocked)
        {
            Main.main.player.SaveData.getHero(5).Unlocked = true;

            formNewHero.Show(5);
            return true;
        }


        return false;
    }

    /// <summary>
    /// Quests that have reached their count but are not yet marked Completed come before newly
    /// added quests. Both cases open the quests dialog and block the UI for 1. The check keeps
    /// returning true until a quest's Completed flag is set or its New flag is cleared.
    /// </summary>
    private bool CheckNewQuest()
    {
        foreach (Quest quest in Main.main.player.SaveData.PlayerQuests.Quests)
        {
            if (quest.QtdeFound >= quest.Qtde && !quest.Completed)
            {
                Dialogs.ShowDialog(formQuests, 1, ShowDialogEffect.Move);
                Main.main.SetBlockedUITickCount(1);
                return true;
            }
        }

        foreach (Quest quest in Main.main.player.SaveData.PlayerQuests.Quests)
        {
            if (quest.New)
            {
                Dialogs.ShowDialog(formQuests, 1, ShowDialogEffect.Move);
                Main.main.SetBlockedUITickCount(1);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Past level 15 this shows the demo-ended dialog, disables the play button and returns true.
    /// At level 15 or below it does nothing and returns false.
    /// </summary>
    private bool ShowDemoMessage()
    {
        if (Main.main.player.SaveData.Level > 15)
        {
            Dialogs.ShowDialog(formDemoEnded);
            ShowedDemoMessage = true;
            btPlay.GetComponent<UnityEngine.UI.Button>().interactable = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// In the demo, Play is refused past level 15. Otherwise it opens hero selection.
    /// </summary>
    public void Play()
    {
        if (Main.main.MainConfig.Demo && ShowDemoMessage())
            return;

        Dialogs.ShowDialog(formHero);
    }

    public void Menu()
    {
        Dialogs.ShowDialog(formMenu);
    }

    /// <summary>
    /// Saves before loading the main menu scene so progress and the map offset persist.
    /// </summary>
    public void MainMenu()
    {
        Main.main.Save();
        Loading.instance.LoadLevel("mainmenu");

    }

    public void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions);
    }

    public void QuitGame()
    {
        Dialogs.ShowDialog(Main.main.formQuitGame);
    }

    /// <summary>
    /// Each entry fires only when UnlockedLevel equals its level exactly and its dialog tag is not
    /// yet saved. Since UnlockedLevel holds one value, at most one entry matches per call. Example:
    /// at UnlockedLevel 24, two speakers talk and then quest10, needing 9, is added. Entries that
    /// pass null add no quests.
    /// </summary>
    public void ShowDialog()
    {
        if (NeedShowDialog(1))
            formDialog.Show(1, new DialogPersonagem[] { new DialogPersonagem("dialog1", Personagem.Peasant_01) }, new Quest[] { new Quest("quest1", 3) });

        if (NeedShowDialog(3))
            formDialog.Show(3, new DialogPersonagem[] { new DialogPersonagem("dialog2", Personagem.Peasant_01) }, new Quest[] { new Quest("quest2", 7) });

        if (NeedShowDialog(6))
            formDialog.Show(6, new DialogPersonagem[] { new DialogPersonagem("dialog3", Personagem.Peasant_01) }, new Quest[] {
                new Quest("quest3", 12),
                new Quest("quest4", 6)
            });

        if (NeedShowDialog(11))
            formDialog.Show(11, new DialogPersonagem[] { new DialogPersonagem("dialog4", Personagem.Peasant_01) }, null);


        if (NeedShowDialog(12))
            formDialog.Show(12, new DialogPersonagem[] { new DialogPersonagem("dialog5", Personagem.Peasant_02) }, new Quest[] { new Quest("quest5", 4) });

        if (NeedShowDialog(14))
            formDialog.Show(14, new DialogPersonagem[] { new DialogPersonagem("dialog6", Personagem.Peasant_02) }, new Quest[] { new Quest("quest6", 6) });

        if (NeedShowDialog(16))
            formDialog.Show(16, new DialogPersonagem[] { new DialogPersonagem("dialog7", Personagem.Peasant_02) }, new Quest[] { new Quest("quest7", 11) });

        if (NeedShowDialog(19))
            formDialog.Show(19, new DialogPersonagem[] { new DialogPersonagem("dialog8", Personagem.Peasant_02) }, new Quest[] {
                new Quest("quest8", 13),
                new Quest("quest9", 6)
            });


        if (NeedShowDialog(23))
            formDialog.Show(23, new DialogPersonagem[] { new DialogPersonagem("dialog9", Personagem.Peasant_02) }, null);


        if (NeedShowDialog(24))
            formDialog.Show(24, new DialogPersonagem[] {
                new DialogPersonagem("dialog10", Personagem.Peasant_03a),
                new DialogPersonagem("dialog11", Personagem.Peasant_03b)
            }, new Quest[] { new Quest("quest10", 9) });

        if (NeedShowDialog(27))
            formDialog.Show(27, new DialogPersonagem[] { new DialogPersonagem("dialog12", Personagem.Peasant_03a) }, new Quest[] { new Quest("quest11", 12) });


        if (NeedShowDialog(30))
            formDialog.Show(30, new DialogPersonagem[] { new DialogPersonagem("dialog13", Personagem.Peasant_03b) }, new Quest[] { new Quest("quest12", 19) });


        if (NeedShowDialog(34))
            formDialog.Show(34, new DialogPersonagem[] { new DialogPersonagem("dialog14", Personagem.Peasant_03a) }, new Quest[] { new Quest("quest13", 17) });

        if (NeedShowDialog(37))
            formDialog.Show(37, new DialogPersonagem[] { new DialogPersonagem("dialog15", Personagem.Peasant_03b) }, new Quest[] { new Quest("quest14", 12) });


        if (NeedShowDialog(39))
            formDialog.Show(39, new DialogPersonagem[] {
                new DialogPersonagem("dialog16", Personagem.Peasant_03a),
                new DialogPersonagem("dialog17", Personagem.Peasant_03b)
            }, null);

        if (NeedShowDialog(40))
            formDialog.Show(40, new DialogPersonagem[] { new DialogPersonagem("dialog18", Personagem.Peasant_04) }, new Quest[] { new Quest("quest15", 10) });


        if (NeedShowDialog(43))
            formDialog.Show(43, new DialogPersonagem[] { new DialogPersonagem("dialog19", Personagem.Peasant_04) }, new Quest[] { new Quest("quest16", 13) });


        if (NeedShowDialog(46))
            formDialog.Show(46, new DialogPersonagem[] { new DialogPersonagem("dialog20", Personagem.Peasant_04) }, new Quest[] {
                new Quest("quest17", 14),
                new Quest("quest18", 14)
            });



        if (NeedShowDialog(51))
            formDialog.Show(51, new DialogPersonagem[] { new DialogPersonagem("dialog21", Personagem.Peasant_04) }, new Quest[] {
                new Quest("quest19", 23),
                new Quest("quest20", 19)
            });


        if (NeedShowDialog(57))
            formDialog.Show(57, new DialogPersonagem[] { new DialogPersonagem("dialog22", Personagem.Peasant_04) }, null);


        if (NeedShowDialog(58))
            formDialog.Show(58, new DialogPersonagem[] { new DialogPersonagem("dialog23", Personagem.Peasant_05) }, new Quest[] { new Quest("quest21", 14) });


        if (NeedShowDialog(62))
            formDialog.Show(62, new DialogPersonagem[] { new DialogPersonagem("dialog24", Personagem.Peasant_05) }, new Quest[] { new Quest("quest22", 19) });


        if (NeedShowDialog(66))
            formDialog.Show(66, new DialogPersonagem[] { new DialogPersonagem("dialog25", Personagem.Peasant_05) }, new Quest[] {
                new Quest("quest23", 15),
                new Quest("quest24", 16)
            });



        if (NeedShowDialog(71))
            formDialog.Show(71, new DialogPersonagem[] { new DialogPersonagem("dialog26", Personagem.Peasant_05) }, new Quest[] {
                new Quest("quest25", 21),
                new Quest("quest26", 24)
            });


        if (NeedShowDialog(77))
            formDialog.Show(77, new DialogPersonagem[] { new DialogPersonagem("dialog27", Personagem.Peasant_05) }, null);


        if (NeedShowDialog(78))
            formDialog.Show(78, new DialogPersonagem[] { new DialogPersonagem("dialog28", Personagem.Peasant_06) }, new Quest[] {
                new Quest("quest27", 14)
            });


        if (NeedShowDialog(82))
            formDialog.Show(82, new DialogPersonagem[] { new DialogPersonagem("dialog29", Personagem.Peasant_06) }, new Quest[] {
                new Quest("quest28", 21)
            });


        if (NeedShowDialog(86))
            formDialog.Show(86, new DialogPersonagem[] { new DialogPersonagem("dialog30", Personagem.Peasant_06) }, new Quest[] {
                new Quest("quest29", 26),
                new Quest("quest30", 23)
            });



        if (NeedShowDialog(93))
            formDialog.Show(93, new DialogPersonagem[] { new DialogPersonagem("dialog31", Personagem.Peasant_06) }, new Quest[] {
                new Quest("quest31", 28),
                new Quest("quest32", 44)
            });



        if (NeedShowDialog(101))
            formDialog.Show(101, new DialogPersonagem[] { new DialogPersonagem("dialog32", Personagem.Peasant_06) }, null);
    }

    public void Quests()
    {
        Dialogs.ShowDialog(formQuests);
    }

    /// <summary>
    /// Builds the key as "dialog" plus the level, for example "dialog6" for level 6. This is the
    /// same key formDialog.NextDialog saves.
    /// </summary>
    bool NeedShowDialog(int _Level)
    {
        return !Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("dialog" + _Level)
            && Main.main.player.SaveData.UnlockedLevel == _Level;
    }


    /// <summary>
    /// Linear search by exact name. Returns null when no sprite matches.
    /// </summary>
    public Sprite getQuestSprite(string ingred)
    {
        foreach (Sprite sprite in QuestSprites)
            if (sprite.name == ingred)
                return sprite;

        return null;
    }

    /// <summary>
    /// Closes the demo-ended dialog, then opens the full-game page through Application.OpenURL.
    /// </summary>
    public void DemoEndedClose()
    {
        Dialogs.CloseDialog(formDemoEnded);
        Application.OpenURL("http://link.example/full-game");
    }
}
