/*
 * Fills one quest row in the quests dialog from the player's quest named in SetQuest, and hides
 * the row when no such quest exists. A quest that has just reached its count plays a pop animation
 * and gets struck through. A new quest fades and types itself in. Both paths update flags on the
 * Quest so the map stops reopening the dialog for it. formQuests.instance.Delay is shared across
 * rows, so the animations of several rows play one after another.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapQuest : MonoBehaviour
{
    public Image QuestImage;
    public Image QuestFrame;
    public TextMeshProUGUI labelQuest;
    public TextMeshProUGUI labelCompleted;
    public Quest Quest;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetQuest(string _quest)
    {
        Quest = Main.main.player.getQuest(_quest);

        gameObject.SetActive(Quest != null);

        if (Quest != null)
        {
            labelQuest.text = I2.Loc.LocalizationManager.GetTermTranslation(_quest);
            // Shows progress as a rounded percentage. Example: 2 of 3 gives 66.67, shown as 67%.
            labelCompleted.text = Mathf.RoundToInt(((float)Quest.QtdeFound / Quest.Qtde) * 100).ToString() + "%";
            QuestImage.sprite = Map.instance.getQuestSprite(Quest.Ingred);

            // Pops to 1.35 after 1 second, strikes the text through when the pop lands, and
            // shrinks back at 2.5 seconds. Adds 3 seconds to the shared delay so a later new-quest
            // animation waits for this one. Completed is set here so the pop plays only once.
            if (!Quest.Completed && Quest.QtdeFound >= Quest.Qtde)
            {
                transform.DOScale(Vector3.one * 1.35f, 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
                    MasterAudio.PlaySound("sfx_objectivecompleted");
                    RiscaFonte();
                }).SetDelay(1);
                transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InBack).SetDelay(2.5f);
                formQuests.instance.Delay += 3;
                Quest.Completed = true;
            }
            else if (Quest.Completed)
            {
                RiscaFonte();
            }

            if (Quest.New)
            {
                Quest.New = false;
                // The shared delay is read at this moment, so rows set up later wait longer.
                StartCoroutine(ShowQuestAnim(formQuests.instance.Delay));
            }
        }
    }

    private void RiscaFonte()
    {
        labelQuest.fontStyle = FontStyles.Strikethrough;
        labelCompleted.fontStyle = FontStyles.Strikethrough;
    }

    /// <summary>
    /// Hides the text and images at once, then waits Delay plus 0.5 seconds. After that the frame
    /// fades in, the image follows 0.5 seconds later, the quest name types out over 1 second
    /// starting at 1 second, and the percentage types out at 2 seconds, with sounds timed to match.
    /// </summary>
    private IEnumerator ShowQuestAnim(float Delay)
    {
        labelQuest.maxVisibleCharacters = 0;
        labelCompleted.maxVisibleCharacters = 0;
        QuestImage.color = new Color(QuestImage.color.r, QuestImage.color.g, QuestImage.color.b, 0);
        QuestFrame.color = new Color(QuestFrame.color.r, QuestFrame.color.g, QuestFrame.color.b, 0);

        yield return new WaitForSeconds(Delay + 0.5f);
        MasterAudio.PlaySound("quest_show");
        QuestFrame.DOFade(1, 0.5f);
        QuestImage.DOFade(1, 0.5f).SetDelay(0.5f);

        MasterAudio.PlaySound("quest_show", 1, null, 0.5f);

        labelQuest.DOMaxVisibleCharacters(labelQuest.text.Length, 1).SetDelay(1);
        labelCompleted.DOMaxVisibleCharacters(labelCompleted.text.Length, 0.3f).SetDelay(2);

        MasterAudio.PlaySound("sfx_writing", 1, null, 1);
        MasterAudio.PlaySound("sfx_writing", 1, null, 2);
    }
}
