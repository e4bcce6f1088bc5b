// Saved inside K_ClientData through JsonUtility, so the data is kept in public fields.
[System.Serializable]
public class K_PlayerData
{
    // Static, so it is not saved; K_ClientData.Load points it at the loaded data.
    public static K_PlayerData instance = new K_PlayerData();

    public bool[] stageProgress = new bool[20];
    public int stageProgressMax;
    public int[] endlessHighestWave = new int[4];

    public bool GetStageProgress(int i)
    {
        return stageProgress[i];
    }

    public void SetStageProgressMax(int value)
    {
        stageProgressMax = value;
    }

    // Marks the stage that stageProgressMax names (the count of stages cleared).
    public void SetStageProgress(bool value)
    {
        stageProgress[stageProgressMax - 1] = value;
    }

    public int GetEndlessHighestWave()
    {
        return endlessHighestWave[(int)BattleData.instance.mode];
    }

    public void SetEndlessHighestWave(int wave)
    {
        endlessHighestWave[(int)BattleData.instance.mode] = wave;
    }
}
