/*
 * Handles the create-player dialog. It checks the typed name. On success it adds a new
 * challenge-mode player and makes it active. It then closes the player list and this dialog, opens
 * game mode selection and saves. The Lady and Sir handlers set the gender flag given to the new
 * player.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class interfaceCreatePlayer : MonoBehaviour
{
    public Button btOk;
    public Button btCancel;
    public InputField edName;
    public Toggle cbLady;
    public Toggle cbSir;
    private bool IsFemale = true;

    // Use this for initialization
    void Start()
    {

    }

    public void CreatePlayOk()
    {
        // A blank name, or one TemPlayer reports as taken, shows a localized error and keeps the
        // dialog open; the "alreadyexists" text is a format string given the name.
        if (edName.text == string.Empty)
        {
            MainMenu.instance.formError.Show(LocalizationManager.GetTermTranslation("playernameblank"));
        }
        else if (Main.main.SaveData.TemPlayer(edName.text))
        {
            MainMenu.instance.formError.Show(string.Format(LocalizationManager.GetTermTranslation("alreadyexists"), edName.text));
        }
        else
        {
            Player player = new Player(edName.text);
            player.SaveData.IsFemale = IsFemale;
            player.SaveData.GameMode = GameMode.gmChallenge;
            Main.main.SaveData.playerList.Add(player);
            // The new player was appended, so its index is Count - 1.
            Main.main.SaveData.ActivePlayerIndex = Main.main.SaveData.playerList.Count - 1;
            Dialogs.Modals.Remove(MainMenu.instance.formPlayers);
            MainMenu.instance.formPlayers.gameObject.SetActive(false);

            Dialogs.CloseDialog(gameObject);
            Dialogs.ShowDialog(MainMenu.instance.formGameMode);
            Main.main.Save();

        }
    }

    void OnEnable()
    {
        // Cancel can only be used when at least one player exists. ShowKeyboard runs now and again
        // after 0.2 seconds.
        btCancel.interactable = Main.main.SaveData.playerList.Count > 0;
        edName.text = string.Empty;
        ShowKeyboard();
        Invoke("ShowKeyboard", 0.2f);
        cbLady.isOn = true;
        cbSir.isOn = false;
    }

    public void ShowKeyboard()
    {
        edName.Select();
        edName.ActivateInputField();
        TouchScreenKeyboard.Open(edName.text);
    }

    public void Lady()
    {
        IsFemale = true;
    }

    public void Sir()
    {
        IsFemale = false;
    }
}
