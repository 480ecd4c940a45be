/*
 * Main menu tests of first-profile creation, game mode choice, and switching, adding and deleting
 * profiles. Each test starts at the menu with Play.ToMenu, acts through scripted clicks, typing
 * and keys, and then checks the open modals, the labels and Main.main's save data. One test
 * restarts the game with Play.Start and ToMenu to check that a choice survives in the save file.
 */
using System.IO;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void TheOpenCreatePlayerDialogCatchesAClickOnTheMenuUnderIt()
    {
        // With no profile yet, the create-player dialog is open, and a click on the menu's Options
        // button underneath opens nothing new.
        using (var play = new Play().ToMenu())
        {
            play.Run("click MainMenu.Options", "wait 1");
            Assert.Equal(new[] { "formCreatePlayer" }, play.Modals);
        }
    }

    [Fact]
    public void CreatingAProfileRefusesABlankOrTakenNameThenMakesItActiveAndAsksTheGameMode()
    {
        using (var play = new Play().ToMenu())
        {
            // The first profile cannot be cancelled, so Cancel starts disabled.
            Assert.False(MainMenu.instance.formCreatePlayer.GetComponent<interfaceCreatePlayer>().btCancel.interactable);
            // OK with no name typed stacks an error form above the dialog, and Return closes only
            // the error.
            play.Run("click interfaceCreatePlayer.CreatePlayOk", "wait 1");
            Assert.Equal("Please type a name for the new player.", play.Show("formError.message.text"));
            Assert.Equal(new[] { "formCreatePlayer", "formError" }, play.Modals);
            play.Run("key Return", "wait 1");
            Assert.Equal(new[] { "formCreatePlayer" }, play.Modals);

            // Sir makes the profile male. Creating it writes the save file, makes it the active
            // player, greets it by name and opens the game mode form.
            play.Run("type interfaceCreatePlayer.edName Aria", "click interfaceCreatePlayer.Sir", "click interfaceCreatePlayer.CreatePlayOk", "wait 1");
            Assert.Equal(new[] { "formGameMode" }, play.Modals);
            Assert.Equal("Aria", Main.main.player.SaveData.Name);
            Assert.False(Main.main.player.SaveData.IsFemale);
            Assert.True(File.Exists(play.SaveFile));
            Assert.Equal("Welcome, Aria!", play.Show("MainMenu.edWelcome.text"));

            // A second profile with the same name is refused with an error, and the list keeps its
            // single player.
            play.Run("click formGameMode.Ok", "wait 1", "click MainMenu.ChangePlayer", "wait 1", "click MainMenu_Players.New", "wait 1");
            play.Run("type interfaceCreatePlayer.edName Aria", "click interfaceCreatePlayer.CreatePlayOk", "wait 1");
            Assert.Equal("A player named Aria already exists.", play.Show("formError.message.text"));
            Assert.Single(Main.main.SaveData.playerList);
        }
    }

    [Fact]
    public void GameModeOkStoresTheChoiceAndCancelPutsTheOldModeBackAcrossARestart()
    {
        using (var play = new Play().ToMenu())
        {
            play.Run("type interfaceCreatePlayer.edName Aria", "click interfaceCreatePlayer.CreatePlayOk", "wait 1");
            // The game mode form starts with the first toggle of its group on. Cancel leaves the
            // mode as gmChallenge.
            Assert.True((bool)play.Show("formGameMode.Group.1.isOn"));
            play.Run("click formGameMode.Cancel", "wait 1");
            Assert.Equal(GameMode.gmChallenge, Main.main.player.SaveData.GameMode);
            // The form is reopened from code, and picking cbRelaxed then OK stores gmRelaxed.
            Dialogs.ShowDialog(MainMenu.instance.formGameMode);
            play.Run("wait 1", "click cbRelaxed", "click formGameMode.Ok", "wait 1");
            Assert.Equal(GameMode.gmRelaxed, Main.main.player.SaveData.GameMode);

            // Restarting and going back to the menu shows gmRelaxed read back from the save.
            play.Start();
            play.ToMenu();
            Assert.Equal(GameMode.gmRelaxed, Main.main.player.SaveData.GameMode);
        }
    }

    [Fact]
    public void ProfilesAreSwitchedAddedUpToFiveAndDeletedDownToOne()
    {
        using (var play = new Play().ToMenu())
        {
            play.CreateProfile("Aria");
            play.Run("click MainMenu.ChangePlayer", "wait 1");
            // With one profile, Delete is disabled.
            Assert.False((bool)play.Show("MainMenu_Players.btDelete.interactable"));
            // Adds four more profiles through the players form, one at a time, for five in all.
            foreach (var name in new[] { "Bo", "Cy", "Di", "Ed" })
            {
                play.Run("click MainMenu_Players.New", "wait 1");
                play.CreateProfile(name);
                play.Run("click MainMenu.ChangePlayer", "wait 1");
            }
            Assert.Equal(5, Main.main.SaveData.playerList.Count);
            // At five profiles New is disabled, and the fifth slot is labelled with the last name
            // added.
            Assert.False((bool)play.Show("MainMenu_Players.btNew.interactable"));
            Assert.Equal("Ed", MainMenu_Players.instance.Background.transform.Find("Player5/ButtonLabel").GetComponent<TMPro.TextMeshProUGUI>().text);

            // Selecting the second slot and OK makes Bo the active player.
            play.Run("click Player2", "click MainMenu_Players.Ok", "wait 1");
            Assert.Equal("Bo", Main.main.player.SaveData.Name);

            // Delete asks about the active player, Bo. Confirming removes Bo, keeps the others in
            // order and enables New again.
            play.Run("click MainMenu.ChangePlayer", "wait 1", "click MainMenu_Players.Delete", "wait 1");
            Assert.Equal("Do you really want to delete the player Bo?", play.Show("MainMenu_Players.deleteplayertext.text"));
            play.Run("click formDeletePlayer.DeletePlayerOk", "wait 1");
            Assert.Equal(new[] { "Aria", "Cy", "Di", "Ed" }, Main.main.SaveData.playerList.ConvertAll(p => p.SaveData.Name));
            Assert.True((bool)play.Show("MainMenu_Players.btNew.interactable"));
        }
    }
}
