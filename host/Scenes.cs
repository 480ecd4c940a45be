// The host's scene builders, one a scene: the objects, the scripts on them and the references between them,
// with the inspector values the scripts rely on, as the game's scenes hold them.
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene("boot", Boot);
            Engine.RegisterScene("musicsfx", MusicSfx);
            Engine.RegisterScene("splash", Splash);
            Engine.RegisterScene("mainmenu", MainMenuScene);
            Engine.RegisterScene("credits", CreditsScene);
        }

        /// <summary>The persistent Main with MainConfig (woken first, so the save folder is known before Main reads the save), its canvas, and the publisher splash.</summary>
        static void Boot()
        {
            var root = Build.Obj("Main");
            var config = root.AddComponent<MainConfig>();
            var main = root.AddComponent<Main>();
            main.MainConfig = config;
            main.SaveData = new SaveData();
            config.Canvas = Build.Add<Canvas>("Canvas", root.transform);
            config.Canvas.gameObject.AddComponent<RectTransform>();
            config.Black = Build.Add<Image>("Black", config.Canvas.transform, false);
            config.Black.color = Color.black;
            config.BuildVersion = Build.Add<TextMeshProUGUI>("BuildVersion", config.Canvas.transform);
            config.Publisher = Publisher.GarriTix;
            config.ExternalLevels = false;
            var events = Build.Add<EventSystem>("EventSystem", root.transform);
            events.gameObject.AddComponent<StandaloneInputModule>();

            var splash = Build.Obj("PublisherSplash").AddComponent<PublisherSplash>();
            var black = Build.Obj("Black", splash.transform);
            black.AddComponent<SpriteRenderer>().color = Color.black;
            splash.Black = black.AddComponent<SpriteFadeInOut>();
            splash.SplashSprites = Build.Add<SpriteRenderer>("SplashSprites", splash.transform);
            splash.Splash1 = new Sprite { name = "splash1" };
        }

        static void MusicSfx()
        {
            Build.Obj("MasterAudio").AddComponent<MasterAudio>();
        }

        static void Splash()
        {
            Build.Fill(Build.Obj("Splash").AddComponent<global::Splash>());
        }

        static void MainMenuScene()
        {
            var canvas = Build.Add<Canvas>("Canvas");
            canvas.gameObject.AddComponent<RectTransform>();
            var menu = Build.Add<RectTransform>("MainMenu", canvas.transform).gameObject.AddComponent<MainMenu>();
            var t = menu.transform;
            menu.framePlay = Build.Add<RectTransform>("framePlay", t);
            Build.Button("btPlay", menu.framePlay, menu, "Play");
            Build.Button("btChangePlayer", menu.framePlay, menu, "ChangePlayer");
            Build.Button("btOptions", menu.framePlay, menu, "Options");
            Build.Button("btQuit", menu.framePlay, menu, "Quit");
            menu.btExtras = Build.Button("btExtras", t, menu, "Extras").gameObject.AddComponent<CanvasGroup>();
            menu.btLevelEditor = Build.Button("btLevelEditor", t, menu, "LevelEditor").gameObject;

            var create = Build.Dialog<interfaceCreatePlayer>("formCreatePlayer", t);
            menu.formCreatePlayer = create.GetComponent<Dialog>();
            create.edName = Build.Add<InputField>("edName", create.transform);
            var gender = Build.Add<ToggleGroup>("Gender", create.transform);
            create.cbLady = Build.Toggle("cbLady", gender.transform, create, "Lady", gender);
            create.cbSir = Build.Toggle("cbSir", gender.transform, create, "Sir", gender);
            create.btOk = Build.Button("btOk", create.transform, create, "CreatePlayOk");
            create.btCancel = Build.Button("btCancel", create.transform, menu.formCreatePlayer, "CloseDialog");
            OkEscape(menu.formCreatePlayer, create.btOk, create.btCancel);

            menu.formError = Build.Fill(Build.Dialog<formError>("formError", t));
            var errorOk = Build.Button("btOk", menu.formError.transform, menu.formError.GetComponent<Dialog>(), "CloseDialog");
            OkEscape(menu.formError.GetComponent<Dialog>(), errorOk, errorOk);

            var mode = Build.Dialog<formGameMode>("formGameMode", t);
            menu.formGameMode = mode.GetComponent<Dialog>();
            var modes = Build.Add<ToggleGroup>("Modes", mode.transform);
            mode.cbRelaxed = Build.Toggle("cbRelaxed", modes.transform, null, null, modes);
            mode.Group = new List<Toggle> { mode.cbRelaxed, Build.Toggle("cbChallenge", modes.transform, null, null, modes) };
            OkEscape(menu.formGameMode, Build.Button("btOk", mode.transform, mode, "Ok"), Build.Button("btCancel", mode.transform, mode, "Cancel"));

            var players = Build.Dialog<MainMenu_Players>("formPlayers", t);
            menu.formPlayers = players.GetComponent<Dialog>();
            players.ToggleGroup = Build.Add<ToggleGroup>("ToggleGroup", players.transform);
            players.Background = Build.UIObj("Background", players.transform);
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
            var delete = Build.Dialog<formDeletePlayer>("dialogDeletePlayer", t);
            players.dialogDeletePlayer = delete.GetComponent<Dialog>();
            players.deleteplayertext = Build.Add<TextMeshProUGUI>("deleteplayertext", delete.transform);
            OkEscape(players.dialogDeletePlayer, Build.Button("btYes", delete.transform, delete, "DeletePlayerOk"), Build.Button("btNo", delete.transform, delete, "DeletePlayerCancel"));

            Build.Fill(menu);
        }

        static void CreditsScene()
        {
            var credits = Build.Fill(Build.Obj("Credits").AddComponent<Credits>());
            credits.CreditsTime = 30;
            credits.MaxY = 3000;
        }

        /// <summary>The buttons that Return and Escape press on a dialog.</summary>
        public static void OkEscape(Dialog dialog, Button ok, Button escape)
        {
            dialog.OkButton = ok;
            dialog.EscapeButton = escape;
        }
    }
}
