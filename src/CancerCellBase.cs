/*
 * Holds one cancer cell's hit points, ice counter and animations, plus the role enum that picks
 * its variant. SetCancerCell spawns or reuses the cell at a board point with fresh hit points and
 * no ice. After that, Injure, Treatment, SetCancerCellHp and SplitEnd change hp, whose setter caps
 * the value and refreshes the label. Death plays the death animation, and Anim_Death hides the
 * object until SetCancerCell shows it again.
 */
using UnityEngine;
/// <summary>
/// 代表1個癌細胞
/// </summary>
public class CancerCellBase : MonoBehaviour
{
    public enum eCancerCell
    {
        Normal,//一般癌細胞
        Treatment,//會施打自肥打針
        Defense,//防禦型態，記得要放一個防禦RayCast2D的子物件
    }
    /// <summary>
    /// The hp setter applies this upper cap only, so there is no lower cap and hp can drop below
    /// zero.
    /// </summary>
    const int hpMax = 99999999;
    public eCancerCell role;
    public Animator anim;
    public TMPro.TextMeshPro textMeshPro;
    /// <summary>
    /// 存目前所在PointList的Index
    /// </summary>
    public int pointIndex { get; private set; }
    private int _hp;
    /// <summary>
    /// 設置對應點
    /// </summary>
    /// <param name="pointIndex"></param>
    public virtual void SetCancerCell(int pointIndex, int hp)
    {
        this.pointIndex = pointIndex;
        this.hp = hp;
        iceRoundValue = 0;
        isIceEnable = false;

        this.transform.localScale = Vector3.zero;
        this.iceGO.SetActive(false);
        this.gameObject.SetActive(true);
        anim.Play("Appear");
    }
    /// <summary>
    /// 設置最新血量
    /// </summary>
    public void SetCancerCellHp(int hp)
    {
        this.hp = hp;
    }
    public virtual void AddIceRound(int value)
    {
        this.iceRoundValue += value;
        // The counter is clamped between zero and the cap from GetCellSkill(0). With a cap of 3
        // and a counter of 2, adding 5 gives 3, and adding -5 to 3 gives 0, which hides the ice
        // object.
        int maxIceRound = GameController.instance.GetCellSkill(0);
        if (iceRoundValue >= maxIceRound) iceRoundValue = maxIceRound;
        else if (iceRoundValue < 0) iceRoundValue = 0;
        iceText.text = iceRoundValue.ToString();
        bool tempBool = iceRoundValue > 0;
        // The ice object is toggled only when the counter moves between zero and a positive value.
        if (tempBool != isIceEnable)
        {
            isIceEnable = tempBool;
            iceGO.SetActive(tempBool);
        }
    }
    public void Treatment(int value)
    {
        hp += value;
    }
    public bool isIceEnable { get; private set; }
    private int iceRoundValue;
    public GameObject iceGO;
    public TMPro.TextMeshPro iceText;
    public bool isDeath => hp <= 0;
    public int hp
    {
        get { return _hp; }
        set
        {
            _hp = value;
            if (_hp > hpMax) _hp = hpMax;
            this.textMeshPro.text = _hp.ToString();
        }
    }
    /// <summary>
    /// 被攻擊事件
    /// </summary>
    public virtual void Injure(CellAttributes cellAttributes, int atk)
    {
        this.hp -= atk;
        anim.Play("Injure");
    }
    public void Idle()
    {
        anim.Play("Idle");
    }
    public void Split()
    {
        // The Idle bool stays set from Split until SplitEnd clears it and applies the new hit
        // points.
        anim.SetBool("Idle", true);
        anim.Play("Split");
    }
    public void SplitEnd(int hpValue)
    {
        hp = hpValue;
        anim.SetBool("Idle", false);
    }
    public void Death()
    {
        anim.Play("Death");
    }
    public void Anim_Death()
    {
        this.gameObject.SetActive(false);
    }
}
