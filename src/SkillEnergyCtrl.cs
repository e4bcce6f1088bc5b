/*
 * Tracks skill energy. Add raises the count up to mSkillEnergyMax, sets the fill to the count over
 * the use threshold with a colour from K_Color, and switches the animator to RunEnergy once the
 * threshold is reached. OnUseSkillBtn shows the cell picker and puts the game in Skill status, and
 * SelectCell records the choice. UseSkill then saves the spent count to BattleData, clears the
 * gauge and returns the chosen index. Clear drains the fill in a coroutine, which a later Add
 * stops.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SkillEnergyCtrl : MonoBehaviour {
    private int _mSkillEnergyCount;

    public Image image;
    public Text energyText;
    /// <summary>
    /// The use threshold and cap are copied from BattleData constants when the component is
    /// created.
    /// </summary>
    private int mSkillEnergyUseMax = BattleData.skillEnergyUseMax;
    private int mSkillEnergyMax = BattleData.skillEnergyMax;
    private eSkillEnergy mStatus;

    private bool mIsUseSkill = false;

    public Animator anim;
    public Animator energyTextAnim;
    public Animator selectCellPanelAnim;
    private int mSelectCellIndex = 0;
    private Coroutine mClearCoroutine;

    /// <summary>
    /// Captured once at construction and never re-read.
    /// </summary>
    private BattleData battleData = BattleData.instance;

    private K_Color color = new K_Color(new Color[]
    {
        new Color(0.6f, 0.858f, 0.184f),
        new Color(0.913f, 0.839f, 0.18f),
        new Color(0.941f, 0.439f, 0.101f),
        new Color(0.784f, 0.078f, 0.078f)
    });

    private int mSkillEnergyCount
    {
        get { return _mSkillEnergyCount; }
        // Every count change also refreshes the on-screen number.
        set { _mSkillEnergyCount = value; energyText.text = _mSkillEnergyCount.ToString(); }
    }

    public void Add()
    {
        // At the cap, further pickups are dropped with no sound or animation.
        if (!IsEnergyMax())
        {
            mSkillEnergyCount++;
            UpdateImage();
            energyTextAnim.Play("GetEnergy");
            if (IsCanUseSkill())
                SetStatus(eSkillEnergy.RunEnergy);

            K_AudioManager.Play(eAudio.GetSkillEnergy);
        }
    }

    public void Clear()
    {
        mIsUseSkill = false;
        mSkillEnergyCount = 0;
        SetStatus(eSkillEnergy.Idle);
        // The gauge drains by 0.01 per frame, about 100 frames from full, while the count is
        // already zero; energy collected meanwhile stops the drain.
        mClearCoroutine = StartCoroutine(IE_Clear());
    }

    private IEnumerator IE_Clear()
    {
        while (image.fillAmount > 0)
        {
            image.fillAmount -= 0.01f;
            yield return null;
        }
    }

    private void UpdateImage()
    {
        if (mClearCoroutine != null)
        {
            StopCoroutine(mClearCoroutine);
        }
        // Fill is count divided by the use threshold; for example, with a threshold of 10, a count
        // of 7 gives 0.7. Counts above the threshold are clamped to 1 by Image.fillAmount.
        image.fillAmount = (1.0f / mSkillEnergyUseMax) * mSkillEnergyCount;
        image.color = color.GetColor(image.fillAmount);
    }

    public bool IsUseSkill()
    {
        return mIsUseSkill;
    }

    public bool IsCanUseSkill()
    {
        return mSkillEnergyCount >= mSkillEnergyUseMax;
    }

    public bool IsEnergyMax()
    {
        return mSkillEnergyCount >= mSkillEnergyMax;
    }

    public void SetStatus(eSkillEnergy value)
    {
        switch(value)
        {
            case eSkillEnergy.Idle:
                anim.SetBool("Status", false);
                break;
            case eSkillEnergy.RunEnergy:
                anim.SetBool("Status", true);
                break;
        }
    }

    public void SelectCell(int selectCellIndex)
    {
        mSelectCellIndex = selectCellIndex;
        selectCellPanelAnim.Play("SelectCancerCell");
    }

    public int UseSkill()
    {
        // The count is stored before Clear zeroes it, so BattleData gets the full amount spent,
        // which may exceed the threshold.
        battleData.skillEnergyCount = mSkillEnergyCount;
        Clear();
        selectCellPanelAnim.gameObject.SetActive(false);
        return mSelectCellIndex;
    }

    public void OnUseSkillBtn()
    {
        if (IsCanUseSkill())
        {
            K_AudioManager.Play(eAudio.OtherBtn);
            mIsUseSkill = true;
            selectCellPanelAnim.gameObject.SetActive(true);
            GameController.instance.SetGameStatus(GameStatus.Skill);
        }
    }

    public void OnUseSkillCancelBtn()
    {
        K_AudioManager.Play(eAudio.OtherBtn);
        mIsUseSkill = false;
        selectCellPanelAnim.gameObject.SetActive(false);
        // Cancelling keeps the energy and only clears target selection and returns the game to
        // GameStart status.
        GameController.instance.SetSkillSelectTarget(false);
        GameController.instance.SetGameStatus(GameStatus.GameStart);
    }
}

public enum eSkillEnergy
{
    Idle,
    RunEnergy,
}
