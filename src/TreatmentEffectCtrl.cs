/*
 * A treatment effect flies from a start point to a target cancer cell at 20 units per second. On
 * arrival it applies the treatment value once, plays the Treatment clip, and deactivates itself
 * two seconds later. Set resets all state so a pooled instance can be reused. The target's
 * position is captured in Set, so later movement of the cell is not followed.
 */
using UnityEngine;

public class TreatmentEffectCtrl : MonoBehaviour {
    public Animator anim;
    public Transform trans;

    private TreatmentEffectStatus mStatus;
    private CancerCellBase mCancerCellTarget;
    private Vector3 mEndPos;
    private bool mIsTreatment;
    private int mTreatmentValue;
    private float mDeltaTime;
    private const float deltaTimeMax = 2;

    private void Update()
    {
        if(mIsTreatment)
        {
            // This timer only runs after arrival, so the two seconds count from when treatment is
            // applied.
            mDeltaTime += Time.deltaTime;
            if (mDeltaTime >= deltaTimeMax) gameObject.SetActive(false);
            return;
        }
        if (trans.position != mEndPos) trans.position = Vector3.MoveTowards(trans.position, mEndPos, Time.deltaTime * 20);
        else
        {
            // Setting the flag first sends later frames to the timer branch, so Treatment is
            // called exactly once per Set.
            mIsTreatment = true;
            mCancerCellTarget.Treatment(mTreatmentValue);
            SetState(TreatmentEffectStatus.Treatment);
        }
    }

    public void Set(Vector3 startPos, CancerCellBase targetCancerCell, int treatmentValue)
    {
        mIsTreatment = false;
        mCancerCellTarget = targetCancerCell;
        mTreatmentValue = treatmentValue;
        mDeltaTime = 0;
        trans.position = startPos;
        mEndPos = targetCancerCell.transform.position;
        SetState(TreatmentEffectStatus.Idle);
        gameObject.SetActive(true);
    }

    private void SetState(TreatmentEffectStatus value)
    {
        // Animator state names must match the enum names, Idle and Treatment.
        anim.Play(value.ToString());
    }
}

public enum TreatmentEffectStatus
{
    Idle,
    Treatment,
}
