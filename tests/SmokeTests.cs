using Example;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void Starts()
    {
        GamePlayer player = new GamePlayer(seed: 3);
        Assert.Contains("Login", player.Screen());
    }
}
