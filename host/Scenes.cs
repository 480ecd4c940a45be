// The host's scene builders, one a scene: the objects, the scripts on them and the references between them,
// with the inspector values the scripts rely on, as the game's scenes hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Static builders for the non-level scenes, along with the sprite name lists the level
    /// builders reuse.
    /// </summary>
    public static class Scenes
    {
        /// <summary>The names under which the scripts look up the goals' sprites: tokens, then obstacles and the rest.</summary>
        public static readonly string[] TokenSprites = Enumerable.Range(1, 7).Select(i => "token" + i.ToString("00")).ToArray();
        /// <summary>
        /// The seven token names come first, then eight obstacle and chest names, for fifteen names
        /// in all.
        /// </summary>
        public static readonly string[] GoalSprites = TokenSprites.Concat(new[] { "chest_closed", "chain", "crystal", "ice_01", "lava_01", "metal1", "stone_01", "thing_01" }).ToArray();
        /// <summary>The quests' ingredients, item_01 to item_32.</summary>
        public static readonly string[] ItemSprites = Enumerable.Range(1, 32).Select(i => "item_" + i.ToString("00")).ToArray();

        /// <summary>
        /// Registers the eight scene builders under their names, from boot to map.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("boot", Boot);
            Engine.RegisterScene("musicsfx", MusicSfx);
            Engine.RegisterScene("splash", Splash);
            Engine.RegisterScene("mainmenu", MainMenuScene);
            Engine.RegisterScene("credits", CreditsScene);
            Engine.RegisterScene("intro", IntroScene);
            Engine.RegisterScene("loading", LoadingScene);
            Engine.RegisterScene("map", MapScene);
        }

        /// <summary>The persistent Main with MainConfig (woken first, so the save folder is known before Main reads the save), its canvas, and the publisher splash.</summary>
        static void Boot()
        {
            var root = Build.Obj("Main");
            var config = root.AddComponent<MainConfig>();
            var main = root.AddComponent<Main>();
            main.MainConfig = config;
            // Each boot starts Main with a fresh SaveData object.
            main.SaveData = new SaveData();
            config.Canvas = Build.Canvas("Canvas", root.transform);
            // The Black overlay is a child of the config's canvas and is colored black here.
            config.Black = Build.Add<Image>("Black", config.Canvas.transform, false);
            config.Black.color = Color.black;
            config.BuildVersion = Build.Add<TextMeshProUGUI>("BuildVersion", config.Canvas.transform);
            config.Publisher = Publisher.GarriTix;
            // Append adds gold_tile after the fifteen goal names, so the game sprites are named by
            // sixteen entries in that order.
            config.GameSprites.AddRange(Build.Sprites(GoalSprites.Append("gold_tile")));
            config.ExternalLevels = false;
            // The EventSystem and its StandaloneInputModule are children of Main.
            var events = Build.Add<EventSystem>("EventSystem", root.transform);
            events.gameObject.AddComponent<StandaloneInputModule>();

            // The publisher splash is built as a separate root object, not under Main. Its black
            // cover is a SpriteRenderer faded by SpriteFadeInOut.
            var splash = Build.Obj("PublisherSplash").AddComponent<PublisherSplash>();
            var black = Build.Obj("Black", splash.transform);
            black.AddComponent<SpriteRenderer>().color = Color.black;
            splash.Black = black.AddComponent<SpriteFadeInOut>();
            splash.SplashSprites = Build.Add<SpriteRenderer>("SplashSprites", splash.transform);
            // Splash1 is a sprite that carries only the name splash1.
            splash.Splash1 = new Sprite { name = "splash1" };
        }

        static void MusicSfx()
        {
            // The musicsfx scene holds only the MasterAudio object.
            Build.Obj("MasterAudio").AddComponent<MasterAudio>();
        }

        static void Splash()
        {
            Build.Fill(Build.Obj("Splash").AddComponent<global::Splash>());
        }

        static void MainMenuScene()
        {
            var canvas = Build.Canvas("Canvas");
            var menu = Build.Add<RectTransform>("MainMenu", canvas.transform).gameObject.AddComponent<MainMenu>();
            var t = menu.transform;
            // Play, Change Player, Options and Quit sit inside framePlay, while Extras and the
            // level editor button sit beside it.
            menu.framePlay = Build.Add<RectTransform>("framePlay", t);
            Build.Button("btPlay", menu.framePlay, menu, "Play");
            Build.Button("btChangePlayer", menu.framePlay, menu, "ChangePlayer");
            Build.Button("btOptions", menu.framePlay, menu, "Options");
            Build.Button("btQuit", menu.framePlay, menu, "Quit");
            // btExtras holds a CanvasGroup added onto the Extras button, not the button itself.
            menu.btExtras = Build.Button("btExtras", t, menu, "Extras").gameObject.AddComponent<CanvasGroup>();
            menu.btLevelEditor = Build.Button("btLevelEditor", t, menu, "LevelEditor").gameObject;

            var create = Build.Dialog<interfaceCreatePlayer>("formCreatePlayer", t);
            menu.formCreatePlayer = create.GetComponent<Dialog>();
            create.edName = Build.Add<InputField>("edName", create.transform);
            var gender = Build.Add<ToggleGroup>("Gender", create.transform);
            // cbLady and cbSir share the Gender group and call Lady and Sir on the create form.
            create.cbLady = Build.Toggle("cbLady", gender.transform, create, "Lady", gender);
            create.cbSir = Build.Toggle("cbSir", gender.transform, create, "Sir", gender);
            create.btOk = Build.Button("btOk", create.transform, create, "CreatePlayOk");
            // Cancel closes the Dialog directly, while OK goes through CreatePlayOk on the form.
            create.btCancel = Build.Button("btCancel", create.transform, menu.formCreatePlayer, "CloseDialog");
            OkEscape(menu.formCreatePlayer, create.btOk, create.btCancel);

            menu.formError = Build.Fill(Build.Dialog<formError>("formError", t));
            var errorOk = Build.Button("btOk", menu.formError.transform, menu.formError.GetComponent<Dialog>(), "CloseDialog");
            // The same button serves as both Return and Escape, so either key closes the error.
            OkEscape(menu.formError.GetComponent<Dialog>(), errorOk, errorOk);

            var mode = Build.Dialog<formGameMode>("formGameMode", t);
            menu.formGameMode = mode.GetComponent<Dialog>();
            var modes = Build.Add<ToggleGroup>("Modes", mode.transform);
            mode.cbRelaxed = Build.Toggle("cbRelaxed", modes.transform, null, null, modes);
            // Group holds cbRelaxed at index 0 and cbChallenge at index 1.
            mode.Group = new List<Toggle> { mode.cbRelaxed, Build.Toggle("cbChallenge", modes.transform, null, null, modes) };
            OkEscape(menu.formGameMode, Build.Button("btOk", mode.transform, mode, "Ok"), Build.Button("btCancel", mode.transform, mode, "Cancel"));

            var players = Build.Dialog<MainMenu_Players>("formPlayers", t);
            menu.formPlayers = players.GetComponent<Dialog>();
            players.ToggleGroup = Build.Add<ToggleGroup>("ToggleGroup", players.transform);
            players.Background = Build.UIObj("Background", players.transform);
            // Each toggle passes i - 1 as its fixed argument, so Player1 sends 0 and Player5 sends
            // 4. The toggles are added to PlayersList in that order, so a toggle's list index
            // matches its argument.
            for (var i = 1; i <= 5; i++)
            {
                var toggle = Build.Add<Toggle>("Player" + i, players.Background.transform);
                toggle.group = players.ToggleGroup;
                toggle.onValueChanged.AddPersistentListener(players, "SetSelectedIndex", i - 1);
                Build.Add<TextMeshProUGUI>("ButtonLabel", toggle.transform);
                players.PlayersList.Add(toggle);
            }
            players.btNew = Build.Button("btNew", players.transform, players, "New");
            players.btDelete = Build.Button("btDelete", players.transform, players, "Delete");
            OkEscape(menu.formPlayers, Build.Button("btOk", players.transform, players, "Ok"), Build.Button("btCancel", players.transform, menu.formPlayers, "CloseDialog"));
            // The delete confirmation is parented under the menu, not the players form. Yes and No
            // are its Return and Escape buttons.
            var delete = Build.Dialog<formDeletePlayer>("dialogDeletePlayer", t);
            players.dialogDeletePlayer = delete.GetComponent<Dialog>();
            players.deleteplayertext = Build.Add<TextMeshProUGUI>("deleteplayertext", delete.transform);
            OkEscape(players.dialogDeletePlayer, Build.Button("btYes", delete.transform, delete, "DeletePlayerOk"), Build.Button("btNo", delete.transform, delete, "DeletePlayerCancel"));

            Build.Fill(menu);
        }

        static void CreditsScene()
        {
            var credits = Build.Fill(Build.Obj("Credits").AddComponent<Credits>());
            // CreditsTime and MaxY are assigned after Build.Fill.
            credits.CreditsTime = 30;
            credits.MaxY = 3000;
        }

        static void IntroScene()
        {
            var intro = Build.Obj("Intro").AddComponent<Intro>();
            intro.btSkip = Build.Obj("btSkip", intro.transform);
            intro.btSkip.AddComponent<BoxCollider>();
            // The BoxCollider gives the tk2d item an area to receive clicks, and a click calls
            // Skip on the intro.
            intro.btSkip.AddComponent<tk2dUIItem>().sendMessageOnClick.AddPersistentListener(intro, "Skip");
            foreach (var fire in new[] { "Fire1", "Fire2", "Fire3" })
                intro.FireList.Add(Build.Add<ParticleSystem>(fire, intro.transform, false));
            Build.Fill(intro);
            // Black is not assigned in this method; it is read only after Build.Fill.
            intro.Black.gameObject.SetActive(false);
        }

        static void LoadingScene()
        {
            Build.Fill(Build.Obj("LoadingScreen").AddComponent<LoadingScreen>());
        }

        /// <summary>The world map: 100 level buttons under Content, and the forms that Map's fields name, each with its Dialog.</summary>
        static void MapScene()
        {
            var canvas = Build.Canvas("Canvas");
            var map = Build.Add<RectTransform>("Map", canvas.transform).gameObject.AddComponent<Map>();
            var t = map.transform;
            map.ScrollView = Build.Add<RectTransform>("ScrollView", t);
            map.Content = Build.Add<RectTransform>("Content", map.ScrollView);
            // Each of the 100 buttons gets a MapLevel holding its number, and a click goes to that
            // MapLevel. Buttons are stacked 60 apart, so level 1 sits at y 60 and level 100 at y
            // 6000.
            for (var level = 1; level <= 100; level++)
            {
                var button = Build.Button("MapLevel" + level, map.Content, null, null);
                var mapLevel = button.gameObject.AddComponent<MapLevel>();
                mapLevel.Level = level;
                button.onClick.AddPersistentListener(mapLevel, "Click");
                ((RectTransform)button.transform).anchoredPosition = new Vector2(0, level * 60);
                Build.Fill(mapLevel);
            }
            map.btPlay = (RectTransform)Build.Button("btPlay", t, map, "Play").transform;
            Build.Button("btMenu", t, map, "Menu");
            Build.Button("btQuests", t, map, "Quests");
            Build.Button("btMapOptions", t, map, "Options");
            // The quest sprites are named item_01 to item_32, the same names the board uses for
            // items.
            map.QuestSprites.AddRange(Build.Sprites(ItemSprites));

            map.formMenu = Build.Dialog<Dialog>("formMenu", t);
            var menu = map.formMenu.gameObject.AddComponent<formMenu>();
            // btOptions is a tk2dUIItem with no listener attached here.
            menu.btOptions = Build.Obj("btOptions", menu.transform).AddComponent<tk2dUIItem>();
            Build.Button("btMainMenu", menu.transform, map, "MainMenu");
            Build.Button("btQuit", menu.transform, map, "QuitGame");
            OkEscape(map.formMenu, null, Build.Button("btClose", menu.transform, map.formMenu, "CloseDialog"));

            map.formHelpMap = Build.Fill(Build.Dialog<formHelpMap>("formHelpMap", t));
            // The map help's close button is not passed to OkEscape, so no key is set to press it.
            Build.Button("btClose", map.formHelpMap.transform, map.formHelpMap, "CloseHelp");

            map.formDemoEnded = Build.Dialog<Dialog>("formDemoEnded", t);
            OkEscape(map.formDemoEnded, Build.Button("btOk", map.formDemoEnded.transform, map, "DemoEndedClose"), null);

            map.formDialog = Build.Dialog<formDialog>("formDialog", t);
            map.formDialog.QuestList = new List<Quest>();
            // Enum.GetNames lists Personagem's names in order of their underlying values. One
            // Spine character is added per name, in that order.
            foreach (var speaker in Enum.GetNames(typeof(Personagem))) map.formDialog.SpineChars.Add(Build.Add<SkeletonAnimation>(speaker, map.formDialog.transform).gameObject);
            Build.Fill(map.formDialog);
            var next = Build.Button("btNext", map.formDialog.transform, map.formDialog, "NextDialog");
            OkEscape(map.formDialog.GetComponent<Dialog>(), next, null);

            var quests = Build.Dialog<formQuests>("formQuests", t);
            map.formQuests = quests.GetComponent<Dialog>();
            quests.MapQuests = new List<MapQuest>();
            // Quest1 to Quest6 are each filled before the quests form itself.
            for (var i = 1; i <= 6; i++) quests.MapQuests.Add(Build.Fill(Build.Add<RectTransform>("Quest" + i, quests.transform).gameObject.AddComponent<MapQuest>()));
            Build.Fill(quests);
            OkEscape(map.formQuests, null, Build.Button("btClose", quests.transform, map.formQuests, "CloseDialog"));

            map.formNewHero = Build.Fill(Build.Dialog<formNewHero>("formNewHero", t));
            OkEscape(map.formNewHero.GetComponent<Dialog>(), Build.Button("btOk", map.formNewHero.transform, map.formNewHero.GetComponent<Dialog>(), "CloseDialog"), null);

            map.formHeroEnding = Build.Dialog<formHeroEnding>("formHeroEnding", t);
            // The Button sits on the ending form's own object, so a click on the form calls
            // ShowNext.
            map.formHeroEnding.gameObject.AddComponent<Button>().onClick.AddPersistentListener(map.formHeroEnding, "ShowNext");
            Build.Fill(map.formHeroEnding);
            // Ending1 to Ending3 are read after Build.Fill and hidden, so the form starts with
            // none showing.
            foreach (var ending in new[] { map.formHeroEnding.Ending1, map.formHeroEnding.Ending2, map.formHeroEnding.Ending3 }) ending.gameObject.SetActive(false);

            map.Ysellian = Build.Add<RectTransform>("Ysellian", t, false).gameObject.AddComponent<Ysellian>();
            map.Ysellian.Dialog = Build.Dialog<Dialog>("YsellianDialog", map.Ysellian.transform);
            Build.Fill(map.Ysellian);
            OkEscape(map.Ysellian.Dialog, Build.Button("btOk", map.Ysellian.Dialog.transform, map.Ysellian, "HideMap"), null);

            // The hero selection form is built last, just before the map is filled.
            map.formHero = HeroSelectionForm(t);
            Build.Fill(map);
        }

        /// <summary>Hero selection: the five heroes Hero01..Hero05, the level's goals and stars, Prior/Next and Play.</summary>
        static Dialog HeroSelectionForm(Transform parent)
        {
            var hero = Build.Dialog<HeroSelection>("formHero", parent);
            // Hero01 to Hero05 are images in HeroesList, in that order.
            for (var i = 1; i <= 5; i++) hero.HeroesList.Add(Build.Add<Image>("Hero0" + i, hero.transform));
            hero.ObjectiveBar = Build.Add<RectTransform>("ObjectiveBar", hero.transform);
            hero.SpriteList.AddRange(Build.Sprites(GoalSprites));
            // formHeroUnlocked is parented beside the hero form, not inside it.
            hero.formHeroUnlocked = Build.Dialog<Dialog>("formHeroUnlocked", parent);
            hero.labelHeroUnlocked = Build.Add<TextMeshProUGUI>("labelHeroUnlocked", hero.formHeroUnlocked.transform);
            OkEscape(hero.formHeroUnlocked, Build.Button("btOk", hero.formHeroUnlocked.transform, hero.formHeroUnlocked, "CloseDialog"), null);
            hero.btPlay = Build.Button("btPlay", hero.transform, hero, "Play");
            Build.Button("btPrior", hero.transform, hero, "Prior");
            Build.Button("btNext", hero.transform, hero, "Next");
            var dialog = hero.GetComponent<Dialog>();
            // Play is the Return button and btClose the Escape button for the hero form.
            OkEscape(dialog, hero.btPlay, Build.Button("btClose", hero.transform, dialog, "CloseDialog"));
            Build.Fill(hero);
            return dialog;
        }

        /// <summary>The buttons that Return and Escape press on a dialog.</summary>
        public static void OkEscape(Dialog dialog, Button ok, Button escape)
        {
            // Either button may be null, as several callers pass null for OK or for Escape.
            dialog.OkButton = ok;
            dialog.EscapeButton = escape;
        }
    }
}
