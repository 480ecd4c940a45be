/*
 * Plays a short queue of character lines for a level, then saves that the level's dialog was seen
 * and grants its quests. Show loads the queue, opens the dialog and displays the first line. Each
 * later NextDialog call shows the next line, or, when the queue is empty, records the dialog, adds
 * the quests and closes.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[Serializable]
public class DialogPersonagem
{
    public Personagem Personagem;
    public string DialogTag;

    public DialogPersonagem(string _Tag, Personagem _personagem)
    {
        this.DialogTag = _Tag;
        this.Personagem = _personagem;
    }
}

public class formDialog : MonoBehaviour
{
    public int Level;
    public TextMeshProUGUI labeltextDialog;
    /// <summary>
    /// Quests granted after the last line. The list is cleared on every Show call.
    /// </summary>
    public List<Quest> QuestList;
    List<DialogPersonagem> GameDialogs = new List<DialogPersonagem>();
    public List<GameObject> SpineChars = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Both lists are replaced, not appended, so anything left from an earlier call is dropped.
    /// _Dialogs must not be null, since AddRange throws on null.
    /// </summary>
    public void Show(int _Level, DialogPersonagem[] _Dialogs, Quest[] _Quest = null)
    {
        this.GameDialogs.Clear();
        this.QuestList.Clear();
        this.GameDialogs.AddRange(_Dialogs);
        this.Level = _Level;
        if (_Quest != null)
            this.QuestList.AddRange(_Quest);
        Dialogs.ShowDialog(this.gameObject);
        NextDialog();
    }

    public void NextDialog()
    {
        if (GameDialogs.Count > 0)
        {
            ShowDialog(GameDialogs[0]);
            GameDialogs.RemoveAt(0);
        }
        else
        {
            // "dialog" plus the level is the key Map.NeedShowDialog checks, so this dialog does
            // not play again.
            Main.main.player.SaveData.PlayerDialog.Dialogs.Add("dialog" + Level);
            if (QuestList != null)
                foreach (Quest quest in QuestList)
                {
                    // Skips any quest whose Name is already in the player's list, so replaying a
                    // dialog adds no duplicates.
                    bool Add = true;
                    foreach (Quest playerquest in Main.main.player.SaveData.PlayerQuests.Quests)
                    {
                        if (playerquest.Name == quest.Name)
                            Add = false;
                    }

                    if (Add)
                        Main.main.player.SaveData.PlayerQuests.Quests.Add(quest);
                }

            Dialogs.CloseDialog(this.gameObject);
        }
    }

    private void ShowDialog(DialogPersonagem gameDialog)
    {
        string s = I2.Loc.LocalizationManager.GetTermTranslation(gameDialog.DialogTag);

        s = Main.main.FixPlayerNameGender(s);

        labeltextDialog.text = s;
        
        foreach (GameObject p in SpineChars)
            p.gameObject.SetActive(false);

        // Uses the Personagem value as an index, so SpineChars must be ordered to match that enum.
        // Only the current speaker stays visible.
        SpineChars[(int)gameDialog.Personagem].gameObject.SetActive(true);
    }
}
