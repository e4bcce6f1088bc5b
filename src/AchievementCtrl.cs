using System.Collections;

/// <summary>
/// Decides when an achievement is earned and reports it to Play Games.
/// </summary>
public class AchievementCtrl
{
    private CancerCellBase mWoodTarget;

    public void StageVictory()
    {
        K_GPGController.Achievement("YOUR_STAGE_VICTORY_ACHIEVEMENT_ID");
    }

    // Called only on a new endless record.
    public void EndlessVictory(int wave)
    {
        K_GPGController.Achievement("YOUR_ENDLESS_RECORD_ACHIEVEMENT_ID");
    }

    public void WoodStart(CancerCellBase target)
    {
        mWoodTarget = target;
    }

    // A skill attack ends without a start: then nothing is reported.
    public void WoodEnd()
    {
        if (mWoodTarget && mWoodTarget.isDeath)
        {
            K_GPGController.Achievement("YOUR_WOOD_KILL_ACHIEVEMENT_ID");
        }
        mWoodTarget = null;
    }

    public void Ice(ArrayList cancerCells)
    {
        if (cancerCells.Count == 0)
        {
            return;
        }
        foreach (CancerCellBase cc in cancerCells)
        {
            if (!cc.isIceEnable)
            {
                return;
            }
        }
        K_GPGController.Achievement("YOUR_ICE_ALL_ACHIEVEMENT_ID");
    }

    public void Fire(ArrayList cancerCells)
    {
        if (IsMultiKill(cancerCells))
        {
            K_GPGController.Achievement("YOUR_FIRE_MULTI_KILL_ACHIEVEMENT_ID");
        }
    }

    public void Light(ArrayList cancerCells)
    {
        if (IsMultiKill(cancerCells))
        {
            K_GPGController.Achievement("YOUR_LIGHT_MULTI_KILL_ACHIEVEMENT_ID");
        }
    }

    public void Dark(int darkCount, CancerCellBase target)
    {
        if (darkCount > 0 && target.isDeath)
        {
            K_GPGController.Achievement("YOUR_DARK_BARRIER_KILL_ACHIEVEMENT_ID");
        }
    }

    // The list still holds the cells this attack killed.
    private bool IsMultiKill(ArrayList cancerCells)
    {
        int count = 0;
        foreach (CancerCellBase cc in cancerCells)
        {
            if (cc.isDeath)
            {
                count++;
            }
        }
        return count >= 2;
    }
}
