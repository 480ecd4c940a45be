/*
 * A quest board for the map. When enabled, it hides every MapQuest slot, picks a chapter from the
 * player's UnlockedLevel, and assigns that chapter's quest names to the first slots in order under
 * a localized chapter title. Awake publishes the component through the static instance field.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

public class formQuests : MonoBehaviour
{
    public List<MapQuest> MapQuests;

    public TextMeshProUGUI labelChapter;

    public float Delay;

    /// <summary>
    /// Set in Awake; if several instances exist, the last one to wake is the one stored.
    /// </summary>
    public static formQuests instance;

    void Awake ()
	{
        instance = this;
	}

	void Update ()
	{
	}

    /// <summary>
    /// Hiding all slots first means any slot beyond the chapter's quest count stays hidden, such as
    /// slots 4 and 5 in chapter 1. The list needs at least four entries for chapter 1, five for
    /// chapters 2 and 3, and six for the rest.
    /// </summary>
    void OnEnable()
	{
        Delay = 0;

        foreach (MapQuest q in MapQuests)
        {
            q.gameObject.SetActive(false);
        }

        // Upper bounds are inclusive: levels 1–11 give chapter 1, 12–23 chapter 2, 24–39 chapter
        // 3, 40–57 chapter 4, 58–77 chapter 5, and 78 and above chapter 6. For example, an
        // UnlockedLevel of 40 shows quest15 to quest20.
        if (Main.main.player.SaveData.UnlockedLevel <= 11)
        {
            labelChapter.text = LocalizationManager.GetTermTranslation("chapter_1");

            MapQuests[0].SetQuest("quest1");
            MapQuests[1].SetQuest("quest2");
            MapQuests[2].SetQuest("quest3");
            MapQuests[3].SetQuest("quest4");
        }
        else if (Main.main.player.SaveData.UnlockedLevel <= 23)
        {
            labelChapter.text = LocalizationManager.GetTermTranslation("chapter_2");

            MapQuests[0].SetQuest("quest5");
            MapQuests[1].SetQuest("quest6");
            MapQuests[2].SetQuest("quest7");
            MapQuests[3].SetQuest("quest8");
            MapQuests[4].SetQuest("quest9");
        }
        else if (Main.main.player.SaveData.UnlockedLevel <= 39)
        {
            labelChapter.text = LocalizationManager.GetTermTranslation("chapter_3");

            MapQuests[0].SetQuest("quest10");
            MapQuests[1].SetQuest("quest11");
            MapQuests[2].SetQuest("quest12");
            MapQuests[3].SetQuest("quest13");
            MapQuests[4].SetQuest("quest14");
        }
        else if (Main.main.player.SaveData.UnlockedLevel <= 57)
        {
            labelChapter.text = LocalizationManager.GetTermTranslation("chapter_4");

            MapQuests[0].SetQuest("quest15");
            MapQuests[1].SetQuest("quest16");
            MapQuests[2].SetQuest("quest17");
            MapQuests[3].SetQuest("quest18");
            MapQuests[4].SetQuest("quest19");
            MapQuests[5].SetQuest("quest20");
        }
        else if (Main.main.player.SaveData.UnlockedLevel <= 77)
        {
            labelChapter.text = LocalizationManager.GetTermTranslation("chapter_5");

            MapQuests[0].SetQuest("quest21");
            MapQuests[1].SetQuest("quest22");
            MapQuests[2].SetQuest("quest23");
            MapQuests[3].SetQuest("quest24");
            MapQuests[4].SetQuest("quest25");
            MapQuests[5].SetQuest("quest26");
        }
        else
        {
            labelChapter.text = LocalizationManager.GetTermTranslation("chapter_6");

            MapQuests[0].SetQuest("quest27");
            MapQuests[1].SetQuest("quest28");
            MapQuests[2].SetQuest("quest29");
            MapQuests[3].SetQuest("quest30");
            MapQuests[4].SetQuest("quest31");
            MapQuests[5].SetQuest("quest32");
        }
    }
}
