using System;
using System.IO;
using Example;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the example as a new process would, with the saved data in a file of the
/// test's own, and sets the board through the game's public fields.
/// </summary>
static class Play
{
    /// <summary>What the game and the service stand-ins logged since the last start.</summary>
    public static StringWriter log;

    public static GameController gc => GameController.instance;

    /// <summary>A first start: no saved data.</summary>
    public static GamePlayer New(int seed = 3, string scene = "Login", int width = 720, int height = 1280, int spawnType = 0)
    {
        EnginePlayer.prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Environment.ProcessId + ".json");
        PlayerPrefs.DeleteAll();
        return Restart(seed, scene, width, height, spawnType);
    }

    /// <summary>The game started again: statics as a new process has them, the saved data kept.</summary>
    public static GamePlayer Restart(int seed = 3, string scene = "Login", int width = 720, int height = 1280, int spawnType = 0)
    {
        BattleData.instance = new BattleData();
        K_ClientData.instance = new K_ClientData();
        K_PlayerData.instance = new K_PlayerData();
        CancerCellTreatment.treatmentCount = 0;
        log = new StringWriter();
        Console.SetOut(log);
        return new GamePlayer(seed, scene, width, height, spawnType);
    }

    /// <summary>On the mode panel of Battle, the tutorial finished once before.</summary>
    public static GamePlayer Battle(int seed = 3)
    {
        GamePlayer player = New(seed);
        K_ClientData.instance.SetTeach(true);
        player.Run("tap");
        return player;
    }

    /// <summary>Stage N (1-based) with its layout replaced: (point, role 0 normal/1 treatment/2 defense, hp).</summary>
    public static GamePlayer Stage(int stage, params (int point, int role, int hp)[] cells)
    {
        GamePlayer player = Battle();
        BattleData.instance.mCancerCellStage[stage - 1] = new sCancerCellStage
        {
            data = Array.ConvertAll(cells, c => new sCancerCellStage.sData { posIndex = c.point, role = c.role, hp = c.hp }),
        };
        if (stage > 1) K_PlayerData.instance.stageProgress[stage - 2] = true;
        player.Run("mode 0");
        player.Run("stage " + stage);
        return player;
    }

    /// <summary>Every plain cell gets the colour, then the listed points (row, column) theirs.</summary>
    public static void Paint(CellAttributes all, params (int row, int col, CellAttributes colour)[] cells)
    {
        foreach (SPoint p in gc.point)
            if (!p.isBoss) p.cellCtrl.cellAttributes = all;
        foreach ((int row, int col, CellAttributes colour) in cells) gc.point[row * 7 + col].cellCtrl.cellAttributes = colour;
    }

    public static CancerCellBase Boss(int row, int col) => gc.point[row * 7 + col].bossCtrl;
}
