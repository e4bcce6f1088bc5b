/*
 * Runs a 7×7 board battle: the player drags from a bead through beads of the same attribute and
 * ends on a cancer cell to attack it, and then the cancer cells take their turn. GameController is
 * a scene singleton whose Update reads mouse input according to GameStatus. OnMouseDown starts a
 * chain, InspectDraw (fed hits from elsewhere) extends it or launches IE_Attack, and MouseUp
 * abandons it. IE_Attack flies the chained beads into the target, applies damage, removes dead
 * cancer cells, lets beads fall and refills the board, then either advances the wave or checks a
 * stage win, or starts IE_RoundEnd, which heals, splits at round zero and returns to GameStart.
 * The point array is the shared board state, and Initial must fill it before StartGame, because
 * spawning cancer cells closes beads already in their slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ZaltaRex;

/// <summary>
/// Update reads these states to choose an input handler, and SetGameStatus runs entry actions for
/// them; Update has no GameOver case, so no board input is read after game over until a restart.
/// </summary>
public enum GameStatus
{
    GameReady,          //賽局準備
    GameStart,          //賽局開始
    Attack,             //攻擊進行時
    Skill,              //技能發動時
    RoundEnd,           //回合結束
    GameOver,           //賽局結束
}

/// <summary>
/// Owns the board, the cancer cells, the round counter, gold and bead levels; other components
/// reach it through instance.
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is valid once this object has awoken.
    /// </summary>
    public static GameController instance;

    public GameObject gameOverPanel;
    public GameObject getGold;
    public GameObject perfect;
    public GameObject perfectAttackEffect;
    public GameObject breakGameConfirmPanel;
    public GameObject downBg;

    public SettingCtrl settingCtrl;
    public SelectModeCtrl selectModeCtrl;
    public SkillEnergyCtrl skillEnergyCtrl;
    public ComboCtrl comboCtrl;

    public Animator warningAnim;

    public Text waveText;
    public Text roundText;
    public Text goldText;
    public Text gameOverText;

    /// <summary>
    /// Board of 49 slots in row-major order, index = row * 7 + column; for example, index 24 is row
    /// 3, column 3. Several loops hard-code 49 and 7, so this array must hold exactly 49 entries.
    /// </summary>
    public SPoint[] point;
    public LineCtrl lineCtrl;
    /// <summary>
    /// Indexed by attribute; CreateCell draws a random attribute in [0, cellSprite.Length), so the
    /// array length also decides how many attributes appear.
    /// </summary>
    public Sprite[] cellSprite;
    /// <summary>
    /// Highlight sprite per attribute, applied by SetCellFriend to beads that match the chain's
    /// attribute.
    /// </summary>
    public Sprite[] cellFriendSprite;
    /// <summary>
    /// One UI row per bead attribute, indexed by the attribute's int value.
    /// </summary>
    public SUIBeadAbility[] uICellAbility;

    private sCancerCellAppear mCancerCellAppear;
    /// <summary>
    /// Set when the break-game panel opens: true restarts a battle and false returns to mode
    /// selection (see OnGoBackSelectModeConfirmBtn and GameOverGoBtn); Result clears it after a
    /// record or a stage win.
    /// </summary>
    private bool mIsNewGame;
    /// <summary>
    /// True while a drag is in progress; Update then draws the line and watches for release instead
    /// of a new press.
    /// </summary>
    private bool mIsMouseDown;
    /// <summary>
    /// Attribute of the bead that started the chain; IsCellEnemy, IsCellFriend and PerfectAtk
    /// compare against it.
    /// </summary>
    private CellAttributes mCurrentBeadAttributes;
    /// <summary>
    /// Last bead in the chain; new link segments start from it, and IE_Attack reads its attribute
    /// for the attack.
    /// </summary>
    private CellCtrl mCurrentCell;
    /// <summary>
    /// Target of the pending attack, set on hitting a cancer cell or by SkillAttack.
    /// </summary>
    private CancerCellBase mCurrentCancerCell;
    private GameStatus mGameStatus;
    /// <summary>
    /// True when the chain started on a Dark bead, which lets it pass enemy beads by spending dark
    /// barriers.
    /// </summary>
    private bool mIsDark;
    /// <summary>
    /// Number of open beads sharing the start bead's attribute at press time; linking all of them
    /// triggers Perfect.
    /// </summary>
    private int mCellMax;
    /// <summary>
    /// While true, each bead that lands in IE_Attack deals double attack.
    /// </summary>
    private bool mIsPerfect;
    /// <summary>
    /// Backing store for mDarkValue: dark barriers left in the current chain.
    /// </summary>
    private int _DarkValue;

    /// <summary>
    /// Backing store for mRoundValue: enemy turns left before cancer cells split.
    /// </summary>
    private int _RoundValue;

    /// <summary>
    /// Zero-based endless wave; UpdateWaveText shows mWave + 1, and new cancer cell hp scales with
    /// it.
    /// </summary>
    private int mWave;
    private int mGold;
    /// <summary>
    /// Zero-based upgrade level per attribute; attack, skill and cost all use level + 1.
    /// </summary>
    private int[] mBeadLevel = new int[BattleData.cellMax];
    private int mSkillEnergy;
    /// <summary>
    /// Kept so that Initial can stop a running enemy turn or attack when the game resets.
    /// </summary>
    private Coroutine mRoundEndCoroutine;
    private Coroutine mAttackCoroutine;
    private BattleData battleData;

    private AchievementCtrl achievementCtrl = new AchievementCtrl();
    /// <summary>
    /// Pooled link segments drawn between chained beads; they are hidden and cleared when the chain
    /// ends or attacks.
    /// </summary>
    private ArrayList lineLinkAL = new ArrayList();
    /// <summary>
    /// Dark barrier effects placed on enemy beads crossed during a Dark chain; its count feeds the
    /// Dark achievement.
    /// </summary>
    private ArrayList darkAL = new ArrayList();             //記錄大絕
    /// <summary>
    /// Beads in the current chain, in link order; IE_Attack flies them to the target in this order,
    /// and SkillAttack fills it with skill beads.
    /// </summary>
    private ArrayList cellAL = new ArrayList();             //記錄A區
    /// <summary>
    /// Live cancer cells; an empty list means the wave or stage is cleared, and 49 entries end the
    /// game.
    /// </summary>
    private ArrayList cancerCellAL = new ArrayList();       //癌細胞

    // 記錄技能時的敵人
    private ArrayList skillSelectTargetAL = new ArrayList();

    /// <summary>
    /// Indexed by role: 0 normal, 1 treatment, 2 defense, which matches the role number that
    /// CreateCancerCell picks.
    /// </summary>
    private K_ParticleRecycle cancerCell = new K_ParticleRecycle("Prefab/CancerCellNormal", "Prefab/CancerCellTreatment", "Prefab/CancerCellDefense");
    /// <summary>
    /// Pool indices used below: 0 link segment, 1 bead, 2 skill energy pickup, 3 skill target
    /// marker.
    /// </summary>
    private K_ParticleRecycle obj = new K_ParticleRecycle("Prefab/LineLink", "Prefab/Cell", "Prefab/GetSkillEnergy", "Prefab/SkillSelectTarget");
    /// <summary>
    /// The attack code uses indices 1 to 4 by attribute value (1 fire, 2 wood, 3 light, 4 dark),
    /// and index 5 for the treatment heal.
    /// </summary>
    private K_ParticleRecycle effect = new K_ParticleRecycle("Prefab/Water", "Prefab/Fire", "Prefab/Wood", "Prefab/Light", "Prefab/Dark", "Prefab/TreatmentEffect");

    /* GET SET */
    private int mDarkValue
    {
        get { return _DarkValue; }
        set { _DarkValue = value; }
    }
    private int mRoundValue
    {
        get { return _RoundValue; }
        // Setting the value also refreshes roundText, so every change shows at once, including the
        // decrement in SetGameStatus.
        set { _RoundValue = value; roundText.text = _RoundValue.ToString(); }
    }
    /* END GET SET */

    void Awake()
    {
        // Done in Awake, which runs before any Start, so instance and battleData are set before
        // the first frame.
        instance = this;
        battleData = BattleData.instance;
    }

    void Start()
    {
        Initial();
    }

    // Update is called once per frame
    void Update()
    {
        // In GameStart a press starts a chain; while the button is held, OnMouseDraw stretches the
        // line and OnMouseUp checks for release in the same frame. In Skill, a click picks a skill
        // target. Other states ignore input while coroutines run.
        switch (mGameStatus)
        {
            case GameStatus.GameReady:
                break;
            case GameStatus.GameStart:
                if (mIsMouseDown)
                {
                    OnMouseDraw();
                    OnMouseUp();
                }
                else
                {
                    OnMouseDown();
                }
                break;
            case GameStatus.Attack:
                break;
            case GameStatus.Skill:
                OnSkillMouseDown();
                break;
            case GameStatus.RoundEnd:
                break;
        }
    }

    /// <summary>
    /// 初始遊戲設置
    /// </summary>
    public void Initial()
    {
        // Data is reset first so that UpdateUICellAbility and the gold text read the zeroed levels
        // and gold.
        InitialData();
        InitialCell();
        UpdateUICellAbility();
        UpdateWaveText();
        UpdateGoldText();
        skillEnergyCtrl.Clear();
        // Stopping any running attack or enemy turn keeps an old coroutine from changing the
        // freshly built board.
        if (mRoundEndCoroutine != null)
        {
            StopCoroutine(mRoundEndCoroutine);
        }
        if (mAttackCoroutine != null)
        {
            StopCoroutine(mAttackCoroutine);
        }
    }

    private void InitialData()
    {
        // Five zero levels, one per attribute, so GetCellAtk, GetCellSkill and GetStrengthenGold
        // fall back to their level-1 amounts.
        mBeadLevel = new int[] { 0, 0, 0, 0, 0 };
        mWave = 0;
        mGold = 0;
    }

    // 開始遊戲
    public void StartGame()
    {
        // Cancer cells spawn onto the current beads first, then the round counter and barriers
        // reset, and only then does GameStart enable input and hide downBg.
        UpdateWaveText();
        NewGameData();          //更新癌細胞資料
        ResetRound();           //重置回合
        ResetDark();            //重置大絕
        SetGameStatus(GameStatus.GameStart);
    }

    /// <summary>
    /// 重置回合
    /// </summary>
    private void ResetRound()
    {
        // IE_RoundEnd splits the cancer cells when this counts down to zero.
        mRoundValue = BattleData.roundMax;
    }

    /// <summary>
    /// 加減回合
    /// </summary>
    private void AddRoundValue(int value)
    {
        // Negative values count down; the setter updates the text.
        mRoundValue += value;
    }

    /// <summary>
    /// 癌細胞冰結Round-1
    /// </summary>
    private void AddIceRound()
    {
        // Counts down the freeze on each frozen cancer cell once per enemy turn; Water attacks add
        // to it.
        foreach (CancerCellBase x in cancerCellAL)
        {
            if (x.isIceEnable)
            {
                x.AddIceRound(-1);
            }
        }
    }

    /// <summary>
    /// 更新遊戲狀態
    /// </summary>
    public void SetGameStatus(GameStatus value)
    {
        // The status is stored before the entry actions run, so Update sees it from the next frame
        // on.
        mGameStatus = value;
        switch (mGameStatus)
        {
            case GameStatus.GameReady:
                break;
            case GameStatus.GameStart:
                downBg.SetActive(false);
                break;
            case GameStatus.Attack:
                break;
            case GameStatus.Skill:
                break;
            case GameStatus.RoundEnd:
                // Entering RoundEnd costs one round; IE_RoundEnd then checks for zero to trigger
                // splits.
                AddRoundValue(-1);
                break;
            case GameStatus.GameOver:
                // Stage mode shows the game-over text directly; endless modes first let Result
                // record a new best wave, and show game over only when no record was set.
                switch (battleData.mode)
                {
                    case CancerCellMode.Stage:
                        LanguageThis.SetLanguageText(gameOverText, "GameOver", 1);
                        gameOverPanel.SetActive(true);
                        break;
                    default:
                        if (!Result())
                        {
                            LanguageThis.SetLanguageText(gameOverText, "GameOver", 1);
                            gameOverPanel.SetActive(true);
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// 確認是否結束
    /// </summary>
    public bool Result()
    {
        // The interstitial is shown before any check, so every call to Result triggers it.
        K_AdmobCtrl.instance.ShowInterstitial();
        switch (battleData.mode)
        {
            case CancerCellMode.Stage:
                // Stage mode: remaining cancer cells mean no victory yet, and false is returned
                // without showing anything.
                if (cancerCellAL.Count > 0)
                {
                    return false;
                }

                // 成就
                achievementCtrl.StageVictory();

                // stageIndex is zero-based, so progress is the 1-based stage number; for example,
                // index 2 gives 3. It is saved only when it passes the stored maximum.
                int stageProgress = BattleData.instance.stageIndex + 1;

                if (stageProgress > K_PlayerData.instance.stageProgressMax)
                {
                    K_GPGController.Leaderboard("YOUR_STAGE_LEADERBOARD_ID", stageProgress);
                    K_PlayerData.instance.SetStageProgressMax(stageProgress);
                    K_PlayerData.instance.SetStageProgress(true);
                    K_ClientData.instance.Save();
                }

                // A stage win shows the victory panel, but the code then falls through to return
                // false.
                mWave = 0;
                mIsNewGame = false;
                LanguageThis.SetLanguageText(gameOverText, "StageVictory", 5);
                gameOverPanel.SetActive(true);
                break;

            default:
                // Endless modes count only a wave beyond the stored best: it goes to the mode's
                // leaderboard, is saved, the panel shows the new record, and true is returned.
                // Otherwise the method returns false.
                if (mWave > K_PlayerData.instance.GetEndlessHighestWave())
                {
                    achievementCtrl.EndlessVictory(mWave);
                    switch (battleData.mode)
                    {
                        case CancerCellMode.Classic:
                            K_GPGController.Leaderboard("YOUR_CLASSIC_LEADERBOARD_ID", mWave);
                            break;
                        case CancerCellMode.Hard:
                            K_GPGController.Leaderboard("YOUR_HARD_LEADERBOARD_ID", mWave);
                            break;
                        case CancerCellMode.Hell:
                            K_GPGController.Leaderboard("YOUR_HELL_LEADERBOARD_ID", mWave);
                            break;
                    }

                    K_PlayerData.instance.SetEndlessHighestWave(mWave);
                    K_ClientData.instance.Save();

                    mWave = 0;
                    mIsNewGame = false;
                    LanguageThis.SetLanguageText(gameOverText, "NewRecord", 0);
                    // Appends the newly saved best wave, in red, under the record text.
                    gameOverText.text += "\nWave " + SetString.Color(K_PlayerData.instance.GetEndlessHighestWave().ToString(), SetString.EColor.Red);
                    gameOverPanel.SetActive(true);
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// 偵測畫線
    /// </summary>
    public void InspectDraw(Transform hit)
    {
        // Ignored unless a chain is active: the status must be GameStart and cellAL must hold at
        // least the start bead. A null hit is also ignored.
        if (mGameStatus != GameStatus.GameStart || cellAL.Count <= 0 || !hit)
        {
            return;
        }

        // Enemy beads test the dark barrier, friendly beads extend the chain, and a cancer cell
        // ends the chain with an attack.
        switch (hit.transform.tag)
        {
            case "Enemy":
                InspectDark(hit.transform);
                break;
            case "Friend":
                // 連線
                CellCtrl tempCell = hit.transform.GetComponentInParent<CellCtrl>();

                // Links only a bead that is neither the current one nor already linked, so passing
                // back over a chained bead does nothing.
                if (tempCell && (tempCell != mCurrentCell) && (!tempCell.isLink))
                {
                    K_AudioManager.Play(eAudio.LineLink);
                    // A new fixed segment runs from the previous bead toward the new one; its
                    // length is measured to the hit position.
                    LineCtrl line = obj.Use(0).GetComponent<LineCtrl>();
                    lineLinkAL.Add(line.gameObject);
                    line.transform.position = mCurrentCell.transform.position;
                    line.transform.rotation = Quaternion.Euler(GetRotate(tempCell.transform.position, mCurrentCell.transform.position));
                    line.SetLineSize(Vector3.Distance(line.transform.position, hit.transform.position));
                    mCurrentCell = tempCell;
                    mCurrentCell.Select();
                    cellAL.Add(mCurrentCell);
                    // The live line restarts at the new bead with zero length; OnMouseDraw
                    // stretches it on the next frame.
                    lineCtrl.transform.position = mCurrentCell.transform.position;
                    lineCtrl.SetLineSize(0);

                    InspectPerfect();
                }
                break;
            case "CancerCell":
                mCurrentCancerCell = hit.transform.GetComponent<CancerCellBase>();
                K_AudioManager.Play(eAudio.Attack);
                StartAttack(false);
                break;
        }
    }

    /// <summary>
    /// 開始攻擊
    /// </summary>
    private void StartAttack(bool isSkill)
    {
        // The status changes to Attack before the coroutine starts, so Update stops reading input.
        // Clearing mIsMouseDown keeps a later GameStart from resuming the old drag.
        SetGameStatus(GameStatus.Attack);
        mIsMouseDown = false;

        mAttackCoroutine = StartCoroutine(IE_Attack(isSkill));
    }

    /// <summary>
    /// 偵測 Perfect
    /// </summary>
    private void InspectPerfect()
    {
        // cellAL includes the start bead, so Perfect needs every open bead of that attribute
        // linked; for example, 6 open fire beads need the start bead plus 5 links.
        if (cellAL.Count == mCellMax)
        {
            K_AudioManager.Play(eAudio.Perfect);
            PerfectActive(true);
        }
    }

    private void PerfectAtk(bool value)
    {
        // Doubles the value already shown by parsing atkText, which UpdateUICellAbility filled
        // from GetCellAtk; false restores the undoubled value and the white colour.
        if (value == true)
        {
            SUIBeadAbility temp = uICellAbility[(int)mCurrentBeadAttributes];
            int atk = int.Parse(temp.atkText.text) * 2;
            temp.atkText.text = atk.ToString();
            temp.atkText.color = Color.green;
        }
        else
        {
            int temp = (int)mCurrentBeadAttributes;
            uICellAbility[temp].atkText.text = GetCellAtk(temp).ToString();
            uICellAbility[temp].atkText.color = Color.white;
        }
    }

    /// <summary>
    /// Perfect 圖顯示
    /// </summary>
    private void PerfectActive(bool isActive)
    {
        // The flag, the image and the attack text switch together, so the UI matches the doubling
        // done in IE_Attack.
        mIsPerfect = isActive;
        perfect.SetActive(isActive);
        PerfectAtk(isActive);
    }

    private void PlayPerfectAttackEffect()
    {
        // Turning the effect off and on again restarts it at the target, even while it is still
        // playing.
        perfectAttackEffect.SetActive(false);
        perfectAttackEffect.transform.position = mCurrentCancerCell.transform.position;
        perfectAttackEffect.SetActive(true);
    }

    /// <summary>
    /// 攻擊迴圈
    /// </summary>
    private IEnumerator IE_Attack(bool isSkill)
    {
        // downBg stays on until SetGameStatus(GameStart) hides it.
        downBg.SetActive(true);

        ArrayList attackTarget = new ArrayList();
        ArrayList ccAL = new ArrayList();

        // A normal attack clears the drag visuals; skill beads have none.
        if (!isSkill)
        {
            SetCellIdle();
            CloseDark();
            lineCtrl.gameObject.SetActive(false);

            foreach (GameObject item in lineLinkAL)
            {
                item.SetActive(false);
            }

            lineLinkAL.Clear();
        }

        foreach (CellCtrl item in cellAL)
        {
            item.SetStatus(BeadStatus.Attack);
        }

        // The attack's attribute comes from the last chained bead, which in a normal chain shares
        // its attribute with every bead.
        CellAttributes beadAttributes = mCurrentCell.cellAttributes;
        switch (beadAttributes)
        {
            case CellAttributes.Fire:
                // Fire and light splash targets are computed once from the target's slot, before
                // any bead starts flying.
                attackTarget = FireAttackTarget(mCurrentCancerCell.pointIndex);
                break;
            case CellAttributes.Light:
                attackTarget = LightAttackTarget(mCurrentCancerCell.pointIndex);
                break;
            case CellAttributes.Wood:
                if (!isSkill)
                {
                    achievementCtrl.WoodStart(mCurrentCancerCell);
                }
                break;
        }

        yield return new WaitForSeconds(1f);

        // Skill beads fly three times faster (45 against 15 units per second). Each bead moves in
        // turn, one step per frame, until it is within 0.5 units of the target.
        float speed = isSkill ? 45 : 15;
        foreach (CellCtrl cell in cellAL)
        {
            while (Vector3.Distance(cell.transform.position, mCurrentCancerCell.transform.position) > 0.5f)
            {
                cell.transform.position = Vector3.MoveTowards(cell.transform.position, mCurrentCancerCell.transform.position, Time.deltaTime * speed);
                yield return null;
            }

            // Each arriving bead applies its attribute's extra effect: water adds one freeze round
            // per bead, fire and light splash skill damage over the precomputed slots, wood adds
            // skill damage to the target, and dark only plays a sound.
            switch (beadAttributes)
            {
                case CellAttributes.Water:
                    point[mCurrentCancerCell.pointIndex].bossCtrl.AddIceRound(1);
                    K_AudioManager.Play(eAudio.Water);
                    break;
                case CellAttributes.Fire:
                    effect.Use(1, mCurrentCancerCell.transform.position);
                    AttackCancerCell(attackTarget, CellAttributes.Fire, GetCellSkill(1));
                    K_AudioManager.Play(eAudio.Fire);
                    break;
                case CellAttributes.Wood:
                    effect.Use(2, mCurrentCancerCell.transform.position);
                    mCurrentCancerCell.Injure(CellAttributes.Wood, GetCellSkill(2));
                    K_AudioManager.Play(eAudio.Wood);
                    break;
                case CellAttributes.Light:
                    effect.Use(3, mCurrentCancerCell.transform.position);
                    AttackCancerCell(attackTarget, CellAttributes.Light, GetCellSkill(3));
                    K_AudioManager.Play(eAudio.Light);
                    break;
                case CellAttributes.Dark:
                    K_AudioManager.Play(eAudio.Dark);
                    break;
                default:
                    break;
            }

            // The main hit uses the level-scaled attack; for example, level 1 with atkValue 20
            // gives (1+1)×20 = 40, or 80 under Perfect.
            int atk = GetCellAtk((int)beadAttributes);
            if (mIsPerfect == true)
            {
                atk = atk * 2;
                PlayPerfectAttackEffect();
                CameraCtrl.instance.Play();
                // Perfect hits spawn an energy pickup only while the skill bar is not full.
                if (!skillEnergyCtrl.IsEnergyMax())
                {
                    obj.Use(2).GetComponent<GetSkillEnergyCtrl>().Set(mCurrentCancerCell.transform.position);
                }
            }
            mCurrentCancerCell.Injure(beadAttributes, atk);

            comboCtrl.Run();

            // Board beads free their slot for falling and refill; skill beads never held a slot.
            if (!isSkill)
            {
                point[cell.pointIndex].cellCtrl = null;
            }
            cell.gameObject.SetActive(false);
        }
        cellAL.Clear();
        yield return new WaitForSeconds(0.3f);

        switch (beadAttributes)
        {
            case CellAttributes.Water:
                achievementCtrl.Ice(cancerCellAL);
                break;
            case CellAttributes.Fire:
                if (!isSkill)
                {
                    achievementCtrl.Fire(cancerCellAL);
                }
                break;
            case CellAttributes.Wood:
                achievementCtrl.WoodEnd();
                break;
            case CellAttributes.Light:
                if (!isSkill)
                {
                    achievementCtrl.Light(cancerCellAL);
                }
                break;
            case CellAttributes.Dark:
                achievementCtrl.Dark(darkAL.Count, mCurrentCancerCell);
                break;
            default:
                break;
        }
        darkAL.Clear();

        comboCtrl.Close();

        // Check Block
        bool isBlock = false;
        // Iterates a clone of the list so that the death pass below can remove entries from
        // cancerCellAL while looping.
        ccAL = (ArrayList)cancerCellAL.Clone();
        foreach (CancerCellBase cc in ccAL)
        {
            // Every defense cell drops its block after an attack, followed by a one-second pause.
            if (cc.role == CancerCellBase.eCancerCell.Defense)
            {
                isBlock = true;
                cc.GetComponent<CancerCellDefense>().CloseBlock();
            }
        }
        if (isBlock)
        {
            yield return new WaitForSeconds(1f);
        }

        // Check CancerCell Death
        bool isCancerCellDeath = false;
        ccAL = (ArrayList)cancerCellAL.Clone();
        foreach (CancerCellBase cc in ccAL)
        {
            // Dead cells free their slot for beads; the pause lets the death play out before the
            // board moves.
            if (cc.isDeath)
            {
                isCancerCellDeath = true;
                cc.Death();
                point[cc.pointIndex].isBoss = false;
                point[cc.pointIndex].cellCtrl = null;
                cancerCellAL.Remove(cc);
            }
        }
        if (isCancerCellDeath)
        {
            yield return new WaitForSeconds(1f);
        }

        // Update UI
        PerfectActive(false);

        // Update Point Left
        for (int i = 5; i >= 0; i--)
        {
            // Beads shift toward higher rows. Rows 5 down to 0 are scanned so that beads nearer
            // row 6 settle first. Each bead scans its column, passes over cancer cell slots,
            // remembers the farthest empty or closed slot, and stops at the first open bead. For
            // example, a bead at 8, with 15 empty, 22 a cancer cell, 29 empty and 36 open, lands
            // on 29.
            for (int j = 6; j >= 0; j--)
            {
                int index = i * 7 + j;
                int leftValue = 6 - i;
                int moveIndex = -1;

                if (point[index].isBoss)
                {
                    continue;
                }
                if (point[index].cellCtrl && point[index].cellCtrl.isClose == false)
                {
                    for (int k = 0; k < leftValue; k++)
                    {
                        int targetPoint = index + (k + 1) * 7;

                        if (point[targetPoint].isBoss)
                        {
                            continue;
                        }
                        if (point[targetPoint].cellCtrl == false || point[targetPoint].cellCtrl.isClose)
                        {
                            moveIndex = targetPoint;
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (moveIndex != -1)
                    {
                        // The bead takes the new slot and updates its own index and transform; the
                        // old slot is emptied for refill.
                        point[moveIndex].cellCtrl = point[index].cellCtrl;
                        point[moveIndex].cellCtrl.UpdatePoint(moveIndex, point[moveIndex].pointTrans);
                        point[index].cellCtrl = null;
                    }
                }
            }
        }

        yield return new WaitForSeconds(1f);

        // Every non-cancer slot left empty or holding a closed bead gets a new random bead, so
        // each slot again holds a bead.
        for (int i = 0; i < 49; i++)
        {
            if (point[i].isBoss == false)
            {
                if (point[i].cellCtrl == false || point[i].cellCtrl.isClose)
                {
                    CreateCell(i);
                }
            }
        }

        // When the board is cleared, stage mode checks for victory; endless modes add a wave, pay
        // its gold and spawn the next wave through StartGame, with no enemy turn.
        if (cancerCellAL.Count == 0)
        {
            switch (battleData.mode)
            {
                case CancerCellMode.Stage:
                    Result();
                    break;
                default:
                    AddWave();
                    StartGame();
                    break;
            }
        }
        else
        {
            // Otherwise the enemy turn follows; the skill path first sets GameStart and stops this
            // coroutine.
            if (isSkill)
            {
                SetGameStatus(GameStatus.GameStart);
                StopCoroutine(mAttackCoroutine);
                RoundEnd();
                yield return null;
            }
            RoundEnd();
        }
    }

    /// <summary>
    /// 回合結束
    /// </summary>
    public void RoundEnd()
    {
        // Stored so that Initial can stop it on reset.
        mRoundEndCoroutine = StartCoroutine(IE_RoundEnd());
    }

    /// <summary>
    /// 敵人行動迴圈
    /// </summary>
    private IEnumerator IE_RoundEnd()
    {
        // Enemy turn order: heal, split if the round counter reached zero, switch defense blocks,
        // count down freezes, then return to GameStart.
        downBg.SetActive(true);

        // Entering RoundEnd subtracts one round before the zero check below.
        SetGameStatus(GameStatus.RoundEnd);
        // Stays true only when no cell split this turn; in that case the defense switch gets an
        // extra half-second lead-in.
        bool isTreatment = true;

        // Check Treatment
        ArrayList ccAL = (ArrayList)cancerCellAL.Clone();
        foreach (CancerCellBase ccTreatment in ccAL)
        {
            // Each unfrozen treatment cell heals every cancer cell, itself included, by 1% of that
            // cell's hp, raised to at least BattleData.treamtLeastValue; for example, hp 3000
            // gives 30.
            if (ccTreatment.role == CancerCellBase.eCancerCell.Treatment && !ccTreatment.isIceEnable)
            {
                yield return new WaitForSeconds(0.7f);
                K_AudioManager.Play(eAudio.Treatment);

                foreach (CancerCellBase ccOther in ccAL)
                {
                    int treatmentValue = ccOther.hp / 100;
                    if (treatmentValue < BattleData.treamtLeastValue)
                    {
                        treatmentValue = BattleData.treamtLeastValue;
                    }
                    effect.Use(5).GetComponent<TreatmentEffectCtrl>().Set(ccTreatment.transform.position, ccOther, treatmentValue);
                }
            }
        }

        // Splits happen only on turns where the counter has reached zero, and the counter is reset
        // afterwards.
        if (mRoundValue == 0)
        {
            // Play CancerCell Ready
            ccAL = (ArrayList)cancerCellAL.Clone();
            foreach (CancerCellBase cc in ccAL)
            {
                // Frozen cells neither split nor play the ready animation.
                if (!cc.isIceEnable)
                {
                    cc.Split();
                }
            }
            yield return new WaitForSeconds(1.5f);

            // Create CancerCell
            foreach (CancerCellBase cancerCellLeft in ccAL)
            {
                if (!cancerCellLeft.isIceEnable)
                {
                    isTreatment = false;
                    yield return new WaitForSeconds(0.6f);

                    // Child hp is the parent's hp times cancerCellSplitCoe, floored, with a
                    // minimum of cancerCellSplitLowestHp; SplitEnd receives the same value.
                    int hp = (int)Mathf.Floor(cancerCellLeft.hp * BattleData.cancerCellSplitCoe);
                    if (hp < BattleData.cancerCellSplitLowestHp)
                    {
                        hp = BattleData.cancerCellSplitLowestHp;
                    }
                    cancerCellLeft.SplitEnd(hp);

                    // Animaltion
                    CancerCellBase tempTarget;
                    // Stage mode copies the parent's role and endless modes roll a random one;
                    // both place the child in a random free slot.
                    switch (battleData.mode)
                    {
                        case CancerCellMode.Stage:
                            tempTarget = CreateCancerCell(hp, -1, (int)cancerCellLeft.role);
                            break;
                        default:
                            tempTarget = CreateCancerCell(hp, -1, -1);
                            break;
                    }
                    // The child starts on its parent and slides to its slot at 5 units per second;
                    // MoveTowards lands exactly on the target, so the equality test ends the loop.
                    tempTarget.transform.position = cancerCellLeft.transform.position;
                    while (tempTarget.transform.position != point[tempTarget.pointIndex].pointTrans.position)
                    {
                        tempTarget.transform.position = Vector3.MoveTowards(tempTarget.transform.position, point[tempTarget.pointIndex].pointTrans.position, Time.deltaTime * 5f);
                        yield return null;
                    }

                    K_AudioManager.Play(eAudio.CancerCellSplit);
                    yield return new WaitForSeconds(0.3f);

                    // A full board of 49 cancer cells ends the game; the yield break stops any
                    // further splits and ends the enemy turn, so the status stays GameOver.
                    if (cancerCellAL.Count >= 49)
                    {
                        SetGameStatus(GameStatus.GameOver);
                        yield break;
                    }
                }
            }
            // Reached only when no split filled the board.
            ResetRound();
        }

        ccAL = (ArrayList)cancerCellAL.Clone();
        // Check Defenseed
        bool isDefense = false;
        // Used only to decide on the pause below.
        foreach (CancerCellBase cc in ccAL)
        {
            if (cc.role == CancerCellBase.eCancerCell.Defense)
            {
                isDefense = true;
                break;
            }
        }
        if (isTreatment && isDefense)
        {
            yield return new WaitForSeconds(0.5f);
        }

        // Switch Block
        foreach (CancerCellBase cc in ccAL)
        {
            // Runs on every defense cell each enemy turn, whether or not a split happened,
            // followed by a half-second pause.
            if (cc.role == CancerCellBase.eCancerCell.Defense)
            {
                cc.GetComponent<CancerCellDefense>().SwitchBlockCell();
            }
        }
        yield return new WaitForSeconds(0.5f);

        // Count Ice Round
        AddIceRound();

        // Returning to GameStart hides downBg and re-enables input.
        SetGameStatus(GameStatus.GameStart);
    }

    /// <summary>
    /// 滑鼠點擊
    /// </summary>
    private void OnMouseDown()
    {
        // A press counts only when TouchUGUI.IsTouch() is false. A 2D raycast with zero direction
        // tests which collider lies under the cursor point.
        if (Input.GetMouseButtonDown(0) && !TouchUGUI.IsTouch())
        {
            // Set even when the press misses a bead; cellAL then stays empty, so InspectDraw
            // ignores hits, and the release reaches MouseUp with nothing linked, which costs no
            // round.
            mIsMouseDown = true;
            mIsDark = false;
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Ray2D ray = new Ray2D(mousePos, Vector2.zero);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

            // The bead is selected and its attribute fixed, and the board is marked, before any
            // link is made.
            if (hit.collider && hit.transform.tag == "Cell")
            {
                mCurrentCell = hit.transform.GetComponent<CellCtrl>();
                mCurrentCell.Select();
                mCurrentBeadAttributes = mCurrentCell.cellAttributes;
                cellAL.Add(mCurrentCell);
                lineCtrl.SetStart(mCurrentCell.transform.position);

                // 記錄可連線為敵人的CELL
                SetCellEnemy();

                // 記錄可連線為友方的CELL
                SetCellFriend();

                // 記錄可連線最大數量
                SetCellMax();

                // Only a Dark start bead allows crossing enemy beads.
                switch (mCurrentCell.cellAttributes)
                {
                    case CellAttributes.Dark:
                        mIsDark = true;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 技能滑鼠點擊
    /// </summary>
    private void OnSkillMouseDown()
    {
        // In Skill status, a click on a cancer cell fires the selected skill at it and removes the
        // target markers.
        if (Input.GetMouseButtonDown(0) && !TouchUGUI.IsTouch())
        {
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Ray2D ray = new Ray2D(mousePos, Vector2.zero);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

            if (hit.collider && hit.transform.tag == "CancerCell")
            {
                SkillAttack(skillEnergyCtrl.UseSkill(), hit.transform.GetComponent<CancerCellBase>());
                SetSkillSelectTarget(false);
            }
        }
    }

    /// <summary>
    /// 滑鼠畫線
    /// </summary>
    private void OnMouseDraw()
    {
        // The live line stays anchored at its start, and is rotated and stretched to the cursor's
        // world position each frame.
        Vector2 pos = lineCtrl.transform.position;
        Vector2 nextPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        lineCtrl.SetLineSize(Vector2.Distance(pos, nextPos));
        lineCtrl.transform.rotation = Quaternion.Euler(GetRotate(Camera.main.ScreenToWorldPoint(Input.mousePosition), lineCtrl.transform.position));
    }

    /// <summary>
    /// 滑鼠放開
    /// </summary>
    private void OnMouseUp()
    {
        if (Input.GetMouseButtonUp(0))
        {
            MouseUp(false);
        }
    }

    /// <summary>
    /// Ends a chain without attacking. A release after any link or barrier, or after crossing an
    /// enemy (isEnemy), costs a turn through RoundEnd; a release with only the start bead costs
    /// nothing.
    /// </summary>
    public void MouseUp(bool isEnemy)
    {
        mIsMouseDown = false;
        lineCtrl.gameObject.SetActive(false);

        if (lineLinkAL.Count > 0 || darkAL.Count > 0 || isEnemy)
        {
            K_AudioManager.Play(eAudio.BreakLine);
            RoundEnd();
        }

        // Cleanup runs in every case, leaving idle beads with no lines and no Perfect.
        foreach (GameObject item in lineLinkAL)
        {
            item.SetActive(false);
        }
        lineLinkAL.Clear();

        foreach (CellCtrl item in cellAL)
        {
            item.Reset();
        }
        cellAL.Clear();

        ResetDark();
        SetCellIdle();
        PerfectActive(false);
    }

    /// <summary>
    /// 技能攻擊
    /// </summary>
    private void SkillAttack(int cellIndex, CancerCellBase cancerCellTarget)
    {
        // cellIndex is the attribute chosen on the skill bar; skillEnergyCount beads of it are
        // spawned at that ability's skill position, and all of them fly at the target.
        CellAttributes cellAttributes = (CellAttributes)cellIndex;
        CellCtrl ctrl = null;
        for (int i = 0; i < BattleData.instance.skillEnergyCount; i++)
        {
            ctrl = obj.Get(1).GetComponent<CellCtrl>();
            ctrl.SetCell(battleData.cellAbility[cellIndex].skillPos, GetCellSprite(cellAttributes), cellAttributes);
            cellAL.Add(ctrl);
        }
        // mCurrentCell is the last bead spawned, and IE_Attack reads the attack attribute from it.
        mCurrentCell = ctrl;
        mCurrentCancerCell = cancerCellTarget;
        K_AudioManager.Play(eAudio.Attack);
        StartAttack(true);
    }

    /// <summary>
    /// 設置可連線的Cell數量
    /// </summary>
    private void SetCellMax()
    {
        // Counts open beads of the start attribute, including the start bead. It relies on every
        // slot holding a bead; cancer cell slots hold closed beads and are skipped.
        mCellMax = 0;

        for (int i = 0; i < point.Length; i++)
        {
            if (point[i].cellCtrl.isClose == false && point[i].cellCtrl.cellAttributes == mCurrentCell.cellAttributes)
            {
                mCellMax++;
            }
        }
    }

    /// <summary>
    /// Clears the barrier effects and refills the barrier count for a new chain.
    /// </summary>
    private void ResetDark()
    {
        CloseDark();
        darkAL.Clear();
    }

    private void CloseDark()
    {
        // The barrier count is the level-scaled skill value at index 4, the same index as the Dark
        // effect in the effect pool.
        mDarkValue = GetCellSkill(4);
        foreach (GameObject item in darkAL)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// 偵測大絕
    /// </summary>
    public void InspectDark(Transform hit)
    {
        // The collider is disabled first, so the same enemy bead cannot be counted twice in one
        // drag.
        hit.GetComponent<CircleCollider2D>().enabled = false;
        // With barriers left, a Dark chain spends one and marks the bead; otherwise the chain
        // breaks, the turn is spent, and the warning plays.
        if (mIsDark && mDarkValue > 0)
        {
            mDarkValue--;
            darkAL.Add(effect.Use(4, hit.transform.position));
            K_AudioManager.Play(eAudio.DarkBarrier);
        }
        else
        {
            MouseUp(true);
            K_AudioManager.Play(eAudio.BreakLine);
            warningAnim.Play("Run");
        }
    }

    /// <summary>
    /// 取得兩個點角度
    /// </summary>
    private Vector3 GetRotate(Vector3 pos1, Vector3 pos2)
    {
        // Gives a Z rotation that turns the local up axis from pos2 toward pos1; atan2 measures
        // from +X, so 90 is subtracted. For example, direction (0,1) gives 90°, so 0; (1,0) gives
        // 0°, so -90.
        Vector3 vectorToTarget = pos1 - pos2;
        vectorToTarget.Normalize();
        float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
        return new Vector3(0, 0, angle - 90);
    }

    /// <summary>
    /// 初始化細胞
    /// </summary>
    private void InitialCell()
    {
        // Clears the lists and every slot, hiding beads and cancer cells, then fills all slots
        // with new beads.
        cancerCellAL.Clear();
        cellAL.Clear();

        for (int i = 0; i < point.Length; i++)
        {
            if (point[i].cellCtrl)
            {
                point[i].cellCtrl.gameObject.SetActive(false);
                point[i].cellCtrl = null;
            }
            if (point[i].bossCtrl)
            {
                point[i].bossCtrl.gameObject.SetActive(false);
                point[i].bossCtrl = null;
            }
            point[i].isBoss = false;
        }

        for (int i = 0; i < point.Length; i++)
        {
            CreateCell(i);
        }
    }

    /// <summary>
    /// 創建細胞
    /// </summary>
    private void CreateCell(int pointIndex)
    {
        // The attribute is uniform over the sprite count; the int overload of Random.Range
        // excludes the upper bound.
        CellAttributes cellAttributes = (CellAttributes)Random.Range(0, cellSprite.Length);
        CellCtrl temp = obj.Get(1).GetComponent<CellCtrl>();
        temp.SetCell(pointIndex, point[pointIndex].pointTrans, GetCellSprite(cellAttributes), cellAttributes);
        point[pointIndex].cellCtrl = temp;
    }

    /// <summary>
    /// 新局細胞資料
    /// </summary>
    private void NewGameData()
    {
        switch (battleData.mode)
        {
            case CancerCellMode.Stage:
                // Stage mode pays stageIndex + 1 gold at the start and spawns the stage's fixed
                // cells with their given hp, slot and role.
                sCancerCellStage tempCancerCellStage = battleData.cancerCellStage;
                AddGold(BattleData.instance.stageIndex + 1);
                for (int i = 0; i < tempCancerCellStage.data.Length; i++)
                {
                    CreateCancerCell(tempCancerCellStage.data[i].hp, tempCancerCellStage.data[i].posIndex, tempCancerCellStage.data[i].role);
                }
                break;
            default:
                mCancerCellAppear = BattleData.instance.cancerCellAppear;
                // The endless count grows by one every cancerWaveCount waves, capped at
                // cancerCellMax; for example, with cancerWaveCount 5, mWave 4 gives 5/5+1 = 2
                // cells. hp 0 asks for wave-scaled hp, and -1 picks slot and role at random.
                int cancerCellOut = (mWave + 1) / BattleData.cancerWaveCount + 1;
                if (cancerCellOut > BattleData.cancerCellMax)
                {
                    cancerCellOut = BattleData.cancerCellMax;
                }
                for (int i = 0; i < cancerCellOut; i++)
                {
                    CreateCancerCell(0, cancerCellOut, -1, -1);
                }
                break;
        }
    }

    private CancerCellBase CreateCancerCell(int hp, int pointIndex, int role)
    {
        return CreateCancerCell(hp, 1, pointIndex, role);
    }

    /// <summary>
    /// 創建癌細胞
    /// </summary>
    /// <param name="hpSplit"></param>
    /// <param name="pointIndex"></param>
    private CancerCellBase CreateCancerCell(int hp, int hpSplit, int pointIndex, int role)
    {
        // Candidate slots are those without a cancer cell; a given pointIndex bypasses this list.
        ArrayList temp = new ArrayList();
        for (int i = 0; i < 49; i++)
        {
            if (!point[i].isBoss)
            {
                temp.Add(i);
            }
        }

        int index = 0;
        if (pointIndex == -1)
        {
            int rnd = Random.Range(0, temp.Count);
            index = (int)temp[rnd];
        }
        else
        {
            index = pointIndex;
        }

        // The bead in the slot is closed rather than removed, so loops over slots still find a
        // bead there.
        point[index].cellCtrl.SetStatus(BeadStatus.Close);
        point[index].isBoss = true;

        int role2 = 0;
        if (role == -1)
        {
            // The roll in [0,100) is compared against cumulative bounds: below normal gives
            // normal, below treatment gives treatment, and anything else gives defense. For
            // example, normal 50 and treatment 80 give ranges 0–49, 50–79 and 80–99.
            int rndRole = Random.Range(0, 100);

            if (CancerCellTreatment.treatmentCount >= BattleData.cancerCellTreatment)
            {
                // Once treatment cells reach BattleData.cancerCellTreatment, the normal bound
                // grows by half the treatment bound on every roll, which shrinks the treatment
                // band; NewGameData reloads mCancerCellAppear each endless wave.
                mCancerCellAppear.normal = mCancerCellAppear.normal + mCancerCellAppear.treatment / 2;
                mCancerCellAppear.defense = 100;
            }

            if (rndRole < mCancerCellAppear.normal)
            {
                role2 = 0;
            }
            else if (rndRole < mCancerCellAppear.treatment)
            {
                role2 = 1;
            }
            else
            {
                role2 = 2;
            }
        }
        else
        {
            role2 = role;
        }

        CancerCellBase cancerCellBase = cancerCell.Get(role2, point[index].pointTrans.position).GetComponent<CancerCellBase>();
        point[index].bossCtrl = cancerCellBase;
        // hp 0 means wave-scaled hp of 225 × (mWave + 1); for example, 675 at mWave 2.
        if (hp == 0)
        {
            cancerCellBase.SetCancerCell(index, 225 * (mWave + 1));
        }
        else
        {
            cancerCellBase.SetCancerCell(index, hp);
        }
        cancerCellAL.Add(cancerCellBase);
        return cancerCellBase;
    }

    /// <summary>
    /// 取得 Cell Sprite
    /// </summary>
    private Sprite GetCellSprite(CellAttributes value)
    {
        return cellSprite[(int)value];
    }

    /// <summary>
    /// 設定可連線的 Cell Idle
    /// </summary>
    private void SetCellIdle()
    {
        for (int i = 0; i < point.Length; i++)
        {
            point[i].cellCtrl.SetStatus(BeadStatus.Idle);
        }
    }

    /// <summary>
    /// 設定可連線的 Cell Enemy
    /// </summary>
    private void SetCellEnemy()
    {
        for (int i = 0; i < point.Length; i++)
        {
            // Beads of the attribute that counters the start bead get BeadStatus.Enemy;
            // InspectDraw sends hits tagged Enemy to InspectDark.
            if (IsCellEnemy(point[i].cellCtrl.cellAttributes))
            {
                point[i].cellCtrl.SetStatus(BeadStatus.Enemy);
            }
        }
    }

    /// <summary>
    /// 設定可連線的 Cell Friend
    /// </summary>
    private void SetCellFriend()
    {
        for (int i = 0; i < point.Length; i++)
        {
            if (IsCellFriend(point[i].cellCtrl.cellAttributes))
            {
                point[i].cellCtrl.SetFriend(cellFriendSprite[(int)point[i].cellCtrl.cellAttributes]);
            }
        }
    }

    /// <summary>
    /// 檢查是否為敵人
    /// </summary>
    private bool IsCellEnemy(CellAttributes targetAttributes)
    {
        // Opposing pairs are water against wood, fire against water, wood against fire, and light
        // and dark against each other; the first three are not symmetric.
        switch (mCurrentBeadAttributes)
        {
            case CellAttributes.Water:
                return targetAttributes == CellAttributes.Wood;
            case CellAttributes.Fire:
                return targetAttributes == CellAttributes.Water;
            case CellAttributes.Wood:
                return targetAttributes == CellAttributes.Fire;
            case CellAttributes.Light:
                return targetAttributes == CellAttributes.Dark;
            case CellAttributes.Dark:
                return targetAttributes == CellAttributes.Light;
            default:
                return false;
        }
    }

    /// <summary>
    /// 檢查是否為友方
    /// </summary>
    private bool IsCellFriend(CellAttributes targetAttributes)
    {
        // Friend means the same attribute, so the start bead itself also matches.
        return mCurrentBeadAttributes == targetAttributes;
    }

    private void AttackCancerCell(ArrayList attackTarget, CellAttributes cellAttributes, int atk)
    {
        for (int i = 0; i < attackTarget.Count; i++)
        {
            // Splash slots without a cancer cell are skipped.
            if (point[(int)attackTarget[i]].isBoss)
            {
                point[(int)attackTarget[i]].bossCtrl.Injure(cellAttributes, atk);
            }
        }
    }

    /// <summary>
    /// 火屬性攻擊演算法
    /// </summary>
    private ArrayList FireAttackTarget(int targetIndex)
    {
        ArrayList temp = new ArrayList();
        // Offsets of the 8 neighbours in a 7-wide grid. The range check drops off-board rows, and
        // the column test drops indices that wrapped to the other edge: -8, -1 and 6 reject column
        // 6, while -6, 1 and 8 reject column 0. For example, for target 14 (column 0), 14-8 = 6
        // lies in column 6 and is dropped.
        int[] value = new int[8] { -8, -7, -6, -1, 1, 6, 7, 8 };
        for (int i = 0; i < value.Length; i++)
        {
            int tempIndex = targetIndex + value[i];
            if (tempIndex < 0 || tempIndex > 48)
            {
                continue;
            }

            switch (i)
            {
                case 0:
                    if (tempIndex % 7 != 6)
                    {
                        temp.Add(tempIndex);
                    }
                    break;
                case 1:
                    temp.Add(tempIndex);
                    break;
                case 2:
                    if (tempIndex % 7 != 0)
                    {
                        temp.Add(tempIndex);
                    }
                    break;
                case 3:
                    if (tempIndex % 7 != 6)
                    {
                        temp.Add(tempIndex);
                    }
                    break;
                case 4:
                    if (tempIndex % 7 != 0)
                    {
                        temp.Add(tempIndex);
                    }
                    break;
                case 5:
                    if (tempIndex % 7 != 6)
                    {
                        temp.Add(tempIndex);
                    }
                    break;
                case 6:
                    temp.Add(tempIndex);
                    break;
                case 7:
                    if (tempIndex % 7 != 0)
                    {
                        temp.Add(tempIndex);
                    }
                    break;
            }
        }
        return temp;
    }

    /// <summary>
    /// 光屬性攻擊演算法
    /// </summary>
    private ArrayList LightAttackTarget(int targetIndex)
    {
        ArrayList temp = new ArrayList();
        // Four rays from the target to the board edge, target excluded: -7 and +7 along the
        // column, -1 and +1 along the row. The -1 ray stops when it wraps to column 6 and the +1
        // ray when it wraps to column 0. For example, target 24 yields 17,10,3; 31,38,45;
        // 23,22,21; 25,26,27.
        int[] value = new int[4] { -7, 7, -1, 1 };
        for (int i = 0; i < value.Length; i++)
        {
            int count = 0;
            while (true)
            {
                int tempIndex = targetIndex + value[i] * (count + 1);
                if (tempIndex < 0 || tempIndex > 48)
                {
                    break;
                }

                if (i == 2 && tempIndex % 7 == 6)
                {
                    break;
                }
                if (i == 3 && tempIndex % 7 == 0)
                {
                    break;
                }
                temp.Add(tempIndex);
                count++;
            }
        }
        return temp;
    }

    /// <summary>
    /// 更新UI
    /// </summary>
    private void UpdateUICellAbility()
    {
        for (int i = 0; i < BattleData.cellMax; i++)
        {
            UpdateUICellAbility(i);
        }
    }

    private void UpdateUICellAbility(int i)
    {
        // Level is shown 1-based.
        uICellAbility[i].levelText.text = "Lv." + (mBeadLevel[i] + 1);
        uICellAbility[i].atkText.text = GetCellAtk(i).ToString();
        uICellAbility[i].skillText.text = GetCellSkill(i).ToString();
        uICellAbility[i].goldText.text = GetStrengthenGold(i).ToString();
    }

    /// <summary>
    /// 鼠標點擊強化 Cell
    /// </summary>
    public void OnStrengthenCellBtn(int i)
    {
        // While skillEnergyCtrl reports a skill in use, the button chooses that attribute for the
        // skill and shows target markers; otherwise it buys an upgrade.
        if (skillEnergyCtrl.IsUseSkill())
        {
            K_AudioManager.Play(eAudio.OtherBtn);
            skillEnergyCtrl.SelectCell(i);
            SetSkillSelectTarget(true);
        }
        else
        {
            StrengthenCell(i);
            UpdateUICellAbility(i);
            UpdateGoldText();
        }
    }

    public void SetSkillSelectTarget(bool isOpen)
    {
        if (isOpen)
        {
            // One marker per live cancer cell; false hides and clears all of them.
            foreach (CancerCellBase cancerCellBase in cancerCellAL)
            {
                skillSelectTargetAL.Add(obj.Use(3, cancerCellBase.transform.position));
            }
        }
        else
        {
            foreach (GameObject item in skillSelectTargetAL)
            {
                item.SetActive(false);
            }
            skillSelectTargetAL.Clear();
        }
    }

    /// <summary>
    /// 波數增加
    /// </summary>
    private void AddWave()
    {
        // Wave gold equals the new wave number; for example, moving to mWave 3 pays 3.
        mWave++;
        UpdateWaveText();

        AddGold(mWave);
    }

    /// <summary>
    /// 減金
    /// </summary>
    private void LessGold(int value)
    {
        // Spending updates the text at once, while income from AddGold shows after the 1.5 s
        // popup.
        mGold -= value;
        UpdateGoldText();
    }

    /// <summary>
    /// 加金
    /// </summary>
    private void AddGold(int value)
    {
        // The text is not updated here; PlayGetGoldEnd does it after the popup.
        mGold += value;
        PlayGetGold();
    }

    private void UpdateGoldText()
    {
        goldText.text = mGold.ToString();
        // Also hides the popup, so any text refresh ends it.
        getGold.SetActive(false);
    }

    private void PlayGetGold()
    {
        K_AudioManager.Play(eAudio.AppearGold);
        getGold.SetActive(true);
        // Invoke takes the method name as a string, so renaming PlayGetGoldEnd requires changing
        // it here too.
        Invoke("PlayGetGoldEnd", 1.5f);
    }

    private void PlayGetGoldEnd()
    {
        UpdateGoldText();
        K_AudioManager.Play(eAudio.GetGold);
    }

    /// <summary>
    /// 更新 WAVE
    /// </summary>
    public void UpdateWaveText()
    {
        switch (battleData.mode)
        {
            case CancerCellMode.Stage:
                waveText.text = "Stage " + (BattleData.instance.stageIndex + 1);
                break;
            default:
                waveText.text = "Wave " + (mWave + 1);
                break;
        }
    }

    /// <summary>
    /// 鼠標點擊設定
    /// </summary>
    public void OnSettingBtn()
    {
        settingCtrl.Open();
    }

    /// <summary>
    /// 鼠標點擊重新遊戲
    /// </summary>
    public void OnNewGameBtn()
    {
        K_AudioManager.Play(eAudio.OtherBtn);
        // Reloading the Battle scene replaces this controller and all of its state.
        SceneManager.LoadScene("Battle");
    }

    /// <summary>
    /// 取得 Cell Attack 數值
    /// </summary>
    public int GetCellAtk(int i)
    {
        // Level-scaled attack, (level + 1) × atkValue; for example, level 2 with atkValue 10 gives
        // 30.
        return (mBeadLevel[i] + 1) * BattleData.instance.cellAbility[i].atkValue;
    }

    /// <summary>
    /// 取得 Cell Skill 數值
    /// </summary>
    public int GetCellSkill(int i)
    {
        // Same scaling for the skill value, which is used for splash damage, the wood bonus and
        // the dark barrier count.
        return (mBeadLevel[i] + 1) * BattleData.instance.cellAbility[i].skillValue;
    }

    /// <summary>
    /// 強化 Cell
    /// </summary>
    public void StrengthenCell(int i)
    {
        if (IsBuyStrengthen(i))
        {
            LessGold(GetStrengthenGold(i));
            mBeadLevel[i]++;
            // Alternates between two animation states, so a repeated upgrade replays the
            // animation.
            bool check = uICellAbility[i].anim.GetCurrentAnimatorStateInfo(0).IsName("Run1");
            uICellAbility[i].anim.Play(check ? "Run2" : "Run1");
            K_AudioManager.Play(eAudio.LevelUp);
        }
        else
        {
            K_AudioManager.Play(eAudio.OtherBtn);
        }
    }

    /// <summary>
    /// 金幣是否足夠強化
    /// </summary>
    public bool IsBuyStrengthen(int i)
    {
        return mGold >= GetStrengthenGold(i);
    }

    /// <summary>
    /// 強化費用
    /// </summary>
    public int GetStrengthenGold(int i)
    {
        // Cost is level + 1 gold: 1 for the first upgrade, then 2, and so on.
        return mBeadLevel[i] + 1;
    }

    public void OnGoBackSelectModeConfirmBtn(bool value)
    {
        K_AudioManager.Play(eAudio.OtherBtn);
        breakGameConfirmPanel.SetActive(false);

        // On confirm, Result runs first. If it records a new best wave, it shows its own panel and
        // nothing else happens; otherwise the game restarts or returns to mode selection according
        // to mIsNewGame. The inner if-else belongs to if (!Result()).
        if (value)
        {
            if (!Result())
                if (mIsNewGame)
                {
                    Initial();
                    StartGame();
                }
                else
                {
                    GoBackSelectMode();
                }
        }
    }

    public void OpenBreakGameConfirmPanel(bool value)
    {
        // Stores the choice for the confirm button and for GameOverGoBtn.
        mIsNewGame = value;
        breakGameConfirmPanel.SetActive(true);
    }

    /// <summary>
    /// 回到選擇模式
    /// </summary>
    public void GoBackSelectMode()
    {
        K_AudioManager.Play(eAudio.OtherBtn);
        // Initial resets the board and data before the mode panel opens.
        Initial();
        settingCtrl.settingPanel.SetActive(false);
        selectModeCtrl.OpenSelectPanel();
    }

    /// <summary>
    /// GameOver 繼續按鈕
    /// </summary>
    public void GameOverGoBtn()
    {
        K_AudioManager.Play(eAudio.OtherBtn);

        // After a record or a stage win, Result cleared mIsNewGame, so this branch returns to mode
        // selection.
        if (mIsNewGame)
        {
            Initial();
            StartGame();
        }
        else
        {
            GoBackSelectMode();
        }
        gameOverPanel.SetActive(false);
    }

    /// <summary>
    /// Same sprite lookup as GetCellSprite, exposed publicly.
    /// </summary>
    public Sprite GetBlockSprite(CellAttributes value)
    {
        return cellSprite[(int)value];
    }
}

/// <summary>
/// One board slot: cellCtrl holds the bead, which stays closed while a cancer cell sits there, and
/// bossCtrl holds that cancer cell.
/// </summary>
[System.Serializable]
public class SPoint
{
    public Transform pointTrans;
    public CellCtrl cellCtrl;
    public CancerCellBase bossCtrl;
    /// <summary>
    /// Falling, refill and spawning check this to skip slots held by a cancer cell.
    /// </summary>
    public bool isBoss;
}

/// <summary>
/// UI for one attribute: UpdateUICellAbility fills the texts, and StrengthenCell plays anim.
/// </summary>
[System.Serializable]
public class SUIBeadAbility
{
    public Text levelText, atkText, skillText, goldText;
    public Animator anim;
}
