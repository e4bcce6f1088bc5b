/*
 * Awake stores the latest camera controller in instance; Play runs its Shake clip.
 */
using UnityEngine;

public class CameraCtrl : MonoBehaviour
{
    public static CameraCtrl instance;
    public Animator anim;

    void Awake()
    {
        instance = this;
    }

    public void Play()
    {
        anim.Play("Shake");
    }
}
