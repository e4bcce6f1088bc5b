/*
 * Keeps a static count of enabled treatment cells, raised on enable and lowered on disable.
 */
using UnityEngine;
/// <summary>
/// 代表1個癌細胞
/// </summary>
public class CancerCellTreatment : CancerCellBase
{
    public static int treatmentCount = 0;
    private void OnEnable()
    {
        treatmentCount++;
    }
    private void OnDisable()
    {
        treatmentCount--;
    }
}
