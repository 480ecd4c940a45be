/*
 * A single level button on the map. At runtime, Start reads the level's saved info to set the
 * stars and sprite, may raise the unlocked level, and marks itself selected with a pulsing scale
 * and glow if it is the saved level. In the editor, Update keeps the object name and label in step
 * with Level. The static ActiveMapLevelButton is shared by all buttons and read by Map to scroll
 * to the selection. Click moves the selection, and clicking the already selected level starts
 * play. Hovering adds a scale pulse that pointer exit replaces.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// This attribute makes Start and Update also run in the editor. Both methods check isPlaying to
/// split editor behaviour from play behaviour.
/// </summary>
[ExecuteInEditMode]
public class MapLevel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Config")]
    public Sprite SpriteDisabled;

    public Sprite SpriteFinished;
    public Sprite SpriteSelected;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;
    public Image LevelSprite;
    public TextMeshProUGUI labelLevel;
    public Image Glow;
    [Header("Info")]
    public int Level;

    [Header("Runtime")]
    public LevelInfo LevelInfo;

    public Tweener Shake;
    /// <summary>
    /// Shared by all buttons. Set in Start to the saved level's button and in Click to the clicked
    /// button.
    /// </summary>
    public static MapLevel ActiveMapLevelButton;

    void Start()
    {
        if (!Application.isPlaying)
            return;

        LevelInfo = Main.main.player.SaveData.LevelInfo(Level);

        Star1.gameObject.SetActive(LevelInfo.Completed);
        Star2.gameObject.SetActive(LevelInfo.Stars >= 2);
        Star3.gameObject.SetActive(LevelInfo.Stars >= 3);
        if (LevelInfo.Completed)
            LevelSprite.sprite = SpriteFinished;
        labelLevel.text = Level.ToString();

        LevelSprite.sprite = SpriteDisabled;

        // Completing a level unlocks the next one. Example: finishing level 5 while UnlockedLevel
        // is 4 raises it to 6. The value is never lowered here.
        if (LevelInfo.Completed && Main.main.player.SaveData.UnlockedLevel < LevelInfo.Level + 1)
            Main.main.player.SaveData.UnlockedLevel = LevelInfo.Level + 1;

        if (Main.main.player.SaveData.UnlockedLevel >= Level)
        {
            LevelSprite.sprite = SpriteFinished;
        }

        Glow.gameObject.SetActive(false);

        if (Main.main.player.SaveData.Level == Level)
        {
            ActiveMapLevelButton = this;
            LevelSprite.sprite = SpriteSelected;
            // Pulses endlessly between scale 1 and 1.1, yoyoing every 0.5 seconds.
            transform.DOScale(Vector3.one * 1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
            Glow.color = new Color(1, 1, 1, 0);
            Glow.DOFade(0.65f, 1).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
            Glow.gameObject.SetActive(true);
        }
    }

    private void Update()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            name = "MapLevel" + Level.ToString();
            labelLevel.text = Level.ToString();
        }
    }

    public void Click()
    {
        if (Main.main.player.SaveData.UnlockedLevel < Level)
        {
            MasterAudio.PlaySound("sfx_levellocked");
            // A locked level plays a two-loop yoyo down to 0.9 and back, taking 0.2 seconds in
            // total.
            transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.1f).SetLoops(2, LoopType.Yoyo);
            return;
        }

        // The previous selection loses its glow and pulse. DOKill stops the glow fade and
        // DOTween.Kill stops the scale loop before it eases back to scale 1.
        if (ActiveMapLevelButton != null)
        {
            ActiveMapLevelButton.LevelSprite.sprite = SpriteFinished;
            ActiveMapLevelButton.Glow.gameObject.SetActive(false);
            ActiveMapLevelButton.Glow.DOKill();
            DOTween.Kill(ActiveMapLevelButton.transform);
            ActiveMapLevelButton.transform.DOScale(Vector3.one, 0.2f);
        }

        ActiveMapLevelButton = this;
        LevelSprite.sprite = SpriteSelected;
        AnimateScaleSelected();
        Glow.color = new Color(1, 1, 1, 0);
        Glow.DOFade(0.65f, 1).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        Glow.gameObject.SetActive(true);
        MasterAudio.PlaySound("sfx_levelselect");

        // This comparison runs before Level is saved below. So the first click only selects the
        // level, and a second click on the selected level starts play.
        if (Main.main.player.SaveData.Level == Level)
        {
            Map.instance.Play();
        }

        Main.main.player.SaveData.Level = Level;
    }

    /// <summary>
    /// Returns to scale 1 over 0.2 seconds, then starts the endless pulse after that delay so the
    /// two tweens don't overlap.
    /// </summary>
    private void AnimateScaleSelected()
    {
        transform.DOScale(Vector3.one, 0.2f);
        transform.DOScale(Vector3.one * 1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetDelay(0.2f);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // DOKill(true) completes any running tweens first, so the hover pulse starts from their
        // end state.
        transform.DOKill(true);
        Shake = transform.DOScale(Vector3.one * 1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutSine);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.DOKill(true);
        Shake.Kill(true);
        // The active button gets its selected pulse back. Any other button shrinks back to scale
        // 1.
        if (ActiveMapLevelButton == this)
            AnimateScaleSelected();
        else
            transform.DOScale(Vector3.one, 0.2f);
    }
}
