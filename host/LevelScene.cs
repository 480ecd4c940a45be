// The host's builders for the level scene and the BoardItems pool: the board with its cameras, the HUD, the
// level's forms, and every piece that the scripts spawn by name, each with the components they look up.
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Static builders for the level scene and its board; its builders take effect only once
    /// Register has passed them to Engine.
    /// </summary>
    public static class LevelScene
    {
        /// <summary>
        /// Pairs each scene or prefab name with the builder Engine calls for it. The level scene,
        /// one LevelObjective prefab, ten backgrounds and five heroes are registered here.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("level", Level);
            Engine.RegisterPrefab("Prefabs/LevelObjective", LevelObjectivePrefab);
            // The backgrounds are numbered without padding, so the paths run from
            // Prefabs/Backgrounds/bk1 to bk10. Each one is only an object named "Background".
            for (var bk = 1; bk <= 10; bk++) Engine.RegisterPrefab("Prefabs/Backgrounds/bk" + bk, () => Build.Obj("Background"));
            // Each foreach iteration has its own hero variable, so each lambda captures its own
            // name. Characters/Archer builds an object named "Archer" that carries a Hero
            // component.
            foreach (var hero in new[] { "Knight", "Archer", "Dwarf", "Sorceress", "Warrior" })
                Engine.RegisterPrefab("Characters/" + hero, () => Build.Fill(Build.Obj(hero, null, false).AddComponent<Hero>()).gameObject);
        }

        /// <summary>The board in play or in the editor: its cameras, its focus marker and its settings, and the BoardItems pool it spawns from.</summary>
        public static Board Board(bool editorMode)
        {
            var board = Build.Obj("Board").AddComponent<Board>();
            // EditorMode is set before the rest of the board is built and before Build.Fill runs
            // on it.
            board.EditorMode = editorMode;
            // Info, Objectives and Configuration each start as fresh objects for every board that
            // is built.
            board.Info = new BoardInfo();
            board.Objectives = new BoardObjectives();
            board.Configuration = new BoardConfiguration { QuedaSpeed = 400, FadeOutSpeed = 4 };
            // BoardCamera is parented under the board. CameraBackground is built without a parent,
            // so it does not move with the board.
            board.BoardCamera = Build.Add<Camera>("BoardCamera", board.transform);
            board.CameraBackground = Build.Add<tk2dCamera>("CameraBackground");
            // Foco is a child of the board with only a MeshRenderer added here.
            board.Foco = Build.Obj("Foco", board.transform);
            board.Foco.AddComponent<MeshRenderer>();
            // The item names come first and the token names after them, so the sprites are named
            // item_01 to item_32 and then token01 to token07, in that order.
            board.LevelItemsSprites.AddRange(Build.Sprites(Scenes.ItemSprites.Concat(Scenes.TokenSprites)));
            // The BoardItems pool is created under the board's transform before the board is
            // filled and returned.
            Pool(board.transform);
            return Build.Fill(board);
        }

        /// <summary>
        /// Builds the playing board (not editor mode), the Level object, the front canvas with its
        /// HUD, and the button that leads back to the editor.
        /// </summary>
        static void Level()
        {
            var board = Board(false);
            // Inside this class the name Level means the method, so global:: is needed to reach
            // the Level type.
            var level = Build.Obj("Level").AddComponent<global::Level>();
            var canvas = Build.Canvas("CanvasFront");
            LevelInterfaceObject(canvas.transform, board, level);
            level.btBackToEditor = Build.Button("btBackToEditor", canvas.transform, level, "BackToEditor").gameObject;
            Build.Fill(level);
        }

        /// <summary>
        /// Builds the HUD under the canvas and fills the LevelInterface last, once every field that
        /// is set here has its object.
        /// </summary>
        static LevelInterface LevelInterfaceObject(Transform canvas, Board board, global::Level level)
        {
            var ui = Build.Add<RectTransform>("LevelInterface", canvas).gameObject.AddComponent<LevelInterface>();
            var t = ui.transform;
            ui.CanvasFront = (RectTransform)canvas;
            ui.CameraInterface = Build.Add<Camera>("CameraInterface");
            // labelScore is an AnimatedValue that sits on the same object as the TextMeshPro
            // label. LevelScore reuses this same component as its CurrentScore further down.
            ui.labelScore = Build.Add<TextMeshProUGUI>("labelScore", t).gameObject.AddComponent<AnimatedValue>();

            var objectives = Build.Add<RectTransform>("LevelObjectives", t).gameObject.AddComponent<LevelObjectives>();
            ui.ObjectivesBar = (RectTransform)objectives.transform;

            var bar = Build.Add<RectTransform>("LevelPowerUpBar", t).gameObject.AddComponent<LevelPowerUpBar>();
            // The power-ups are listed in a fixed order. Each one becomes a child named by the
            // enum's ToString, for example "Sword".
            var powerUps = new[] { (LevelPowerUps.Sword, 3), (LevelPowerUps.Mace, 8), (LevelPowerUps.Hammer, 16), (LevelPowerUps.Staff, 26) };
            foreach (var (kind, unlock) in powerUps)
            {
                var p = Build.Add<RectTransform>(kind.ToString(), bar.transform).gameObject.AddComponent<LevelPowerUp>();
                p.PowerUp = kind;
                p.GameCanvas = (RectTransform)canvas;
                // The item image is nested one level down, under an ItemCanvas child of the
                // power-up.
                p.ItemSprite = Build.Add<Image>("ItemSprite", Build.Add<RectTransform>("ItemCanvas", p.transform));
                p.ItemSpriteRect = p.ItemSprite.rectTransform;
                p.btUpgrade = Build.Button("btUpgrade", p.transform, p, "Upgrade").gameObject;
                Build.Fill(p);
                // Each power-up is filled before it is added to the list. The list fills in the
                // order Sword, Mace, Hammer, Staff before the bar's own Build.Fill.
                bar.LevelPowerUpList.Add(p);
            }
            Build.Fill(bar);

            var score = Build.Add<RectTransform>("LevelScore", t).gameObject.AddComponent<LevelScore>();
            // CurrentScore and ui.labelScore point to one AnimatedValue, so the score panel and
            // the HUD share the same label.
            score.CurrentScore = ui.labelScore;
            Build.Fill(score);

            ui.HeroBar = Build.Add<RectTransform>("HeroBar", t).gameObject.AddComponent<HeroBar>();
            // btSkill is named after its handler, UseSkill, on the hero bar, and it is stored
            // before the bar is filled.
            ui.HeroBar.btSkill = Build.Button("btSkill", ui.HeroBar.transform, ui.HeroBar, "UseSkill");
            Build.Fill(ui.HeroBar);

            // HintArrow is parented under the board rather than the HUD, so it lives in board
            // space.
            ui.HintArrow = Build.Fill(Build.Obj("HintArrow", board.transform, false).AddComponent<HintArrow>());
            ui.labelNoValidMoves = Build.Add<TextMeshProUGUI>("labelNoValidMoves", t, false);
            // The label text is the translation of the term "novalidmoves", taken once at build
            // time.
            ui.labelNoValidMoves.text = I2.Loc.LocalizationManager.GetTermTranslation("novalidmoves");
            ui.Ysellian = Build.Add<RectTransform>("Ysellian", t, false).gameObject.AddComponent<Ysellian>();
            // The Ysellian dialog is a child of the Ysellian object. Its OK button calls Hide; the
            // map scene's Ysellian uses HideMap instead.
            ui.Ysellian.Dialog = Build.Dialog<Dialog>("YsellianDialog", ui.Ysellian.transform);
            Build.Fill(ui.Ysellian);
            Scenes.OkEscape(ui.Ysellian.Dialog, Build.Button("btOk", ui.Ysellian.Dialog.transform, ui.Ysellian, "Hide"), null);

            ui.formLevelCompleted = Build.Dialog<Dialog>("formLevelCompleted", t);
            // formLevelCompleted is added to the Dialog's own object, so both components sit on
            // one GameObject.
            var completed = ui.formLevelCompleted.gameObject.AddComponent<formLevelCompleted>();
            // Continue targets the Level's BackToEditor, not the interface, the same handler as
            // btBackToEditor.
            completed.btContinue = Build.Button("btContinue", completed.transform, level, "BackToEditor").gameObject;
            // Enumerable.Range(1, 5) yields 1 to 5. This makes children Objective1 to Objective5,
            // each filled, collected into an array of five.
            completed.Objectives = Enumerable.Range(1, 5).Select(i => Build.Fill(Build.Add<RectTransform>("Objective" + i, completed.transform).gameObject.AddComponent<ObjectiveCompleted>())).ToArray();
            Build.Fill(completed);
            // btContinue is stored as a GameObject, so its Button is fetched back to serve as the
            // Return key's button. Escape has none.
            Scenes.OkEscape(ui.formLevelCompleted, completed.btContinue.GetComponent<Button>(), null);

            ui.formNoMovesLeft = Build.Dialog<Dialog>("formNoMovesLeft", t);
            var outOfMoves = ui.formNoMovesLeft.gameObject.AddComponent<formOutOfMoves>();
            outOfMoves.btBuy = Build.Button("btBuy", outOfMoves.transform, outOfMoves, "Buy").gameObject;
            // The restart and map buttons are not kept in any field. They exist only as children
            // that call the interface's RestartLevel and BackToMap.
            Build.Button("btRestart", outOfMoves.transform, ui, "RestartLevel");
            Build.Button("btMap", outOfMoves.transform, ui, "BackToMap");
            Build.Fill(outOfMoves);

            ui.formMenu = Build.Dialog<Dialog>("formMenu", t);
            Build.Button("btRestart", ui.formMenu.transform, ui, "RestartLevel");
            Build.Button("btOptions", ui.formMenu.transform, ui, "ShowOptions");
            // The in-game help switch is a tk2d toggle, not a UI Toggle. It starts on, and each
            // change calls ChangeShowHelp on the interface.
            var help = Build.Obj("cbShowHelp", ui.formMenu.transform).AddComponent<tk2dUIToggleButton>();
            help.IsOn = true;
            help.sendMessageOnToggle.AddPersistentValueListener(ui, "ChangeShowHelp");
            Build.Button("btMap", ui.formMenu.transform, ui, "BackToMap");
            Build.Button("btMainMenu", ui.formMenu.transform, ui, "MainMenu");
            // The pause menu has no Return button; Escape presses btClose, which closes the menu's
            // Dialog.
            Scenes.OkEscape(ui.formMenu, null, Build.Button("btClose", ui.formMenu.transform, ui.formMenu, "CloseDialog"));
            // btMenu sits directly on the HUD and opens the menu through the interface's Menu
            // handler.
            Build.Button("btMenu", t, ui, "Menu");

            // Build.Dialog<formHelp> leaves a Dialog on the same object, which is why
            // GetComponent<Dialog>() below finds one to give OkEscape.
            ui.formHelp = Build.Dialog<formHelp>("formHelp", t);
            // ShowHelp is passed no target and no method here.
            ui.formHelp.ShowHelp = Build.Toggle("ShowHelp", ui.formHelp.transform, null, null);
            Scenes.OkEscape(ui.formHelp.GetComponent<Dialog>(), Build.Button("btOk", ui.formHelp.transform, ui.formHelp, "CloseHelp"), null);
            Build.Fill(ui.formHelp);
            ui.formHelpBonusPowerUp = Build.Dialog<Dialog>("formHelpBonusPowerUp", t);
            Scenes.OkEscape(ui.formHelpBonusPowerUp, Build.Button("btOk", ui.formHelpBonusPowerUp.transform, ui.formHelpBonusPowerUp, "CloseDialog"), null);
            ui.FormHeroUnlocked = Build.Fill(Build.Dialog<HeroUnlocked>("FormHeroUnlocked", t));
            Scenes.OkEscape(ui.FormHeroUnlocked.GetComponent<Dialog>(), Build.Button("btOk", ui.FormHeroUnlocked.transform, ui.FormHeroUnlocked, "Close"), null);
            ui.formPowerUpUnlocked = Build.Fill(Build.Dialog<PowerUpUnlocked>("formPowerUpUnlocked", t));
            Scenes.OkEscape(ui.formPowerUpUnlocked.GetComponent<Dialog>(), Build.Button("btOk", ui.formPowerUpUnlocked.transform, ui.formPowerUpUnlocked, "Close"), null);
            ui.formUpgradePowerUp = Build.Dialog<PowerUpUpgrade>("formUpgradePowerUp", t);
            var buy = Build.Button("btBuy", ui.formUpgradePowerUp.transform, ui.formUpgradePowerUp, "Buy");
            // The buy button is both stored as a RectTransform and used as the Return button.
            // Escape presses btClose, which calls CloseDialog on the Dialog, not on
            // PowerUpUpgrade.
            ui.formUpgradePowerUp.btBuy = (RectTransform)buy.transform;
            Build.Fill(ui.formUpgradePowerUp);
            Scenes.OkEscape(ui.formUpgradePowerUp.GetComponent<Dialog>(), buy, Build.Button("btClose", ui.formUpgradePowerUp.transform, ui.formUpgradePowerUp.GetComponent<Dialog>(), "CloseDialog"));
            // ArrowHelp is filled as soon as it is built, before the interface's final Fill.
            ui.ArrowHelp = Build.Fill(Build.Add<RectTransform>("ArrowHelp", t, false).gameObject.AddComponent<ArrowHelp>());
            Build.Fill(ui);
            return ui;
        }

        /// <summary>
        /// The tk2dSprite is added and then fetched back by GetComponent, so ObjectiveSprite is the
        /// component on the objective's own object.
        /// </summary>
        static GameObject LevelObjectivePrefab()
        {
            var o = Build.Obj("LevelObjective").AddComponent<LevelObjective>();
            o.gameObject.AddComponent<tk2dSprite>();
            o.ObjectiveSprite = o.GetComponent<tk2dSprite>();
            return Build.Fill(o).gameObject;
        }

        /// <summary>The BoardItems pool: tabs, tokens, and the effects and pop-ups spawned by name.</summary>
        static void Pool(Transform group)
        {
            // The pool is created under the transform passed in, which is the board's, so its
            // spawned pieces sit in the board's hierarchy.
            var pool = PoolManager.Pools.Create("BoardItems", group);
            // A Tab has a renderer and a 60 by 60 by 1 collider, the same size as a Token's, plus
            // a child sprite for special tokens with its own MeshRenderer.
            pool.AddPrefab(Piece("Tab", g =>
            {
                g.AddComponent<MeshRenderer>();
                g.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
                var tab = g.AddComponent<BoardTab>();
                tab.SpriteTokenSpecial = Build.Add<tk2dSprite>("SpriteSpecialToken", g.transform);
                tab.SpriteTokenSpecial.gameObject.AddComponent<MeshRenderer>();
                Build.Fill(tab);
            }));
            pool.AddPrefab(Piece("Token", g =>
            {
                g.AddComponent<tk2dSprite>();
                g.AddComponent<MeshRenderer>();
                g.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
                g.AddComponent<tk2dSpriteAnimator>();
                g.AddComponent<TokenSelecionadoEffect>();
                // ScaleUpDown is added but disabled, so it starts idle on every pooled token.
                g.AddComponent<ScaleUpDown>().enabled = false;
                var token = g.AddComponent<Token>();
                // Each token prefab gets a fresh TokenInfo. ThingEat is a child with its own
                // animator, set before Build.Fill.
                token.Info = new TokenInfo();
                token.ThingEat = Build.Obj("ThingEat", g.transform);
                token.ThingEat.AddComponent<tk2dSpriteAnimator>();
                Build.Fill(token);
            }));
            // The following pieces are each a named object with one script. Most are filled; the
            // particle pieces add a ParticleSystem first.
            pool.AddPrefab(Piece("ChestCompleted", g => Build.Fill(g.AddComponent<ChestCompleted>())));
            pool.AddPrefab(Piece("BonusPowerUp", g => { g.AddComponent<tk2dSprite>(); g.AddComponent<MeshRenderer>(); Build.Fill(g.AddComponent<BonusPowerUp>()); }));
            pool.AddPrefab(Piece("StaffMagic", g => Build.Fill(g.AddComponent<StaffMagic>())));
            pool.AddPrefab(Piece("water_ball", g => { g.AddComponent<ParticleSystem>(); Build.Fill(g.AddComponent<WaterBall>()); }));
            // "Arrow" and "ExplodePowerUp2" are built alike: a 20 by 20 by 1 trigger collider and
            // an ExplodePowerUp2 component, with no Build.Fill. The lambda captures each
            // iteration's own name.
            foreach (var arrow in new[] { "Arrow", "ExplodePowerUp2" })
                pool.AddPrefab(Piece(arrow, g => { var c = g.AddComponent<BoxCollider>(); c.isTrigger = true; c.size = new Vector3(20, 20, 1); g.AddComponent<ExplodePowerUp2>(); }));
            pool.AddPrefab(Piece("ExplodePowerUp1Trail", g => Build.Fill(g.AddComponent<ExplodePowerUp01Trail>())));
            pool.AddPrefab(Piece("BombParticle", g => { g.AddComponent<ParticleSystem>(); Build.Fill(g.AddComponent<BombParticle>()); }));
            pool.AddPrefab(Piece("BottleOpen", g => Build.Fill(g.AddComponent<BottleOpen>())));
            // The two score prefabs are built identically and differ only in their names.
            pool.AddPrefab(Piece("prefab_score", g => Build.Fill(g.AddComponent<ScoreEffect>())));
            pool.AddPrefab(Piece("prefab_score_global", g => Build.Fill(g.AddComponent<ScoreEffect>())));
            pool.AddPrefab(Piece("prefab_coinbonus", g => Build.Fill(g.AddComponent<CoinBonus>())));
            pool.AddPrefab(Piece("prefab_coinuse", g => Build.Fill(g.AddComponent<CoinUse>())));
            pool.AddPrefab(Piece("prefab_tokenbonus", g => Build.Fill(g.AddComponent<ExtraTokenBonus>())));
            // Each of these eleven effects is only a named object with a ParticleSystem.
            foreach (var effect in new[] { "ExplodeBomb", "ExplodePowerUp1", "LavaExplode", "fire_burn", "ice_smoke", "prefab_chainbreak", "prefab_crystalbreak",
                "prefab_stonebreak", "prefab_stonebreak_small", "thing_kill", "water_explode" })
                pool.AddPrefab(Piece(effect, g => g.AddComponent<ParticleSystem>()));
            // "00" pads to two digits, so i = 1 to 7 gives token01 to token07, the same names as
            // Scenes.TokenSprites. Each has a ParticleSystem and a TokenMatchScript.
            for (var i = 1; i <= 7; i++)
                pool.AddPrefab(Piece("token" + i.ToString("00"), g => { g.AddComponent<ParticleSystem>(); g.AddComponent<TokenMatchScript>(); }));
        }

        /// <summary>
        /// Wraps a name and a setup action in the factory that Engine.BuildPrefab runs. The object
        /// is created and set up inside that factory, and its transform is returned because
        /// AddPrefab takes a Transform.
        /// </summary>
        static Transform Piece(string name, System.Action<GameObject> build)
        {
            return Engine.BuildPrefab(() => { var g = Build.Obj(name); build(g); return g; }).transform;
        }
    }
}
