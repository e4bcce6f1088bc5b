/*
 * Counts consecutive combo steps. The number and its Run animation show only from the second step,
 * and Close plays its animation only if the number was shown, then resets the count.
 */
using UnityEngine;

public class ComboCtrl : MonoBehaviour
{
    public Animator anim;
    public K_SpriteText comboText;
    int mComboCount;
    public void Run()
    {
        this.mComboCount++;
        if (mComboCount > 1)
        {
            comboText.SetText(mComboCount);
            anim.Play("Run");
        }
    }
    public void Close()
    {
        if (mComboCount > 1)
            anim.Play("Close");
        mComboCount = 0;
    }
}
