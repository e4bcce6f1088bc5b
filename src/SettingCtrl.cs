/*
 * Handles the pause settings panel. Each button plays the click sound, then opens the tutorial,
 * closes the panel, or passes control to GameController. Back to mode select calls the break game
 * confirmation with false, and new game calls it with true.
 */
using UnityEngine;

public class SettingCtrl : MonoBehaviour
{
    public TeachCtrl teachCtrl;
    public GameObject settingPanel;

    public void Open()
    {
        K_AudioManager.Play(eAudio.OtherBtn);
        settingPanel.SetActive(true);
    }

    public void OnTeachBtn()
    {
        K_AudioManager.Play(eAudio.OtherBtn);
        teachCtrl.OpenTeach();
        settingPanel.SetActive(false);
    }

    public void OnContinueBtn()
    {
        K_AudioManager.Play(eAudio.OtherBtn);
        settingPanel.SetActive(false);
    }

    public void OnGameOverGoBackSelectModeBtn()
    {
        K_AudioManager.Play(eAudio.OtherBtn);
        // The game over variant leaves settingPanel alone and goes straight to
        // GameController.GameOverGoBtn.
        GameController.instance.GameOverGoBtn();
    }

    public void OnGoBackSelectModeBtn()
    {
        K_AudioManager.Play(eAudio.OtherBtn);
        settingPanel.SetActive(false);
        GameController.instance.OpenBreakGameConfirmPanel(false);
    }

    public void OnNewGameBtn()
    {
        K_AudioManager.Play(eAudio.OtherBtn);
        settingPanel.SetActive(false);
        GameController.instance.OpenBreakGameConfirmPanel(true);
    }
}
