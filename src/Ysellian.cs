/*
 * Plays a character's scripted appearance and exit around a dialog. Show records the dialog tag in
 * the player's history and fills the label with the translated, gender-fixed text. It then starts
 * ShowNow, which after 2 s reverses a disintegration effect and swaps in a Spine animation and the
 * dialog. Hide and HideMap close the dialog and run HideNow, which disintegrates the character
 * again and deactivates it. Only Hide also moves the character first, shows the board obstacles
 * again and shows the level start message.
 */
using UnityEngine;

using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using Thinksquirrel.CShake;

public class Ysellian : MonoBehaviour
{
    public _2dxFX_DesintegrationFX Sprite2;
    public SkeletonAnimation Spine2;
    public Dialog Dialog;
    public TMPro.TextMeshProUGUI label;

    void Start()
    {
        
    }

    

    void Update()
    {
        
    }

    public void Show(string Tag)
    {
        Main.main.player.SaveData.PlayerDialog.Dialogs.Add(Tag);

        Main.main.SetBlockedUITickCount(2f);
        label.text = Main.main.FixPlayerNameGender(LocalizationManager.GetTermTranslation(Tag));
        gameObject.SetActive(true);
        Sprite2.gameObject.SetActive(true);
        StartCoroutine(ShowNow());

        // Obstacles are hidden only in the "level" scene; HideNow shows them again unless HideMap
        // started it.
        if (Application.loadedLevelName == "level")
        {
            Board.board.HideObstacles();
        }
    }
    IEnumerator ShowNow()
    {
        yield return new WaitForSeconds(2f);

        MasterAudio.PlaySound("sfx_teleport");
        // Both tweens last 3 s, and the sprite is swapped for the Spine object only when the Seed
        // tween completes.
        DOTween.To(() => Sprite2.Desintegration, x => Sprite2.Desintegration = x, 0f, 3f);
        DOTween.To(() => Sprite2.Seed, x => Sprite2.Seed = x, 0.97f, 3f).OnComplete(delegate {
            Sprite2.gameObject.SetActive(false);
            Spine2.gameObject.SetActive(true);
            Spine2.state.SetAnimation(0, "Intro1_Anime2", true);

            Dialogs.ShowDialog(Dialog, 0f, ShowDialogEffect.Move);

            // Types the text in over 1 s by raising the visible character count linearly to the
            // full text length.
            label.DOMaxVisibleCharacters(label.text.Length, 1f).SetEase(Ease.Linear);
            
            MasterAudio.PlaySound("sfx_evil");
        });

        yield return null;
    }

    public void Hide()
    {
        Dialogs.CloseDialog(Dialog);
        // Moves over 1 s to a point Utils.Translate derives from the skill-use button position,
        // and only then starts the exit animation.
        transform.DOMove(Utils.Translate(HeroBar.instance.SkillUse.transform.position, 0, 20, 0), 1).OnComplete(delegate
        {
            Spine2.state.SetAnimation(0, "Intro2_Anime1", false);
            MasterAudio.PlaySound("sfx_thunder");
            CameraShake.ShakeAll();
            StartCoroutine(HideNow());
        });
    }

    public void HideMap()
    {
        Dialogs.CloseDialog(Dialog);

        Spine2.state.SetAnimation(0, "Intro2_Anime1", false);
        MasterAudio.PlaySound("sfx_thunder");
        CameraShake.ShakeAll();
        StartCoroutine(HideNow(Map: true));
    }

    IEnumerator HideNow(bool Map = false)
    {
        yield return new WaitForSeconds(2);

        CameraShake.ShakeAll();
        if (!Map)
        {
            Board.board.ShowObstacles();
            yield return new WaitForSeconds(1);
        }

        Spine2.state.SetAnimation(0, "Intro1_Anime2", true);
        Sprite2.gameObject.SetActive(true);
        Sprite2._Alpha = 0;
        Sprite2.Desintegration = 0;
        // The sprite fades in over 0.5 s while the Spine skeleton fades out; the disintegration
        // then runs for 3 s after the same 0.5 s delay.
        DOTween.To(() => Sprite2._Alpha, x => Sprite2._Alpha = x, 1, .5f);
        DOTween.To(() => Spine2.Skeleton.A, x => Spine2.Skeleton.A = x, 0, .5f).OnComplete(delegate
        {
            Spine2.gameObject.SetActive(false);
        });

        DOTween.To(() => Sprite2.Desintegration, x => Sprite2.Desintegration = x, 1, 3f).SetDelay(.5f).OnStart(delegate
        {
            MasterAudio.PlaySound("sfx_teleport");
        }).OnComplete(delegate
        {
            Spine2.gameObject.SetActive(false);
            if (!Map) LevelInterface.instance.ShowLevelStartMessage();
            gameObject.SetActive(false);

            MasterAudio.ChangePlaylistByName("Level");
        });
        yield return null;
    }
}
