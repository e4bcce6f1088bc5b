/*
 * Looks up battle-scene strings in a fixed table and writes one into a UI Text. The row comes only
 * from the caller's index, and the column from the client's language setting. Callers must pass
 * the index of the row they mean: a wrong index shows another row's text, and one outside 0 to 33
 * throws IndexOutOfRangeException.
 */
using UnityEngine.UI;

/// <summary>
/// Texts of the battle scene: one row per index the callers pass, {key, Chinese, English}.
/// </summary>
public static class LanguageThis
{
    /// <summary>
    /// The row order is the contract with callers: NewRecord is 0, GameOver is 1 and Teach_5_3 is
    /// 33. Inserting or removing a row shifts every later index.
    /// </summary>
    private static readonly string[,] table =
    {
        {"NewRecord", "新紀錄！", "New record!"},
        {"GameOver", "遊戲結束", "Game over"},
        {"SelectClassic", "經典模式\n只有一般癌細胞，撐過越多波越好", "Classic\nNormal cancer cells only.\nSurvive as many waves as you can."},
        {"SelectHard", "困難模式\n一般與治療癌細胞，撐過越多波越好", "Hard\nNormal and treatment cancer cells.\nSurvive as many waves as you can."},
        {"SelectHell", "地獄模式\n一般、治療與防禦癌細胞，撐過越多波越好", "Hell\nNormal, treatment and defense cancer cells.\nSurvive as many waves as you can."},
        {"StageVictory", "過關！", "Stage clear!"},
        {"EndlessHighestWave", "最高波數", "Best wave"},
        {"Teach_Title", "細胞屬性", "Cell colours"},
        {"Teach_Attack", "攻擊力", "Attack"},
        {"Teach_0_0", "遊戲說明", "How to play"},
        {"Teach_0_1", "從細胞拖過同色細胞，拖到癌細胞上\n每顆連到的細胞都會攻擊它\n連起盤面上所有同色細胞即為 Perfect：\n傷害加倍並獲得技能能量", "Drag from a cell through cells of its colour\nand end on a cancer cell: every linked cell hits it.\nLink every open cell of that colour for a Perfect:\ndouble damage and skill energy."},
        {"Teach_0_2", "敵方回合：\n治療癌細胞替所有癌細胞補 1% 血（至少 5）\n每三回合所有癌細胞分裂（各留 70% 血）\n防禦癌細胞擋住一種顏色，每回合更換\n癌細胞佔滿盤面即遊戲結束", "Enemy turn:\ntreatment cells heal every cancer cell 1% (at least 5),\nevery third round all cancer cells split (70% hp each),\ndefense cells block one colour, a new one each turn.\nA full board ends the game."},
        {"Teach_0_3", "每波或每關獲得金幣，可升級細胞（費用 = 等級）\n技能能量滿 20 可選一種顏色發動技能攻擊", "Each wave or stage gives gold: upgrade a cell for its level in gold.\nWith 20 skill energy, pick a colour for a skill attack."},
        {"Teach_1_0", "水細胞", "Water cell"},
        {"Teach_1_1", "經過木細胞會斷線", "Crossing Wood breaks the line"},
        {"Teach_1_2", "每顆水細胞讓目標多冰凍一回合", "Each water cell freezes the target one more round"},
        {"Teach_1_3", "冰凍的癌細胞不會治療也不會分裂", "Frozen cancer cells neither heal nor split"},
        {"Teach_1_4", "升級：攻擊力與冰凍回合上限提升", "Upgrade: more attack and ice rounds"},
        {"Teach_2_0", "火細胞", "Fire cell"},
        {"Teach_2_1", "經過水細胞會斷線", "Crossing Water breaks the line"},
        {"Teach_2_2", "每顆火細胞也灼燒目標周圍八格的癌細胞", "Each fire cell also burns the cancer cells\non the 8 points around the target"},
        {"Teach_2_3", "升級：攻擊力與灼燒傷害提升", "Upgrade: more attack and splash damage"},
        {"Teach_3_0", "木細胞", "Wood cell"},
        {"Teach_3_1", "經過火細胞會斷線", "Crossing Fire breaks the line"},
        {"Teach_3_2", "每顆木細胞再攻擊目標一次", "Each wood cell hits the target a second time"},
        {"Teach_3_3", "升級：攻擊力與追加傷害提升", "Upgrade: more attack and extra damage"},
        {"Teach_4_0", "光細胞", "Light cell"},
        {"Teach_4_1", "經過暗細胞會斷線", "Crossing Dark breaks the line"},
        {"Teach_4_2", "每顆光細胞也射擊目標同行同列的癌細胞", "Each light cell also hits the cancer cells\nin the target's row and column"},
        {"Teach_4_3", "升級：攻擊力與光束傷害提升", "Upgrade: more attack and ray damage"},
        {"Teach_5_0", "暗細胞", "Dark cell"},
        {"Teach_5_1", "光細胞是屏障，穿越次數用完就斷線", "Light cells are barriers:\nwith no crossings left the line breaks"},
        {"Teach_5_2", "暗細胞的連線可以穿過光細胞屏障", "A dark line can cross Light cells"},
        {"Teach_5_3", "升級：攻擊力與穿越次數提升", "Upgrade: more attack and crossings"},
    };

    // tag names the row for the reader; index picks it.
    public static void SetLanguageText(Text text, string tag, int index)
    {
        // Column 0 holds the key, so the language value is offset by one: value 0 reads column 1,
        // the Chinese text, and value 1 reads column 2, the English text. A value of 2 or more is
        // past the last column and throws.
        text.text = table[index, 1 + (int)K_ClientData.instance.language];
    }
}
