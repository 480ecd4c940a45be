/*
 * Sets up a level scene on start. It loads the board for the player's saved level, starts the
 * board, the game and the objectives, sets the fall speed and showing status, builds the objective
 * display and fades in from black. UpdateObjectives reads the objective counts, so it runs after
 * the board is loaded and started.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class Level : MonoBehaviour
{
    public GameObject btBackToEditor;

    void Start()
    {
        btBackToEditor.gameObject.SetActive(BoardEditor.Running);

        BoardSaveLoad.Load(Main.main.player.SaveData.Level);
        Board.board.BoardCamera.enabled = false;
        Board.board.StartBoard();
        Board.board.StartGame();
        Board.board.Objectives.Start();
        Board.board.Configuration.QuedaSpeed = 400;
        Board.board.Status = BoardStatus.bsShowing;
        LevelObjectives.instance.UpdateObjectives();
        Main.main.FadeOutBlack(null);
    }

    void Update()
    {
        if (Main.main.MainConfig.CheatMode && Input.GetKey(KeyCode.N))
        {
            Board.board.Skip();
        }
    }

    /// <summary>
    /// In the editor this returns to the editor scene. Otherwise it marks the level completed,
    /// advances to the next level, saves and fades to the map. For example, level 7 with 7 unlocked
    /// becomes level 8 with 8 unlocked, while replaying level 3 with 9 unlocked only moves to level
    /// 4.
    /// </summary>
    public void BackToEditor()
    {
        if (BoardEditor.Running)
        {
            Application.LoadLevel("editor");
        }
        else
        {
            Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).Completed = true;
            Main.main.player.SaveData.Level++;
            if (Main.main.player.SaveData.Level > Main.main.player.SaveData.UnlockedLevel)
            {
                Main.main.player.SaveData.UnlockedLevel = Main.main.player.SaveData.Level;
            }
            Main.main.Save();
            HeroBar.instance.SaveHeroBarProgress();
            Main.main.FadeInBlack(delegate
            {
                Loading.instance.PreFadeIn("map");
            }, 1);
        }
    }

    public void OnDisable()
    {
        // Kills every running DOTween tween, including tweens owned by other objects, whenever
        // this component is disabled.
        DOTween.KillAll();
    }
}
