/// <summary>
/// 代表1個癌細胞
/// </summary>
public class CancerCellNormal : CancerCellBase
{


}
