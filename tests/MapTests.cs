/*
 * Map tests: the intro on a first play, level selection and its stars, hero selection, the map
 * menu, story dialogs and quests, hero unlocks, the demo limit and the game's ending. Each test
 * sets up a profile's save data in the ToMap callback, or creates one from the menu. It then acts
 * through Play's scripted commands and checks scene names, open modals and save data.
 * CloseMapForms is called before map actions in tests whose setup leaves forms to close.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class MapTests
{
    [Fact]
    public void TheFirstPlayShowsTheIntroThenTheMapAndLaterPlaysGoStraightToTheMap()
    {
        using (var play = new Play().ToMenu())
        {
            play.CreateProfile("Aria");
            // The first Play of a new profile loads the intro and clears NeedShowIntro at once,
            // and after 90 seconds the map loads.
            play.Run("click MainMenu.Play", "wait 6");
            Assert.Equal("intro", Application.loadedLevelName);
            Assert.False(Main.main.player.SaveData.NeedShowIntro);
            play.Run("wait 90");
            Assert.Equal("map", Application.loadedLevelName);

            // After a restart the cleared flag is read back from the save, so Play goes straight
            // to the map.
            play.Start();
            Assert.False(Main.main.player.SaveData.NeedShowIntro);
            play.ToMenu();
            play.Run("click MainMenu.Play", "wait 6");
            Assert.Equal("map", Application.loadedLevelName);
        }
    }

    [Fact]
    public void SkipLeavesTheIntroForTheMapAtOnce()
    {
        using (var play = new Play().ToMenu())
        {
            play.CreateProfile("Aria");
            // Skip in the intro loads the map within five seconds.
            play.Run("click MainMenu.Play", "wait 6", "click Intro.Skip", "wait 5");
            Assert.Equal("map", Application.loadedLevelName);
        }
    }

    [Fact]
    public void OpenLevelsShowTheirStarsALockedLevelIsRefusedAndASecondClickOpensHeroSelection()
    {
        // Three levels are open, level 3 is selected, level 1 is completed with 2 stars, level 3's
        // dialog is already played and hero 1 is unlocked.
        using (var play = new Play().ToMap(s => { s.UnlockedLevel = 3; s.Level = 3; s.LevelInfo(1).Completed = true; s.LevelInfo(1).Stars = 2; s.PlayerDialog.Dialogs.Add("dialog3"); s.getHero(1).Unlocked = true; }))
        {
            play.CloseMapForms(4);
            var level1 = GameObject.Find("MapLevel1").GetComponent<MapLevel>();
            // Level 1 shows its second star but not its third.
            Assert.True(level1.Star2.activeSelf);
            Assert.False(level1.Star3.activeSelf);
            // The selected level uses SpriteSelected, and locked level 4 uses SpriteDisabled.
            Assert.Equal("SpriteSelected", GameObject.Find("MapLevel3").GetComponent<MapLevel>().LevelSprite.sprite.name);
            Assert.Equal("SpriteDisabled", GameObject.Find("MapLevel4").GetComponent<MapLevel>().LevelSprite.sprite.name);

            // Clicking locked level 4 leaves the selection at 3.
            play.Run("click MapLevel4", "wait 0.5");
            Assert.Equal(3, Main.main.player.SaveData.Level);
            // The first click on an open level only selects it, and the second opens hero
            // selection with that level's title, three goals, a first goal count of 10 and its 2
            // stars.
            play.Run("click MapLevel1", "wait 0.5");
            Assert.Equal(1, Main.main.player.SaveData.Level);
            Assert.Empty(play.Modals);
            play.Run("click MapLevel1", "wait 1");
            Assert.Equal(new[] { "formHero" }, play.Modals);
            var selection = HeroSelection.FindObjectOfType<HeroSelection>();
            Assert.Equal("Level 1", selection.labelTitle.text);
            Assert.Equal(3, selection.ObjectiveBar.childCount);
            Assert.Equal("10", selection.ObjectiveBar.GetChild(0).GetChild(2).GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.True(selection.Star2.gameObject.activeSelf);
            Assert.False(selection.Star3.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheSorceresssLevelOpensHeroSelectionWithItsGoalsAndStartsOnItsShippedBoard()
    {
        // All ten dialogs up to level 10 are marked as played so that none opens over the map.
        using (var play = new Play().ToMap(s => { s.UnlockedLevel = 10; s.Level = 10; s.getHero(1).Unlocked = true; for (var i = 1; i <= 10; i++) s.PlayerDialog.Dialogs.Add("dialog" + i); }))
        {
            play.CloseMapForms(6);
            play.Run("click Map.Play", "wait 1");
            // Level 10's hero selection lists two goals.
            Assert.Equal(2, HeroSelection.FindObjectOfType<HeroSelection>().ObjectiveBar.childCount);
            play.Run("wait 2", "key Return", "wait 1", "click HeroSelection.Play", "wait 8");
            Assert.Equal("level", Application.loadedLevelName);
            // The loaded board is level 10's own file: four chests as its goal and four chained
            // tokens.
            Assert.Equal(10, Board.board.Info.Level);
            Assert.Equal(4, Board.board.Objectives.Chest.Qtde);
            Assert.Equal(4, Board.board.TokenList.Count(t => t.PresoPattern == "chain"));
        }
    }

    [Fact]
    public void TheMapScrollsToTheSelectedLevelAndItsMenuOpensOptionsQuitAndTheMainMenu()
    {
        using (var play = new Play().ToMap(s => { s.UnlockedLevel = 30; s.Level = 30; s.getHero(1).Unlocked = true; s.PlayerDialog.Dialogs.Add("dialog30"); }))
        {
            play.CloseMapForms(6);
            // The content scrolls to level 30: 2064 - 30 * 60 = 264, which the clamp raises to its
            // floor of 768. It is compared to zero decimal places.
            Assert.Equal(Mathf.Clamp(2064 - 30 * 60, 768, 3264), Map.instance.Content.anchoredPosition.y, 0);
            // Options and Quit Game each open above the map menu, and Escape closes only the top
            // form.
            play.Run("click Map.Menu", "wait 1", "click btOptions", "wait 1");
            Assert.Equal(new[] { "formMenu", "formOptions" }, play.Modals);
            play.Run("key Escape", "wait 1", "click Map.QuitGame", "wait 1");
            Assert.Equal(new[] { "formMenu", "formQuitGame" }, play.Modals);
            play.Run("key Escape", "wait 1");
            // The save file is deleted so that the check below shows Main Menu writing it again
            // before loading "mainmenu".
            System.IO.File.Delete(play.SaveFile);
            play.Run("click Map.MainMenu", "wait 6");
            Assert.True(System.IO.File.Exists(play.SaveFile));
            Assert.Equal("mainmenu", Application.loadedLevelName);
        }
    }

    [Fact]
    public void AStoryDialogPlaysItsLinesRecordsItselfAndAddsItsQuestsThenTheQuestPanelShowsThem()
    {
        using (var play = new Play().ToMap(s => { s.UnlockedLevel = 24; s.Level = 24; s.getHero(1).Unlocked = true; }))
        {
            // Level 24's story dialog has not been played yet, so it opens by itself on the map.
            play.Run("wait 1");
            Assert.Equal(new[] { "formDialog" }, play.Modals);
            Assert.StartsWith("Lady Aria, the elder needs your help.", (string)play.Show("formDialog.labeltextDialog.text"));
            // Each dialog line shows its speaker's Spine character: Peasant_03a first, then
            // Peasant_03b after NextDialog.
            Assert.True(Map.instance.formDialog.SpineChars[(int)Personagem.Peasant_03a].activeSelf);
            play.Run("click formDialog.NextDialog");
            Assert.True(Map.instance.formDialog.SpineChars[(int)Personagem.Peasant_03b].activeSelf);
            // No quest exists until the dialog ends.
            Assert.Empty(Main.main.player.SaveData.PlayerQuests.Quests);
            // Ending the dialog records dialog24, adds quest10 and opens the quest panel at 0% for
            // chapter 3. Opening the panel clears the quest's New flag.
            play.Run("click formDialog.NextDialog", "wait 3");
            Assert.Contains("dialog24", Main.main.player.SaveData.PlayerDialog.Dialogs);
            Assert.Equal("quest10", Main.main.player.SaveData.PlayerQuests.Quests.Single().Name);
            Assert.Equal(new[] { "formQuests" }, play.Modals);
            Assert.Equal("Chapter 3: The Old Forest", play.Show("formQuests.labelChapter.text"));
            Assert.Equal("0%", play.Show("formQuests.MapQuests.0.labelCompleted.text"));
            Assert.False(Main.main.player.SaveData.PlayerQuests.Quests[0].New);

            play.Run("key Escape", "wait 2");
            // Setting nine finds by hand makes the panel reopen at 100% and mark the quest
            // Completed. A few seconds later its text is struck through.
            Main.main.player.SaveData.PlayerQuests.Quests[0].QtdeFound = 9;
            play.Run("wait 3");
            Assert.Equal(new[] { "formQuests" }, play.Modals);
            Assert.Equal("100%", play.Show("formQuests.MapQuests.0.labelCompleted.text"));
            Assert.True(Main.main.player.SaveData.PlayerQuests.Quests[0].Completed);
            play.Run("wait 3");
            Assert.Equal(TMPro.FontStyles.Strikethrough, play.Show("formQuests.MapQuests.0.labelQuest.fontStyle"));
            // The Map.Quests button opens the panel again.
            play.Run("key Escape", "wait 2", "click Map.Quests", "wait 1");
            Assert.Equal(new[] { "formQuests" }, play.Modals);
        }
    }

    /// <summary>
    /// Each row gives a level, the hero id unlocked there, and that hero's name.
    /// </summary>
    [Theory]
    [InlineData(2, 1, "Knight")]
    [InlineData(10, 4, "Sorceress")]
    [InlineData(20, 3, "Dwarf")]
    [InlineData(28, 5, "Warrior")]
    [InlineData(38, 2, "Archer")]
    public void ReachingAHeroLevelUnlocksThatHeroAndShowsIt(int level, int hero, string name)
    {
        // The setup unlocks no hero, so exactly one hero, the level's own, must end up unlocked.
        using (var play = new Play().ToMap(s => { s.UnlockedLevel = level; s.Level = level; s.PlayerDialog.Dialogs.Add("dialog" + level); }))
        {
            play.Run("wait 3");
            Assert.True(Main.main.player.SaveData.getHero(hero).Unlocked);
            Assert.Equal(1, Main.main.player.SaveData.Heroes.Count(h => h.Unlocked));
            Assert.Equal(new[] { "formNewHero" }, play.Modals);
            Assert.Equal("Aria, the " + name + " joins your party!", play.Show("formNewHero.label.text"));
            // The form shows a clone of the hero's prefab, found by Unity's "(Clone)" suffix on
            // instantiated names.
            Assert.NotNull(Map.instance.formNewHero.transform.Find(name + "(Clone)"));
        }
    }

    [Fact]
    public void HeroSelectionBrowsesHeroesAndPlaysOnlyWithAnUnlockedOne()
    {
        // Heroes 1 (Knight) and 4 (Sorceress) are unlocked, and the Knight is active.
        using (var play = new Play().ToMap(s => { s.UnlockedLevel = 3; s.Level = 3; s.PlayerDialog.Dialogs.Add("dialog3"); s.getHero(1).Unlocked = true; s.getHero(4).Unlocked = true; s.ActiveHero = 1; }))
        {
            play.CloseMapForms(4);
            play.Run("click Map.Play", "wait 1");
            Assert.Equal("Knight", play.Show("HeroSelection.labelHeroName.text"));
            play.Run("click HeroSelection.Next", "wait 0.6");
            // The next hero, the Archer, is locked: Play is disabled and reads "Locked", and
            // clicking it leaves hero selection open.
            Assert.Equal("Archer", play.Show("HeroSelection.labelHeroName.text"));
            Assert.False((bool)play.Show("HeroSelection.btPlay.interactable"));
            Assert.Equal("Locked", play.Show("HeroSelection.labelPlay.text"));
            play.Run("click HeroSelection.Play");
            Assert.Equal(new[] { "formHero" }, play.Modals);
            // Arrow keys browse like Next and Prior: two rights from the Archer reach the
            // Sorceress, and three lefts from her reach the Knight.
            play.Run("key RightArrow", "key RightArrow", "wait 0.6");
            Assert.Equal("Sorceress", play.Show("HeroSelection.labelHeroName.text"));
            play.Run("key LeftArrow", "key LeftArrow", "key LeftArrow", "wait 0.6");
            Assert.Equal("Knight", play.Show("HeroSelection.labelHeroName.text"));
            // Prior twice from the Knight reaches the Sorceress. Browsing wraps past the first
            // hero to the last, Warrior (id 5), and then back one.
            play.Run("click HeroSelection.Prior", "wait 0.6", "click HeroSelection.Prior", "wait 0.6");
            Assert.Equal("Sorceress", play.Show("HeroSelection.labelHeroName.text"));
            // Playing with the Sorceress makes her the active hero and goes to the loading scene,
            // which then loads "level".
            play.Run("click HeroSelection.Play", "wait 3");
            Assert.Equal(4, Main.main.player.SaveData.ActiveHero);
            Assert.Equal("loading", Application.loadedLevelName);
            Assert.Equal("level", LoadingScreen.SceneToLoad);
        }
    }

    [Fact]
    public void TheDemoStopsPastLevelFifteen()
    {
        using (var play = new Play())
        {
            play.ToMap(s => { s.UnlockedLevel = 16; s.Level = 16; s.getHero(1).Unlocked = true; s.PlayerDialog.Dialogs.Add("dialog16"); });
            // With the demo flag on, level 16 brings up the demo-ended form, and map Play is
            // disabled.
            play.Run("set MainConfig.Demo true", "wait 4");
            Assert.Equal(new[] { "formDemoEnded" }, play.Modals);
            Assert.False(Map.instance.btPlay.GetComponent<UnityEngine.UI.Button>().interactable);
            // After the form is closed, clicking Play opens nothing.
            play.Run("click Map.DemoEndedClose", "wait 1", "click Map.Play", "wait 1");
            Assert.Empty(play.Modals);
        }
    }

    [Fact]
    public void WinningTheLastLevelPlaysTheFarewellAndTheHeroesEndingThenTheCredits()
    {
        // Level 100 is beaten (101 unlocked) with all five heroes, so dialog101 opens first.
        using (var play = new Play().ToMap(s => { s.UnlockedLevel = 101; s.Level = 100; for (var h = 1; h <= 5; h++) s.getHero(h).Unlocked = true; }))
        {
            play.Run("wait 1");
            Assert.Equal(new[] { "formDialog" }, play.Modals);
            play.Run("click formDialog.NextDialog", "wait 2");
            Assert.Contains("dialog101", Main.main.player.SaveData.PlayerDialog.Dialogs);
            // After the farewell dialog comes Ysellian's farewell, and HideMap then leads to the
            // heroes' ending lines.
            play.Run("wait 5");
            Assert.Equal(new[] { "YsellianDialog" }, play.Modals);
            Assert.Equal("So, Aria... you have beaten me, for now. Farewell.", play.Show("Ysellian.label.text"));
            play.Run("wait 1", "click Ysellian.HideMap", "wait 6");
            Assert.Equal(new[] { "formHeroEnding" }, play.Modals);
            Assert.Equal("The Knight: it was an honour, Lady Aria.", play.Show("formHeroEnding.label.text"));
            // Five ShowNext clicks go through the heroes' lines, after which the button is
            // disabled.
            for (var i = 0; i < 5; i++) play.Run("wait 1", "click formHeroEnding.ShowNext");
            Assert.False(Map.instance.formHeroEnding.GetComponent<UnityEngine.UI.Button>().interactable);
            // Twenty-five seconds later the credits scene loads.
            play.Run("wait 25");
            Assert.Equal("credits", Application.loadedLevelName);
        }
    }
}
