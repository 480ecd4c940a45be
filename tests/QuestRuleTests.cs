/*
 * Checks which quests CheckIfQuestsAreCorrect completes for a profile at a given level.
 */
using Xunit;

public class QuestRuleTests
{
    [Theory]
    [InlineData(2, new string[0])]
    [InlineData(3, new[] { "quest1" })]
    [InlineData(11, new[] { "quest1", "quest2", "quest3", "quest4" })]
    [InlineData(101, new[] { "quest1", "quest2", "quest3", "quest4", "quest31", "quest32" })]
    public void CheckIfQuestsAreCorrectCompletesTheQuestsWhoseLevelIsPassed(int level, string[] done)
    {
        using (var play = new Play())
        {
            var player = new Player("Aria");
            foreach (var name in new[] { "quest1", "quest2", "quest3", "quest4", "quest31", "quest32" }) player.SaveData.PlayerQuests.Quests.Add(new Quest(name, 5));
            player.SaveData.Level = level;
            Main.main.SaveData.playerList.Add(player);
            Main.main.SaveData.ActivePlayerIndex = 0;
            player.CheckIfQuestsAreCorrect();
            // A quest counts as done when QtdeFound reaches its Qtde of 5. FindAll keeps the order
            // in which the quests were added, which the expected arrays follow.
            Assert.Equal(done, player.SaveData.PlayerQuests.Quests.FindAll(q => q.QtdeFound == q.Qtde).ConvertAll(q => q.Name));
        }
    }
}
