// The host's builder for the level editor scene and its save/load button prefabs: the board in editor mode
// with its editor, the tool buttons named as SetOperation reads them, the token toggles under AvailableTokens,
// the goals dialog and the load and save forms.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Register adds the scene and prefab builders to the engine, and the engine calls them later
    /// by name or path. Editor builds the board, the BoardEditor and its controls, then fills the
    /// editor's remaining fields.
    /// </summary>
    public static class EditorScene
    {
        /// <summary>
        /// The tool toggles are created under Tools in this order. Each click calls SetOperation
        /// and passes the toggle.
        /// </summary>
        public static readonly string[] Tools = { "btTab", "btSpecial1", "btBox", "btIce", "btLava", "btChest", "btVirus", "btMetal", "btNoSpawn", "btEmpty",
            "btStone", "btChain", "btPotion", "btBomb", "btToken", "btRocketLeftRight", "btRocketUpDown" };

        public static void Register()
        {
            // The "editor" scene is built by Editor. The two prefab paths are built by LevelButton
            // with the handler each one's click calls.
            Engine.RegisterScene("editor", Editor);
            Engine.RegisterPrefab("Prefabs/prefab_LoadLevelButton", () => LevelButton("LoadLevel"));
            Engine.RegisterPrefab("Prefabs/prefab_SaveLevelButton", () => LevelButton("SaveOk"));
        }

        /// <summary>A level's button on the load or save form: its click sends the button itself to ButtonSaveLoad.</summary>
        static GameObject LevelButton(string handler)
        {
            // A UI object whose tk2dUIItem click calls the handler on a ButtonSaveLoad on the same
            // object. Its label is a world-space TextMeshPro, not a UI one.
            var g = Build.UIObj("prefab_" + handler);
            g.AddComponent<Image>();
            var item = g.AddComponent<tk2dUIItem>();
            item.sendMessageOnClick.AddPersistentValueListener(g.AddComponent<ButtonSaveLoad>(), handler);
            Build.Obj("Label", g.transform).AddComponent<TextMeshPro>();
            return g;
        }

        /// <summary>
        /// A plain object, not a UI one. sendsItself chooses a value listener, so the method
        /// receives the item; the star buttons, each under a parent named for its star, use it.
        /// </summary>
        static tk2dUIItem Item(string name, Transform parent, UnityEngine.Object target, string method, bool sendsItself = false)
        {
            var item = Build.Obj(name, parent).AddComponent<tk2dUIItem>();
            if (sendsItself) item.sendMessageOnClick.AddPersistentValueListener(target, method);
            else item.sendMessageOnClick.AddPersistentListener(target, method);
            return item;
        }

        static void Editor()
        {
            // The board in editor mode. The camera gets a BoardCamera whose selectedCamera is a
            // tk2dCamera on the same object.
            var board = LevelScene.Board(true);
            board.BoardCamera.gameObject.AddComponent<BoardCamera>().selectedCamera = board.BoardCamera.gameObject.AddComponent<tk2dCamera>();
            var editor = Build.Obj("BoardEditor").AddComponent<BoardEditor>();
            // The board and the editor reference each other.
            board.Editor = editor;
            editor.Board = board;
            var t = editor.transform;

            editor.LevelTokens = new BoardEditorLevelTokens();
            // One object with a tk2dSprite for each public field of BoardEditorLevelTokens, named
            // after that field.
            foreach (var f in typeof(BoardEditorLevelTokens).GetFields())
            {
                var token = Build.Obj(f.Name, t);
                token.AddComponent<tk2dSprite>();
                f.SetValue(editor.LevelTokens, token);
            }

            // The level's colours: the scene starts with the first five on.
            editor.AvailableTokens = Build.Obj("AvailableTokens", t);
            // Seven toggles, token01 to token07. Each click calls SetAvailableTokens with no
            // argument.
            for (var i = 1; i <= 7; i++)
            {
                var toggle = Build.Obj("token0" + i, editor.AvailableTokens.transform).AddComponent<tk2dUIToggleButton>();
                toggle.IsOn = i <= 5;
                toggle.sendMessageOnClick.AddPersistentListener(editor, "SetAvailableTokens");
            }
            Item("btAvailableTokens", t, editor, "ShowHideAvailableTokens");

            var tools = Build.Obj("Tools", t);
            foreach (var tool in Tools) Build.Obj(tool, tools.transform).AddComponent<tk2dUIToggleButton>().sendMessageOnClick.AddPersistentValueListener(editor, "SetOperation");

            // Only some buttons are stored on the editor. The others are reached only through
            // their listeners.
            editor.btNew = Item("btNew", t, editor, "EditorNew").gameObject;
            editor.btSave = Item("btSave", t, editor, "Save").gameObject;
            Item("btSaveAs", t, editor, "SaveAs");
            Item("btLoad", t, editor, "Load");
            editor.btNext = Item("btNext", t, editor, "NextLevel").gameObject;
            editor.btPrior = Item("btPrior", t, editor, "PriorLevel").gameObject;
            Item("btPlay", t, editor, "Play");
            Item("btObjectives", t, editor, "ShowObjectives");
            // Each name gives both the button and the method, e.g. btMoreChests calls MoreChests.
            foreach (var setting in new[] { "NextBackground", "PriorBackground", "MoreMovimentsLimit", "LessMoviments", "MoreLevelGold", "LessLevelGold",
                "MoreChests", "LessChests", "MoreMaxChests", "LessMaxChests" })
                Item("bt" + setting, t, editor, setting);
            // Star1 to Star3 each hold a btMoreN and a btLessN button.
            for (var star = 1; star <= 3; star++)
            {
                var parent = Build.Obj("Star" + star, t);
                Item("btMore" + star, parent.transform, editor, "MoreStarScore", true);
                Item("btLess" + star, parent.transform, editor, "LessStarScore", true);
            }
            editor.cbAutoCalculate = Build.Obj("cbAutoCalculate", t).AddComponent<tk2dUIToggleButton>();
            editor.cbAutoCalculate.sendMessageOnClick.AddPersistentListener(editor, "ChangeAutoCalculate");

            editor.dialogObjectives = ObjectivesDialog(t);
            editor.formLoad = Form<EditorLoadLevel>("formLoad", t, editor);
            editor.formSave = Form<EditorSaveLevel>("formSave", t, editor);
            // Filled last, so only fields still empty after the wiring above get placeholders.
            Build.Fill(editor);
        }

        /// <summary>The goals dialog: a row a goal kind, each with its image, its count and its plus and minus buttons.</summary>
        static GameObject ObjectivesDialog(Transform parent)
        {
            // Hidden at first. One row for each BoardObjectiveType value, in enum order, and
            // Objectives keeps that order.
            var dialog = Build.UIObj("dialogObjectives", parent, false);
            var objectives = dialog.AddComponent<EditorLevelObjectives>();
            objectives.Objectives = Enum.GetValues(typeof(BoardObjectiveType)).Cast<BoardObjectiveType>().Select(kind =>
            {
                var row = Build.Add<Image>("Objective" + kind, dialog.transform).gameObject;
                var o = row.AddComponent<EditorBoardObjective>();
                o.ObjectiveType = kind;
                Build.Add<TextMeshProUGUI>("label", row.transform);
                Item("btPlus" + kind, row.transform, o, "Plus");
                Item("btMinus" + kind, row.transform, o, "Minus");
                // Each row's remaining fields get placeholder children of that row.
                Build.Fill(o);
                return row;
            }).ToArray();
            Item("btClose", dialog.transform, objectives, "Close");
            return dialog;
        }

        static GameObject Form<T>(string name, Transform parent, BoardEditor editor) where T : Component
        {
            // A hidden form. Its script's public Buttons field gets the Buttons child, and the
            // base_blue, base_yellow and base_black fields get blank sprites with those names.
            var form = Build.Obj(name, parent, false);
            var script = form.AddComponent<T>();
            Build.Obj("Buttons", form.transform);
            typeof(T).GetField("Buttons").SetValue(script, form.transform.Find("Buttons").gameObject);
            foreach (var sprite in new[] { "base_blue", "base_yellow", "base_black" }) typeof(T).GetField(sprite).SetValue(script, new Sprite { name = sprite });
            // Close calls the editor's Close, not the form script's.
            Item("btClose", form.transform, editor, "Close");
            return form;
        }
    }
}
