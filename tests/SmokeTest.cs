using Xunit;
public class SmokeTest
{
    [Fact]
    public void Stage1()
    {
        var p = Play.Stage(1, (0, 0, 200));
        Play.Paint(CellAttributes.Fire, (1, 0, CellAttributes.Water));
        p.Run("drag 1,0 0,0");
        Assert.Equal(200 - 3, Play.Boss(0, 0).hp);
    }
}
