// Starts the game as Unity would: forgets any earlier run in this process, registers the scenes and prefabs
// that the host builds, and loads the boot scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class Game
    {
        static Dictionary<FieldInfo, Func<object>> initialStatics;

        /// <summary>Boots the game: the persistent Main, then the scripts go on by themselves as frames pass.</summary>
        public static void Boot()
        {
            // The user's application-data folder exists on a player's machine; the game makes its save folder inside it.
            System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify));
            ResetStatics();
            Engine.Reset();
            DG.Tweening.DOTween.Clear();
            I2.Loc.LocalizationManager.Reset();
            PathologicalGames.PoolManager.Pools.Clear();
            UnityEngine.Random.InitState(0);
            Screen.fullScreen = false;
            Cursor.visible = true;
            Scenes.Register();
            Prefabs.Register();
            LevelScene.Register();
            EditorScene.Register();
            EasyTouch.Forget();
            Commands.Forget();
            Engine.BuildScene("boot");
        }

        /// <summary>Puts every static field of the game's scripts back to its starting value, as a new process would have it.</summary>
        static void ResetStatics()
        {
            var types = typeof(Main).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition);
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            if (initialStatics == null)
            {
                initialStatics = new Dictionary<FieldInfo, Func<object>>();
                foreach (var t in types)
                    foreach (var f in t.GetFields(flags).Where(f => !f.IsLiteral && !f.IsInitOnly))
                    {
                        var value = f.GetValue(null);
                        if (value is IList || value is IDictionary) { var type = value.GetType(); initialStatics[f] = () => Activator.CreateInstance(type); }
                        else initialStatics[f] = () => value;
                    }
            }
            foreach (var pair in initialStatics) pair.Key.SetValue(null, pair.Value());
        }
    }
}
