/*
 * Plays the game end to end. Each test builds its start through Play: a first launch, the Battle
 * mode panel, or a stage with a replaced layout. It then sends text commands such as tap, mode,
 * stage, drag, upgrade and setting through GamePlayer.Run. It checks the screen text that comes
 * back, along with the game's singletons, scene objects and the captured console log. Play.Restart
 * between steps stands for a second launch: statics are rebuilt while the saved-data file stays,
 * which is how persistence is checked. The tests share static state, so the assembly runs them one
 * at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>One test per thing the game does, played through the example's commands.</summary>
public class PlayTests
{
    /// <summary>
    /// Read again on every use, because a restart replaces GameController.instance and a cached
    /// value would still point at the destroyed controller.
    /// </summary>
    static GameController gc => Play.gc;

    /// <summary>
    /// Looks up by name among the current scene objects, so it shows which objects a scene load
    /// kept or destroyed.
    /// </summary>
    static bool Exists(string name) => EnginePlayer.sceneObjects.Any(o => o.name == name);

    [Fact]
    public void TitleLoadsBattleUnderTheCover()
    {
        Play.New();
        K_ClientData.instance.SetLanguage(Language.English);
        // The language is set before this restart, so the check below shows it was read back from
        // the saved file. At 720 × 1440 a 9:16 view needs 720 × 16 / 9 = 1280 pixels of height.
        // That is 1280 / 1440 = 0.889 of the screen, centred at y = (1 − 0.889) / 2 = 0.056.
        GamePlayer player = Play.Restart(width: 720, height: 1440);
        Assert.Equal(Language.English, K_ClientData.instance.language);
        Assert.Contains("Viewport: (x:0.000, y:0.056, width:1.000, height:0.889)", player.Screen());
        Assert.True(Exists("LoginAudio"));
        List<string> cover = new List<string>();
        // Records each play of the loading cover's animation with its state, the scene loaded at
        // that moment and whether the cover is active. The expected list shows it opens while
        // Login is still loaded and closes only once Battle is.
        K_Controller.instance.loadingSceneAnim.onPlay = (a, state) => cover.Add(state + " " + EnginePlayer.sceneName + " " + a.gameObject.activeSelf);

        string screen = player.Run("tap");

        Assert.Equal(new[] { "Open Login True", "Close Battle True" }, cover);
        Assert.StartsWith("== Battle ==", screen);
        Assert.DoesNotContain("LoadingCover", screen);
        // LoginAudio goes away with the Login scene, while AudioManager is present in Battle.
        Assert.False(Exists("LoginAudio"));
        Assert.True(Exists("AudioManager"));
    }

    [Fact]
    public void TutorialPagesUntilFinishedOnceAndReopensFromSettings()
    {
        // A first start has the tutorial flag unset, so tapping the title opens the tutorial over
        // the mode panel, and mode commands are refused while it shows.
        GamePlayer player = Play.New();
        K_ClientData.instance.SetLanguage(Language.English);
        string screen = player.Run("tap");
        Assert.Contains("TeachPanel page 1", screen);
        Assert.Contains("TeachText1 \"How to play\"", screen);
        Assert.Contains("TeachPanel covers the mode panel.\n", player.Run("mode 1"));
        screen = player.Run("next");
        Assert.Contains("TeachPanel page 2", screen);
        Assert.Contains("TeachText3 \"Water cell\"", screen);
        // From page 2, five more presses pass the last page and close the panel.
        for (int i = 0; i < 5; i++) screen = player.Run("next");
        Assert.DoesNotContain("TeachPanel", screen);

        // After the restart the saved tutorial flag is set, so the tap goes straight to the mode
        // panel.
        player = Play.Restart();
        Assert.True(K_ClientData.instance.isTeach);
        Assert.DoesNotContain("TeachPanel", player.Run("tap"));
        player.Run("mode 1");
        player.Run("start");
        // Within a game, the settings panel's teach button reopens the tutorial at page 1 and
        // closes the settings.
        player.Run("setting");
        screen = player.Run("teach");
        Assert.Contains("TeachPanel page 1", screen);
        Assert.DoesNotContain("SettingPanel", screen);
    }

    [Fact]
    public void ModeSelectShowsModesAndStagesAndStartsAStage()
    {
        GamePlayer player = Play.Battle();
        // Set before the panels are drawn, so the classic best wave and the first stage's cleared
        // state show on the next screens.
        K_PlayerData.instance.endlessHighestWave[(int)CancerCellMode.Classic] = 4;
        K_PlayerData.instance.stageProgress[0] = true;
        string screen = player.Run("mode 1");
        // No language is saved in this test, so the texts are in the default Chinese.
        Assert.Contains("ContentText \"經典模式", screen);
        Assert.Contains("EndlessHighestWaveText \"最高波數 / 4\"", screen);
        gc.selectModeCtrl.OnGameStartBtn();
        Assert.Contains("Shown: SelectModePanel", player.Run("mode 1"));
        // With only stage 1 cleared, stage 2 is open and stage 3 locked, and choosing the locked
        // stage leaves the mode panel up.
        Assert.Contains("Stages 1:Cleared 2:Open 3:Locked", player.Run("mode 0"));
        Assert.Contains("Shown: SelectModePanel", player.Run("stage 3"));

        screen = player.Run("stage 2");

        Assert.DoesNotContain("SelectModePanel", screen);
        Assert.Contains("Wave \"Stage 2\", Round \"3\"", screen);
        // Stage 2's own layout is used, with 120-hp cancer cells in the top-right and bottom-left
        // corners.
        Assert.Equal(120, Play.Boss(0, 6).hp);
        Assert.Equal(120, Play.Boss(6, 0).hp);
    }

    [Fact]
    public void ChainAttacksTheCancerCellAndTheBoardRefills()
    {
        // One 200-hp cancer cell stands at point 21 (row 3, column 0). The water cells at points 7
        // and 14 are all the water on the board, and the wood at point 35 is water's opposing
        // colour.
        GamePlayer player = Play.Stage(1, (21, 0, 200));
        Play.Paint(CellAttributes.Fire, (1, 0, CellAttributes.Water), (2, 0, CellAttributes.Water), (5, 0, CellAttributes.Wood));
        CellCtrl top = gc.point[0].cellCtrl;
        // Presses on point 7 and moves to 14, one frame each, without releasing. This lets the
        // mid-drag state be checked: the friend marker on 14, the enemy marker on the opposing
        // cell, and Perfect because every water cell is chained.
        foreach (int point in new[] { 7, 14 })
        {
            EnginePlayer.SetMouse(Camera.main.WorldToScreenPoint(Scenes.PointPosition(point)), true);
            EnginePlayer.Frame();
        }
        Assert.True(gc.point[14].cellCtrl.friend.activeSelf);
        Assert.True(gc.point[35].cellCtrl.enemy.activeSelf);
        Assert.Contains("Perfect", player.Screen());

        int cells = EnginePlayer.sceneObjects.Count(o => o.name == "Cell");

        // Continues the same press from row 2 onto the cancer cell below it and releases.
        string screen = player.Run("drag 2,0 3,0");

        // Two water cells at 3 each, doubled for Perfect: 200 − 2 × 2 × 3 = 188.
        Assert.Equal(200 - 2 * 2 * 3, Play.Boss(3, 0).hp);
        // The used cells are replaced, so the board keeps its count of cells.
        Assert.Equal(cells, EnginePlayer.sceneObjects.Count(o => o.name == "Cell"));
        Assert.Equal("2", gc.comboCtrl.comboText.digit[0].sprite.name);
        // The two used cells of column 0 left points 7 and 14 empty, so the cell from point 0 fell
        // two rows to 14.
        Assert.Same(top, gc.point[14].cellCtrl);
        // After the turn every point again holds either a cancer cell or an open cell, and no
        // marker is left on.
        Assert.All(gc.point, p => Assert.True(p.isBoss ? p.bossCtrl : p.cellCtrl && !p.cellCtrl.isClose));
        Assert.All(gc.point.Where(p => !p.isBoss), p => Assert.False(p.cellCtrl.friend.activeSelf || p.cellCtrl.enemy.activeSelf));
        Assert.DoesNotContain("Perfect", screen);
    }

    [Fact]
    public void WaterFreezesTheTreatmentCellSoItDoesNotHeal()
    {
        // A 200-hp treatment cell (role 1) sits at point 0. One water cell hits it for 3 and
        // freezes it, so the enemy turn adds no healing and 197 remains.
        GamePlayer player = Play.Stage(1, (0, 1, 200));
        Play.Paint(CellAttributes.Fire, (1, 0, CellAttributes.Water));

        player.Run("drag 1,0 0,0");

        Assert.Equal(200 - 3, Play.Boss(0, 0).hp);
    }

    [Fact]
    public void EnemyTurnHealsSwitchesThawsSplitsAndAFullBoardEndsTheGame()
    {
        // Points 0 to 24 hold 100-hp cells: point 0 is a defense cell (role 2), point 1 a
        // treatment cell, and the rest are normal.
        GamePlayer player = Play.Stage(1, Enumerable.Range(0, 25).Select(i => (i, i < 2 ? 2 - i : 0, 100)).ToArray());
        int switches = 0;
        ((CancerCellDefense)Play.Boss(0, 0)).blockCellAnim.onPlay = (a, state) => switches++;
        Play.Boss(0, 2).AddIceRound(1);
        // The drag joins two free water cells without reaching a cancer cell, so it only passes
        // the turn.
        Play.Paint(CellAttributes.Fire, (5, 0, CellAttributes.Water), (5, 1, CellAttributes.Water));

        string screen = player.Run("drag 5,0 5,1");

        Assert.Contains("Round \"2\"", screen);
        // The single treatment cell healed each of the 25 cells by 5.
        Assert.All(gc.point.Take(25), p => Assert.Equal(105, p.bossCtrl.hp));
        Assert.Equal(1, switches);
        // The one round of ice ran out during the enemy turn.
        Assert.False(Play.Boss(0, 2).isIceEnable);
        // Two more turns reach the third round's end, where the cells split, fill all 49 points
        // and end the game.
        player.Run("drag 5,0 5,1");
        screen = player.Run("drag 5,0 5,1");
        Assert.Equal(49, gc.point.Count(p => p.isBoss));
        // Three heals brought the cells to 115, and the split keeps 70%: (int)(115 × 0.7f) = 80.
        Assert.Equal(48, gc.point.Count(p => p.bossCtrl.hp == (int)(115 * 0.7f)));
        Assert.Contains("GameOverPanel", screen);
        Assert.True(gc.downBg.activeSelf);
    }

    [Fact]
    public void StageGoldBuysUpgradesThatRaiseTheAttack()
    {
        // Stage 3 starts with 3 gold. Two wood upgrades spend all of it, leaving wood at level 3
        // with 15 attack and 15 skill.
        GamePlayer player = Play.Stage(3, (24, 0, 200));
        Assert.Contains("Gold \"3\"", player.Screen());
        player.Run("upgrade 2");

        string screen = player.Run("upgrade 2");

        Assert.Contains("Gold \"0\"", screen);
        Assert.Contains("Wood: Level \"Lv.3\", Atk \"15\", Skill \"15\", Cost \"3\"", screen);
        Play.Paint(CellAttributes.Water, (3, 2, CellAttributes.Wood));
        player.Run("drag 3,2 3,3");
        // A single wood cell at level 3 deals 15 attack plus 15 skill: 200 − 30 = 170.
        Assert.Equal(200 - 15 - 15, Play.Boss(3, 3).hp);
    }

    [Fact]
    public void PerfectEnergyFillsTheGaugeForASkillAttack()
    {
        // Points 0 to 19 are water, and the 500-hp cancer cell at point 20 is the end of a snake
        // through all 20 of them.
        GamePlayer player = Play.Stage(1, (20, 0, 500));
        Play.Paint(CellAttributes.Fire, Enumerable.Range(0, 20).Select(i => (i / 7, i % 7, CellAttributes.Water)).ToArray());
        // Twenty chained cells give 20 energy, and the Perfect chain hits for 20 × 2 × 3 = 120.
        Assert.Contains("Energy \"20\"", player.Run("drag 0,0 0,6 1,6 1,0 2,0 2,5 2,6"));
        Assert.Equal(500 - 20 * 2 * 3, Play.Boss(2, 6).hp);
        Assert.Contains("SelectCellPanel", player.Run("skill"));
        // An upgrade is still taken while the target panel is open, and the screen then lists one
        // skill target.
        Assert.Contains("1 skill targets", player.Run("upgrade 2"));

        string screen = player.Run("tapcell 2,6");

        // The skill adds 20 × (5 + 5) = 200 on top of the chain's 120, leaving 500 − 320 = 180. It
        // spends all the energy and does not pass the turn.
        Assert.Equal(500 - 120 - 20 * (5 + 5), Play.Boss(2, 6).hp);
        Assert.Contains("Energy \"0\"", screen);
        Assert.Contains("Round \"1\"", screen);
        Assert.DoesNotContain("SelectCellPanel", screen);
        Assert.DoesNotContain("skill targets", screen);
    }

    [Fact]
    public void StageClearAndNewRecordAreSavedAndReported()
    {
        GamePlayer player = Play.Battle();
        player.Run("mode 0");
        player.Run("stage 1");
        // The stage's own cancer cell at (0, 0) is set to 1 hp, so one water hit clears the stage.
        Play.Boss(0, 0).hp = 1;
        Play.Paint(CellAttributes.Fire, (1, 0, CellAttributes.Water));
        Assert.Contains("GameOverText \"過關！\"", player.Run("drag 1,0 0,0"));
        // Leaderboard and achievement reports appear only as lines in the captured log.
        Assert.Contains("[Play Games] leaderboard YOUR_STAGE_LEADERBOARD_ID score 1", Play.log.ToString());
        Assert.Contains("[Play Games] achievement YOUR_STAGE_VICTORY_ACHIEVEMENT_ID", Play.log.ToString());
        player = Play.Restart();
        Assert.True(K_PlayerData.instance.GetStageProgress(0));
        Assert.Equal(1, K_PlayerData.instance.stageProgressMax);
        player.Run("tap");
        player.Run("mode 1");
        player.Run("start");
        // Picks the first cancer cell of the wave and its row neighbour, taking the left one
        // unless the cell is in column 0. For example, a cell at 10 gives from = 9 and the command
        // drag 1,2 1,3.
        int boss = Array.FindIndex(gc.point, p => p.isBoss), from = boss % 7 > 0 ? boss - 1 : boss + 1;
        gc.point[boss].bossCtrl.hp = 1;
        Assert.Contains("Wave \"Wave 2\"", player.Run($"drag {from / 7},{from % 7} {boss / 7},{boss % 7}"));
        player.Run("setting");
        player.Run("newgame");

        // Leaving through settings ends the run at wave 1, which beats the empty record.
        Assert.Contains("GameOverText \"新紀錄！ / Wave 1\"", player.Run("confirm yes"));

        Assert.Contains("[Play Games] leaderboard YOUR_CLASSIC_LEADERBOARD_ID score 1", Play.log.ToString());
        Assert.Contains("[Play Games] achievement YOUR_ENDLESS_RECORD_ACHIEVEMENT_ID", Play.log.ToString());
        // No-ads was not bought, so an interstitial is shown at game over.
        Assert.Contains("[Ads] interstitial shown", Play.log.ToString());
        // The next launch reads the saved record back.
        Play.Restart();
        Assert.Equal(1, K_PlayerData.instance.endlessHighestWave[(int)CancerCellMode.Classic]);
    }

    [Fact]
    public void SettingsConfirmGameOverAndRestartLeadBackToTheModePanel()
    {
        // A 1-hp cancer cell at point 0, so the later water hit ends the stage.
        GamePlayer player = Play.Stage(1, (0, 0, 1));
        Assert.Contains("Shown: SettingPanel", player.Run("setting"));
        Assert.DoesNotContain("SettingPanel", player.Run("continue"));
        player.Run("setting");
        // Back asks for confirmation first, and yes leaves the stage for the mode panel.
        Assert.Contains("Shown: BreakGameConfirmPanel", player.Run("back"));
        Assert.Contains("Shown: SelectModePanel", player.Run("confirm yes"));
        player.Run("mode 0");
        player.Run("stage 1");
        Play.Paint(CellAttributes.Fire, (1, 0, CellAttributes.Water));
        Assert.Contains("Shown: GameOverPanel", player.Run("drag 1,0 0,0"));
        Assert.Contains("Shown: SelectModePanel", player.Run("gameover"));
        GameController old = gc;

        // Restart reloads the scene: the old controller is destroyed and compares false, a new one
        // exists, and the mode panel shows.
        string screen = player.Run("restart");

        Assert.False(old);
        Assert.True(gc);
        Assert.Contains("Shown: SelectModePanel", screen);
    }

    [Fact]
    public void SavedDataSurvivesQuitAndRestart()
    {
        GamePlayer player = Play.Battle();
        // Saved before quitting and read back after the restart.
        K_PlayerData.instance.SetStageProgressMax(3);
        player.Run("quit");
        Play.Restart();
        Assert.Equal(3, K_PlayerData.instance.stageProgressMax);
        K_ClientData.instance.SetLanguage(Language.English);
        // With no-ads bought, the following launch logs no ads line, and English is read back from
        // the save.
        K_ClientData.instance.SetBuyNoAdmob();
        player = Play.Restart();
        player.Run("tap");
        Assert.Contains("ContentText \"Classic", player.Run("mode 1"));
        Assert.DoesNotContain("[Ads]", Play.log.ToString());

        // Resets the player data and saves it, but the tutorial flag set by Play.Battle stays.
        K_ClientData.instance.InitialPlayerData();
        player.Run("quit");
        Play.Restart();

        Assert.Equal(0, K_PlayerData.instance.stageProgressMax);
        Assert.True(K_ClientData.instance.isTeach);
    }

    [Fact]
    public void Benchmark03SpawnsItsLabelsWithEitherRenderer()
    {
        // Spawn type 0 uses TextMeshPro labels and type 1 plain TextMesh, and both make 12.
        Assert.Contains("12 x TextMeshPro \"@\"", Play.New(scene: "Benchmark03", spawnType: 0).Screen());
        Assert.Contains("12 x TextMesh \"@\"", Play.New(scene: "Benchmark03", spawnType: 1).Screen());
    }
}
