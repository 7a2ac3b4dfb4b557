using EscapeSystem;
using Xunit;

namespace Game.Tests
{
    public class StageTests
    {
        [Theory]
        [InlineData("Stage02", "トイレ")]
        [InlineData("Stage03", "音楽室")]
        public void StageIsPlayedToItsClear(string stage, string tag)
        {
            using (var play = new Play(stage))
            {
                play.File(stage + ".txt");
                Assert.Contains("StageClear.clearobj", play.Do("show"));
                Assert.True(SaveDataUtility.GetBool("Stage", tag + "_クリア"));
            }
        }
    }
}
