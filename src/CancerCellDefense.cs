/*
 * A cancer cell guarded by one random bead attribute. A hit of that attribute only shows the block
 * and plays a sound, while any other attribute hurts the cell normally. Each SetCancerCell rolls a
 * new attribute, and the block sprite follows half a second later.
 */
using UnityEngine;
/// <summary>
/// 代表1個癌細胞
/// </summary>
public class CancerCellDefense : CancerCellBase
{
    public GameObject block;
    public Animator blockCellAnim;
    public SpriteRenderer blockCellSR;
    CellAttributes mCellAttributes;
    public override void SetCancerCell(int pointIndex, int hp)
    {
        base.SetCancerCell(pointIndex, hp);
        SwitchBlockCell();
    }
    public override void AddIceRound(int value)
    {
        // Ice rounds are ignored while the guarding attribute is Water, the enum's zero value.
        if (this.mCellAttributes != 0)
        {
            base.AddIceRound(value);
        }
    }
    public override void Injure(CellAttributes cellAttributes, int atk)
    {
        if (this.mCellAttributes == cellAttributes)
        {
            if (block.activeInHierarchy == false)
                block.gameObject.SetActive(true);

            K_AudioManager.Play(eAudio.Block);
        }
        else
            base.Injure(cellAttributes, atk);
    }

    void SetAttackCellAnim(eAttackCellStatus value)
    {
        blockCellAnim.Play(value.ToString());
    }
    public void SwitchBlockCell()
    {
        SetAttackCellAnim(eAttackCellStatus.Run);
        // Random.Range with ints excludes the upper bound, so the attribute runs from 0 to cellMax
        // minus one.
        this.mCellAttributes = (CellAttributes)UnityEngine.Random.Range(0, BattleData.cellMax);
        this.Invoke("ChangeBlockCellSprite", 0.5f);
    }
    void ChangeBlockCellSprite()
    {
        this.blockCellSR.sprite = GameController.instance.GetBlockSprite(this.mCellAttributes);
    }
    public void CloseBlock()
    {
        block.gameObject.SetActive(false);
    }
}

public enum eAttackCellStatus
{
    Run,
}
