/*
 * Checks single game rules one at a time. Each test runs on a stage where it sets the layout,
 * colours, cancer-cell hp, energy or progress directly, then makes one or a few moves. It compares
 * the resulting hp, counts and texts with values worked out from the rule. The helpers read the
 * live board: Hp and Bosses index gc.point by point number (row × 7 + column), Round reads the
 * round text, and Attack builds and runs a drag onto a target from whichever side has room.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>The game's rules that the jobs rest on, each checked where it can break.</summary>
public class RuleTests
{
    static int Hp(int point) => Play.gc.point[point].bossCtrl.hp;

    static int[] Bosses() => Enumerable.Range(0, 49).Where(i => Play.gc.point[i].isBoss).ToArray();

    /// <summary>
    /// On a stage this counts down per turn: 3 at the start, 2 after one turn, 1 after two, and 3
    /// again once the third turn ends with a split.
    /// </summary>
    static string Round => Play.gc.roundText.text;

    /// <summary>Paints the board a colour that does not oppose the given one, puts a line of cells of the
    /// colour next to the target and drags them onto it.</summary>
    static string Attack(GamePlayer player, int target, CellAttributes colour, int cells = 1)
    {
        // For example, target 10 (row 1, column 3) with cells = 2: the space below has room, so
        // the line is (3,3), (2,3), (1,3). The first two get the colour, and the command is drag
        // 3,3 2,3 1,3.
        int row = target / 7, col = target % 7;
        bool Free(int r, int c) => r >= 0 && r < 7 && c >= 0 && c < 7 && !Play.gc.point[r * 7 + c].isBoss;
        (int r, int c) = new[] { (1, 0), (-1, 0), (0, 1), (0, -1) }
            .First(d => Enumerable.Range(1, cells).All(k => Free(row + k * d.Item1, col + k * d.Item2)));
        var line = Enumerable.Range(0, cells + 1).Reverse().Select(k => (row + k * r, col + k * c)).ToArray();
        Play.Paint(colour >= CellAttributes.Light ? CellAttributes.Water : CellAttributes.Light,
            line.SkipLast(1).Select(p => (p.Item1, p.Item2, colour)).ToArray());
        return player.Run("drag " + string.Join(" ", line.Select(p => p.Item1 + "," + p.Item2)));
    }

    /// <summary>
    /// Target 14 is row 2, column 0. Point 13 is the right end of row 1, with 6 and 20 above and
    /// below it, so only a splash or ray that wrapped by index would reach them. Points 7, 8 and 15
    /// are Fire's real neighbours (up, up-right, right), and 0, 20 and 42 are the column and row
    /// ends for Light's rays. Target 20 is the mirror case at column 6.
    /// </summary>
    [Theory]
    [InlineData(CellAttributes.Fire, 14, new[] { 6, 13, 20 }, new[] { 7, 8, 15 }, 4)]
    [InlineData(CellAttributes.Fire, 20, new[] { 14, 21, 28 }, new[] { 12, 13, 19 }, 4)]
    [InlineData(CellAttributes.Light, 14, new[] { 13 }, new[] { 0, 20, 42 }, 3)]
    [InlineData(CellAttributes.Light, 20, new[] { 21 }, new[] { 6, 14, 48 }, 3)]
    public void SplashAndRaysStopAtTheBoardEdge(CellAttributes colour, int target, int[] wrapped, int[] neighbours, int skill)
    {
        // Every listed point holds a normal 100-hp cell, so a wrong splash shows as a changed hp.
        GamePlayer player = Play.Stage(1, wrapped.Concat(neighbours).Append(target).Select(i => (i, 0, 100)).ToArray());
        int row = target / 7, col = target % 7;
        // Two cells of the colour below the target, dragged upward onto it.
        Play.Paint(CellAttributes.Wood, (row + 1, col, colour), (row + 2, col, colour));
        player.Run($"drag {row + 2},{col} {row + 1},{col} {row},{col}");

        Assert.True(Hp(target) < 100);
        foreach (int i in wrapped)
        {
            Assert.Equal(100, Hp(i));
        }
        foreach (int i in neighbours)
        {
            // Each neighbour takes the skill value once per dragged cell: for Fire 100 − 2 × 4 =
            // 92, for Light 100 − 2 × 3 = 94.
            Assert.Equal(100 - 2 * skill, Hp(i));
        }
    }

    [Theory]
    [InlineData(CellAttributes.Water, CellAttributes.Wood, true)]
    [InlineData(CellAttributes.Fire, CellAttributes.Water, true)]
    [InlineData(CellAttributes.Wood, CellAttributes.Fire, true)]
    [InlineData(CellAttributes.Light, CellAttributes.Dark, true)]
    [InlineData(CellAttributes.Water, CellAttributes.Fire, false)]
    public void AnOpposingColourBreaksTheLine(CellAttributes chain, CellAttributes crossed, bool breaks)
    {
        GamePlayer player = Play.Stage(1, (0, 0, 100));
        // The chain colour is at (2,0), the crossed cell at (1,0) and the 100-hp target at (0,0).
        // The background is Water for a Light chain and Light otherwise.
        Play.Paint(chain == CellAttributes.Light ? CellAttributes.Water : CellAttributes.Light, (2, 0, chain), (1, 0, crossed));
        string screen = player.Run("drag 2,0 1,0 0,0");

        // A broken line shows a warning and deals nothing, yet the turn still passes. An unbroken
        // one leaves 97.
        Assert.Equal(breaks, screen.Contains("Warning"));
        Assert.Equal(breaks ? 100 : 97, Hp(0));
        Assert.Equal("2", Round);
    }

    [Fact]
    public void ADarkChainCrossesAsManyLightCellsAsItsSkillValue()
    {
        // Level 1: one charge.
        GamePlayer player = Play.Stage(1, (0, 0, 100));
        Play.Paint(CellAttributes.Water, (2, 0, CellAttributes.Dark), (1, 0, CellAttributes.Light));
        // At level 1, Dark crosses one Light cell, and the hit leaves 94.
        Assert.DoesNotContain("Warning", player.Run("drag 2,0 1,0 0,0"));
        Assert.Equal(94, Hp(0));

        Play.Paint(CellAttributes.Water, (3, 0, CellAttributes.Dark), (2, 0, CellAttributes.Light), (1, 0, CellAttributes.Light));
        // Two Light cells exceed the single charge, so the line breaks and hp stays at 94.
        Assert.Contains("Warning", player.Run("drag 3,0 2,0 1,0 0,0"));
        Assert.Equal(94, Hp(0));
        Assert.Equal("1", Round);

        // Level 2: two charges.
        player = Play.Stage(1, (0, 0, 100));
        // Upgrade index 4 is Dark, raising it to two charges.
        player.Run("upgrade 4");
        // The charges are counted again when a press is released.
        player.Run("tapcell 6,6");
        Play.Paint(CellAttributes.Water, (3, 0, CellAttributes.Dark), (2, 0, CellAttributes.Light), (1, 0, CellAttributes.Light));
        Assert.DoesNotContain("Warning", player.Run("drag 3,0 2,0 1,0 0,0"));
        // Two crossings are allowed now, and the hit of 6 leaves 88.
        Assert.Equal(88, Hp(0));

        Play.Paint(CellAttributes.Water, (4, 0, CellAttributes.Dark), (3, 0, CellAttributes.Light), (2, 0, CellAttributes.Light), (1, 0, CellAttributes.Light));
        Assert.Contains("Warning", player.Run("drag 4,0 3,0 2,0 1,0 0,0"));
        Assert.Equal(88, Hp(0));
    }

    [Fact]
    public void ADefenseCellTakesNothingInItsBlockedColourAndNoIceWhenBlockingWater()
    {
        // Five defense cells (role 2). Which colour each one blocks comes from the seed and is
        // read from its block sprite's name.
        GamePlayer player = Play.Stage(1, new[] { 10, 12, 24, 38, 40 }.Select(i => (i, 2, 100)).ToArray());
        string Blocked(int i) => ((CancerCellDefense)Play.gc.point[i].bossCtrl).blockCellSR.sprite.name;
        // Water level 2: two cells freeze for two rounds, so the ice outlasts the enemy turn's countdown.
        player.Run("upgrade 0");

        // Gives −1 when no defense cell blocks Water, which the next assert reports.
        int water = Bosses().FirstOrDefault(i => Blocked(i) == "Water", -1);
        Assert.True(water >= 0, "no defense cell blocks Water with this seed");
        // Two water cells onto the blocker give no damage and no ice, yet a turn passes.
        Attack(player, water, CellAttributes.Water, 2);
        Assert.Equal(100, Hp(water));
        Assert.False(Play.gc.point[water].bossCtrl.isIceEnable);
        Assert.Equal("2", Round);

        // Unblocked, the same attack hurts and freezes.
        int other = Bosses().First(i => Blocked(i) != "Water");
        Attack(player, other, CellAttributes.Water, 2);
        Assert.True(Hp(other) < 100);
        Assert.True(Play.gc.point[other].bossCtrl.isIceEnable);
    }

    [Theory]
    [InlineData(CellAttributes.Water, false, 100, 0, "ICE_ALL", true)]
    [InlineData(CellAttributes.Water, false, 100, 100, "ICE_ALL", false)]
    [InlineData(CellAttributes.Fire, false, 1, 1, "FIRE_MULTI_KILL", true)]
    [InlineData(CellAttributes.Fire, false, 1, 100, "FIRE_MULTI_KILL", false)]
    [InlineData(CellAttributes.Light, false, 1, 1, "LIGHT_MULTI_KILL", true)]
    [InlineData(CellAttributes.Wood, false, 1, 0, "WOOD_KILL", true)]
    [InlineData(CellAttributes.Wood, false, 100, 0, "WOOD_KILL", false)]
    [InlineData(CellAttributes.Dark, true, 1, 0, "DARK_BARRIER_KILL", true)]
    [InlineData(CellAttributes.Dark, false, 1, 0, "DARK_BARRIER_KILL", false)]
    public void EachColourReportsItsAchievementOnlyWhenEarned(CellAttributes colour, bool crossLight, int targetHp, int secondHp, string id, bool earned)
    {
        // The second cancer cell stands beside the target: in the fire splash and the light ray.
        GamePlayer player = secondHp > 0 ? Play.Stage(1, (0, 0, targetHp), (1, 0, secondHp)) : Play.Stage(1, (0, 0, targetHp));
        Play.Paint(colour >= CellAttributes.Light ? CellAttributes.Water : CellAttributes.Light,
            (2, 0, colour), (1, 0, crossLight ? CellAttributes.Light : colour));
        player.Run("drag 2,0 1,0 0,0");

        Assert.Equal(earned, Play.log.ToString().Contains("achievement YOUR_" + id + "_ACHIEVEMENT_ID"));
    }

    [Fact]
    public void TreatmentHealsOnePercentAtLeastFivePerTreatmentCell()
    {
        // Treatment cells at 10 and 12 each heal every cancer cell by 1% of its hp, at least 5. So
        // 1200 gets 2 × 12, 300 gets 2 × 5 (its 3 is below the minimum) and 1000 gets 2 × 10.
        GamePlayer player = Play.Stage(1, (10, 1, 1200), (12, 1, 300), (30, 0, 1000));
        Play.Paint(CellAttributes.Wood);
        // A two-cell wood chain between free points only passes the turn.
        player.Run("drag 6,0 6,1");

        Assert.Equal(new[] { 1224, 310, 1020 }, new[] { Hp(10), Hp(12), Hp(30) });
    }

    [Fact]
    public void EveryThirdRoundEndSplitsKeepingSeventyPercentAtLeastOne()
    {
        GamePlayer player = Play.Stage(1, (10, 0, 225), (40, 0, 1));
        Play.Paint(CellAttributes.Wood);
        player.Run("drag 6,0 6,1");
        player.Run("drag 6,0 6,1");
        Assert.Equal(new[] { 225, 1 }, new[] { Hp(10), Hp(40) });
        Assert.Equal("1", Round);

        player.Run("drag 6,0 6,1");
        // Each cell splits into two copies at 70% of its hp. 225 × 0.7 = 157.5 gives 157, and 1 ×
        // 0.7 is raised to the minimum of 1.
        Assert.Equal(new[] { 1, 1, 157, 157 }, Bosses().Select(Hp).OrderBy(h => h));
        Assert.Equal("3", Round);
    }

    [Fact]
    public void EndlessWavesGrowInCountAndHp()
    {
        GamePlayer player = Play.Battle();
        player.Run("mode 1");
        player.Run("start");
        for (int wave = 0; wave <= 14; wave++)
        {
            int[] bosses = Bosses();
            Assert.Equal("Wave " + (wave + 1), Play.gc.waveText.text);
            // Wave n has min(n / 3 + 1, 5) cells (integer division), each with 225 × n hp. Wave 1
            // has 1 cell, wave 3 has 2, wave 6 has 3 cells of 1350 hp, and from wave 12 on there
            // are 5.
            Assert.Equal(System.Math.Min((wave + 1) / 3 + 1, 5), bosses.Length);
            Assert.All(bosses, i => Assert.Equal(225 * (wave + 1), Hp(i)));

            // The others die with the target at the end of the attack.
            foreach (int i in bosses)
            {
                // Only the first cell needs a hit: it has 1 hp and the rest have 0.
                Play.gc.point[i].bossCtrl.hp = i == bosses[0] ? 1 : 0;
            }
            Attack(player, bosses[0], CellAttributes.Wood);
        }
    }

    [Fact]
    public void PerfectDoublesTheHitOfAChainOfAllOpenCellsOfTheColour()
    {
        GamePlayer player = Play.Stage(1, (0, 0, 100));
        Play.Paint(CellAttributes.Wood, (1, 0, CellAttributes.Light));
        // A single Light cell hits for 3.
        player.Run("drag 1,0 0,0");
        Assert.Equal(97, Hp(0));

        Play.Paint(CellAttributes.Wood, (2, 0, CellAttributes.Light), (1, 0, CellAttributes.Light), (6, 6, CellAttributes.Light));
        // Two of the three Light cells on the board are chained, so there is no Perfect: 2 × 3 = 6
        // leaves 91.
        player.Run("drag 2,0 1,0 0,0");
        Assert.Equal(91, Hp(0));

        player = Play.Stage(1, (0, 0, 100));
        Play.Paint(CellAttributes.Wood, (2, 0, CellAttributes.Light), (1, 0, CellAttributes.Light));
        // Both Light cells are chained, and Perfect doubles 2 × 3 to 12, leaving 88.
        player.Run("drag 2,0 1,0 0,0");
        Assert.Equal(88, Hp(0));
    }

    [Fact]
    public void AnUpgradeNeedsItsCostInGold()
    {
        GamePlayer player = Play.Stage(2, (0, 0, 100));
        SUIBeadAbility water = Play.gc.uICellAbility[0], fire = Play.gc.uICellAbility[1];
        // Water's first upgrade leaves 1 gold. Its second is refused, while fire's first takes the
        // last 1.
        player.Run("upgrade 0");
        Assert.Equal(("Lv.2", "1"), (water.levelText.text, Play.gc.goldText.text));

        player.Run("upgrade 0");
        Assert.Equal(("Lv.2", "1"), (water.levelText.text, Play.gc.goldText.text));

        player.Run("upgrade 1");
        Assert.Equal(("Lv.2", "0"), (fire.levelText.text, Play.gc.goldText.text));
    }

    [Fact]
    public void SkillEnergyIsUsableAtTwentyAndCollectedOnlyToAHundred()
    {
        GamePlayer player = Play.Stage(1, (0, 0, 100));
        SkillEnergyCtrl skill = Play.gc.skillEnergyCtrl;
        // Nineteen adds stay below the 20 that opens target choice, and the twentieth opens it.
        for (int i = 0; i < 19; i++)
        {
            skill.Add();
        }
        Assert.False(skill.IsCanUseSkill());
        Assert.DoesNotContain("SelectCellPanel", player.Run("skill"));

        skill.Add();
        Assert.True(skill.IsCanUseSkill());
        Assert.Contains("SelectCellPanel", player.Run("skill"));
        player.Run("skillcancel");

        for (int i = 0; i < 100; i++)
        {
            skill.Add();
        }
        // After 100 more adds the count stays at 100.
        Assert.Equal("100", skill.energyText.text);
    }

    [Fact]
    public void StageButtonsAreLockedOpenOrClearedByProgress()
    {
        GamePlayer player = Play.Battle();
        K_PlayerData.instance.stageProgress[0] = true;
        // Only stage 1 is cleared, so stage 2 is open and stages 3 and 4 are locked.
        Assert.Contains("Stages 1:Cleared 2:Open 3:Locked 4:Locked", player.Run("mode 0"));

        player.Run("stage 3");
        Assert.True(Play.gc.selectModeCtrl.panel.activeSelf);
        // A locked stage starts nothing, so the board holds no cancer cells.
        Assert.Empty(Bosses());

        player.Run("stage 2");
        Assert.False(Play.gc.selectModeCtrl.panel.activeSelf);
        Assert.Equal("Stage 2", Play.gc.waveText.text);
    }

    [Fact]
    public void ClientDataLoadsDefaultsAndKeepsTheTeachFlag()
    {
        Play.New();
        K_ClientData data = K_ClientData.instance;
        // The client data holds the same player-data object as K_PlayerData.instance.
        Assert.Same(data.playerData, K_PlayerData.instance);
        Assert.Equal((false, false, Language.Chinese), (data.isTeach, data.isBuyNoAdmob, data.language));
        Assert.Equal(0, data.playerData.stageProgressMax);
        Assert.DoesNotContain(true, data.playerData.stageProgress);

        data.SetTeach(true);
        // The tutorial flag only turns on: setting it false afterwards leaves it true, in memory
        // and after a restart.
        data.SetTeach(false);
        Assert.True(data.isTeach);
        Play.Restart();
        Assert.True(K_ClientData.instance.isTeach);
    }

    [Fact]
    public void ColourBlendsWithinItsSegmentAndEndsOnTheLast()
    {
        // Three colours make two segments, t in 0..0.5 and 0.5..1. So t = 0.25 is halfway from red
        // to green, 0.75 is halfway from green to blue, and t past 1 stays blue.
        K_Color color = new K_Color(new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) });
        void Rgb(float r, float g, float b, Color c)
        {
            Assert.Equal(r, c.r, 3);
            Assert.Equal(g, c.g, 3);
            Assert.Equal(b, c.b, 3);
        }
        Rgb(1, 0, 0, color.GetColor(0));
        Rgb(0.5f, 0.5f, 0, color.GetColor(0.25f));
        Rgb(0, 0.5f, 0.5f, color.GetColor(0.75f));
        Rgb(0, 0, 1, color.GetColor(1));
        Rgb(0, 0, 1, color.GetColor(1.5f));
    }

    [Theory]
    [InlineData(720, 1440, 0, 0.056f, 1, 0.889f)]
    [InlineData(960, 1280, 0.125f, 0, 0.75f, 1)]
    public void TheCameraKeepsNineToSixteen(int width, int height, float x, float y, float w, float h)
    {
        // A screen taller than 9:16 keeps full width and centres a band of (width × 16 / 9) /
        // height: 1280 / 1440 = 0.889 at y = 0.056. A wider screen keeps full height with width
        // (height × 9 / 16) / width: 720 / 960 = 0.75 at x = 0.125.
        Play.New(width: width, height: height);
        Rect rect = UnityEngine.Camera.main.rect;
        Assert.Equal(x, rect.x, 3);
        Assert.Equal(y, rect.y, 3);
        Assert.Equal(w, rect.width, 3);
        Assert.Equal(h, rect.height, 3);
    }
}
