// The host's prefab builders, one a prefab that the scripts load with Resources.Load. Dialog prefabs are saved
// hidden, as the scripts expect of them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Static builders for the prefabs the scripts load by path, for the menus, the map and the
    /// cursor.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// Maps each resource path to the builder that makes it. Each builder returns the root
        /// GameObject of its prefab.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterPrefab("Prefabs/prefab_loading", LoadingPrefab);
            Engine.RegisterPrefab("Prefabs/formOptions", FormOptions);
            Engine.RegisterPrefab("Prefabs/formQuitGame", FormQuitGame);
            // formExtras and formExtrasComplete share one builder, so both paths build the same
            // dialog, named "formExtras".
            Engine.RegisterPrefab("Prefabs/formExtras", FormExtras);
            Engine.RegisterPrefab("Prefabs/formExtrasComplete", FormExtras);
            Engine.RegisterPrefab("Prefabs/Cursor", CursorPrefab);
            Engine.RegisterPrefab("Prefabs/Map/LevelGoal", LevelGoal);
            // The map's heroes are only a SkeletonAnimation each. Each iteration's lambda captures
            // its own name, for example Characters/Map/Dwarf.
            foreach (var hero in new[] { "Knight", "Archer", "Dwarf", "Sorceress", "Warrior" })
                Engine.RegisterPrefab("Characters/Map/" + hero, () => Build.Obj(hero, null, false).AddComponent<SkeletonAnimation>().gameObject);
        }

        static GameObject LoadingPrefab()
        {
            var loading = Build.Fill(Build.UIObj("prefab_loading").AddComponent<Loading>());
            return loading.gameObject;
        }

        static GameObject FormOptions()
        {
            // The options dialog is built with no parent, since it is a prefab root.
            var options = Build.Dialog<interfaceOptions>("formOptions", null);
            var t = options.transform;
            options.SFXVolume = Build.Add<Slider>("SFXVolume", t);
            // The volume sliders report each change to SetSFXVolume and SetMusicVolume on the
            // options component.
            options.SFXVolume.onValueChanged.AddPersistentValueListener(options, "SetSFXVolume");
            options.MusicVolume = Build.Add<Slider>("MusicVolume", t);
            options.MusicVolume.onValueChanged.AddPersistentValueListener(options, "SetMusicVolume");
            options.cbCustomCursor = Build.Toggle("cbCustomCursor", t, options, "CustomCursor");
            options.cbFullScreen = Build.Toggle("cbFullScreen", t, options, "FullScreen");
            options.cbShowHelp = Build.Toggle("cbShowHelp", t, options, "ShowHelp");
            // CbRelaxed and CbChallenge share the Modes ToggleGroup, and neither is given a
            // handler here.
            var modes = Build.Add<ToggleGroup>("Modes", t);
            options.CbRelaxed = Build.Toggle("CbRelaxed", modes.transform, null, null, modes);
            options.CbChallenge = Build.Toggle("CbChallenge", modes.transform, null, null, modes);
            var ok = Build.Button("btOk", t, options, "Ok");
            var cancel = Build.Button("btCancel", t, options, "Cancel");
            options.btOk = (RectTransform)ok.transform;
            options.btCancel = (RectTransform)cancel.transform;
            Scenes.OkEscape(options.GetComponent<Dialog>(), ok, cancel);
            // btFlag holds the Image of a button that sits inside a Flag object. Clicking it calls
            // Language.
            options.btFlag = Build.Button("btFlag", Build.UIObj("Flag", t).transform, options, "Language").GetComponent<Image>();
            options.LanguageGameObject = Build.Add<RectTransform>("Language", t, false);
            options.LanguageGameObject.gameObject.AddComponent<Image>();
            var languages = Build.Add<ToggleGroup>("Languages", options.LanguageGameObject);
            // Each language toggle is in the Languages group and calls the options method named
            // after its language, for example "Italian".
            foreach (var language in new[] { "English", "Italian", "Portuguese", "Spanish", "Dutch" })
                options.LanguageToggles.Add(Build.Toggle(language, languages.transform, options, language, languages));
            Build.Button("btClose", options.LanguageGameObject, options, "LanguageClose");
            // Ten flag sprites are added, each carrying only its name.
            foreach (var flag in new[] { "Brazil", "France", "Germany", "Italy", "Netherlands", "Russia", "Spain", "Poland", "Czech-Republic", "Usa" })
                options.SpriteFlags.Add(new Sprite { name = flag });
            return options.gameObject;
        }

        static GameObject FormQuitGame()
        {
            var quit = Build.Dialog<formQuitGame>("formQuitGame", null);
            Scenes.OkEscape(quit.GetComponent<Dialog>(), Build.Button("btQuit", quit.transform, quit, "QuitGame"), Build.Button("btCancel", quit.transform, quit, "CloseQuitGame"));
            return quit.gameObject;
        }

        static GameObject FormExtras()
        {
            var extras = Build.Dialog<formExtras>("formExtras", null);
            Build.Button("btMoreGames", extras.transform, extras, "MoreGames");
            Build.Button("btPrivacy", extras.transform, extras, "Privacy");
            Build.Button("btCredits", extras.transform, extras, "Credits");
            var close = Build.Button("btClose", extras.transform, extras, "CloseExtras");
            Scenes.OkEscape(extras.GetComponent<Dialog>(), null, close);
            return extras.gameObject;
        }

        /// <summary>A goal on hero selection: its frame, the goal's image ("Goal") and its count, third.</summary>
        static GameObject LevelGoal()
        {
            var goal = Build.UIObj("LevelGoal");
            Build.Add<Image>("Frame", goal.transform);
            Build.Add<Image>("Goal", goal.transform);
            // Qtde is added after Frame and Goal, which makes it the third child.
            Build.Add<TMPro.TextMeshProUGUI>("Qtde", goal.transform);
            return goal;
        }

        static GameObject CursorPrefab()
        {
            // The cursor is filled before its Particles child is added.
            var cursor = Build.Fill(Build.UIObj("Cursor").AddComponent<GameCursor>());
            Build.Obj("Particles", cursor.transform).AddComponent<ParticleSystem>();
            return cursor.gameObject;
        }
    }
}
