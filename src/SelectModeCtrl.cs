/*
 * Runs the mode select menu. Choosing a mode writes it to BattleData, plays that mode's open or
 * close clip, and fills in either the stage buttons or the description and best wave. Starting
 * plays the mode's start clip and, one second later, hides the panel and hands off to
 * GameController.StartGame. mIsGameStart blocks repeated starts during that second. blockBg is
 * shown for a second after each panel animation begins.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectModeCtrl : MonoBehaviour {
    public GameObject panel;
    public Animator selectModePanelAnim;
    public GameObject blockBg;

    public Text contentText;
    public Text endlessHighestWaveText;

    public Button[] stageBtns;
    public Sprite[] stageItemSprite;

    /// <summary>
    /// Set when a start is queued, and cleared when a mode is picked again.
    /// </summary>
    private bool mIsGameStart = false;
    /// <summary>
    /// Flips on every OnSelectMode call to alternate open and close clips, and is reset when a game
    /// starts.
    /// </summary>
    private bool mIsSelectMode = false;


    void Start () {
        K_AdmobCtrl.instance.ShowBanner();
    }
    public void OnSelectMode(int value)
    {
        K_AudioManager.Play(eAudio.OtherBtn);
        CancerCellMode mode = (CancerCellMode)value;
        BattleData.instance.mode = mode;
        // The first press plays, for example, "Classic" and the next press plays "ClassicClose".
        // The flag flips on every call, whichever mode is passed.
        selectModePanelAnim.Play(mode.ToString() + (mIsSelectMode ? "Close" : string.Empty));
        mIsSelectMode = !mIsSelectMode;
        mIsGameStart = false;
        // Picking a mode again aborts a start that is still waiting on its one-second Invoke.
        CancelInvoke("StartGame");
        if (mode == CancerCellMode.Stage)
            SetStageBtn();
        else
        {
            // The text index passed is the mode's integer value plus one.
            LanguageThis.SetLanguageText(contentText, "Select" + mode, value + 1);
            UpdateEndlessHighestWaveText();
        }
        SetBlock(1);
    }

    /// <summary>
    /// Shows the blocking overlay and hides it again after the given number of seconds.
    /// </summary>
    private void SetBlock(float time)
    {
        blockBg.SetActive(true);
        Invoke("AnimPlayEnd", time);
    }

    private void AnimPlayEnd()
    {
        blockBg.SetActive(false);
    }

    /// <summary>
    /// Cleared stages get sprite 2. An uncleared stage after a cleared one is enabled with sprite
    /// 1, and any other later stage is disabled with sprite 0. Stage 0 always shows sprite 1 when
    /// uncleared. For example, progress true, false, false gives sprites 2, 1, 0. Interactable is
    /// left unchanged for cleared stages and for stage 0.
    /// </summary>
    private void SetStageBtn()
    {
        for (int i = 0; i < stageBtns.Length; i++)
        {
            if (K_PlayerData.instance.GetStageProgress(i))
                stageBtns[i].image.sprite = stageItemSprite[2];
            else
            {
                if(i > 0)
                {
                    if(K_PlayerData.instance.GetStageProgress(i-1))
                    {
                        stageBtns[i].interactable = true;
                        stageBtns[i].image.sprite = stageItemSprite[1];
                    }
                    else
                    {
                        stageBtns[i].interactable = false;
                        stageBtns[i].image.sprite = stageItemSprite[0];
                    }
                }
                else stageBtns[i].image.sprite = stageItemSprite[1];
            }
        }
    }

    public void OnGameStartBtn()
    {
        if(!mIsGameStart)
        {
            K_AudioManager.Play(eAudio.StartGameBtn);
            mIsGameStart = true;
            // The clip name is the mode's name followed by "Start".
            selectModePanelAnim.Play(BattleData.instance.mode + "Start");
            Invoke("StartGame", 1);
        }
    }

    public void OnStageItemBtn(int stageIndex)
    {
        if (!mIsGameStart)
        {
            // This sets the guard and queues StartGame first. stageIndex is written right after,
            // well before the one-second delay ends, so it is in place when the game starts.
            OnGameStartBtn();
            BattleData.instance.stageIndex = stageIndex;
            GameController.instance.UpdateWaveText();
        }
    }

    private void StartGame()
    {
        // Reset so the next OnSelectMode plays an open clip rather than a close clip.
        mIsSelectMode = false;
        panel.SetActive(false);
        GameController.instance.StartGame();
    }

    public void OpenSelectPanel()
    {
        selectModePanelAnim.Play("Open");
        panel.SetActive(true);
        SetBlock(1);
    }

    public void UpdateEndlessHighestWaveText()
    {
        LanguageThis.SetLanguageText(endlessHighestWaveText, "EndlessHighestWave", 6);
        // The stored best wave is appended on its own line after the localized label.
        endlessHighestWaveText.text += "\n" + K_PlayerData.instance.GetEndlessHighestWave().ToString();
    }

    public void OnLeaderboardBtn()
    {
        // Opens the leaderboard matching the current mode; any mode not listed opens nothing.
        switch (BattleData.instance.mode)
        {
            case CancerCellMode.Stage:
                K_GPGController.ShowLeaderboard("YOUR_STAGE_LEADERBOARD_ID");
                break;
            case CancerCellMode.Classic:
                K_GPGController.ShowLeaderboard("YOUR_CLASSIC_LEADERBOARD_ID");
                break;
            case CancerCellMode.Hard:
                K_GPGController.ShowLeaderboard("YOUR_HARD_LEADERBOARD_ID");
                break;
            case CancerCellMode.Hell:
                K_GPGController.ShowLeaderboard("YOUR_HELL_LEADERBOARD_ID");
                break;
            default:
                break;
        }
    }

    public void OnAchievementBtn()
    {
        K_GPGController.ShowAchievement();
    }
}
