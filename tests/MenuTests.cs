using Reign;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void J13_BannerThatFailsMovesOnToTheNextConfiguration()
    {
        AdManager.NoFill = true;
        StartGame();
        Wait(0.1f);

        var printed = Printed.ToString();
        var first = printed.IndexOf("Ad: banner requested (iOS iAd, Android AdMob");
        var second = printed.IndexOf("Ad: banner requested (iOS AdMob, Android AdMob");
        Assert.True(first >= 0 && second > first, printed);
        Assert.Null(Game.adBanner);
    }
}
