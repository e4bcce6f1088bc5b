/*
 * Moves an energy pickup from a spawn point to a fixed gauge position with a random, fading drift.
 * On arrival it adds one unit to the skill energy controller and deactivates itself, so Set can
 * reuse it.
 */
using UnityEngine;

public class GetSkillEnergyCtrl : MonoBehaviour
{
    private float mSpeedDelta;
    private float mStartSpeedDeltaX;
    private float mStartSpeedDeltaY;
    private Vector3 mSkillEndPos = new Vector3(-2.5f, -4.68f, 0);
    private const float startSpeedDeltaMax = 15f;
    private const float startSpeedDeltaSlowMax = 0.85f;

    public void Set(Vector3 pos)
    {
        transform.position = pos;
        mSpeedDelta = 0;
        // Sideways drift is drawn from [-15, 15], but vertical drift only from [0, 15], so pickups
        // always burst upward or level.
        mStartSpeedDeltaX = Random.Range(-startSpeedDeltaMax, startSpeedDeltaMax);
        mStartSpeedDeltaY = Random.Range(0f, startSpeedDeltaMax);
    }

    private void Update()
    {
        // The step grows by 0.3 × deltaTime each frame, so the pull toward the gauge speeds up the
        // longer the flight lasts.
        mSpeedDelta += Time.deltaTime * 0.3f;
        // Drift decays by 0.85 each frame; after 10 frames a drift of 10 falls to about 2.
        mStartSpeedDeltaX *= startSpeedDeltaSlowMax;
        mStartSpeedDeltaY *= startSpeedDeltaSlowMax;
        if (transform.position != mSkillEndPos)
        {
            transform.position = Vector3.MoveTowards(transform.position, mSkillEndPos, mSpeedDelta);
            // Drift is added after the move, so the end position only counts as reached once the
            // decayed drift is too small to push the pickup off it; Vector3 equality in Unity uses
            // a small tolerance.
            transform.position += new Vector3(Time.deltaTime * mStartSpeedDeltaX, Time.deltaTime * mStartSpeedDeltaY, 0);
            return;
        }
        GameController.instance.skillEnergyCtrl.Add();
        gameObject.SetActive(false);
    }
}
