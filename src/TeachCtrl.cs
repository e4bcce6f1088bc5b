/*
 * Runs a paged tutorial that opens by itself at Start until client data marks it as seen. Page
 * buttons step through the pages, and stepping past the last page closes it, records it as seen
 * and restores the banner. Each page turn shows one page object. It then lays out a shared pool of
 * Text components from that page's row of mTeachTextData, setting localized text, position, font
 * size and alignment, and turns off unused texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeachCtrl : MonoBehaviour
{
    public GameObject teachPanel;
    /// <summary>
    /// Page objects, indexed in the same order as the rows of mTeachTextData.
    /// </summary>
    public GameObject[] teachPage;
    /// <summary>
    /// A shared pool reused on every page. Entries past the current row's length are disabled.
    /// </summary>
    public Text[] teachTexts;
    /// <summary>
    /// Index of the visible page, kept at zero or above by OnTeachPageBtn.
    /// </summary>
    private int teachPageIndex;

    /// <summary>
    /// One row per page, with columns for localization tag, text index, anchored x and y, font size
    /// and alignment. UpdateText indexes this by teachPageIndex, so there must be at least as many
    /// rows as teachPage entries. Entries beyond the size of the teachTexts pool are never shown.
    /// </summary>
    private readonly TeachTextData[][] mTeachTextData = new TeachTextData[][]
    {
    #region TEACH_PAGE_0
    // TEACH_PAGE_0
        new TeachTextData[]
        {
            new TeachTextData("Teach_0_0",      9,      0,      620,    60,     TeachAlignment.Mid),
            new TeachTextData("Teach_0_1",      10,     0,      510,    40,     TeachAlignment.Mid),
            new TeachTextData("Teach_0_2",      11,     380,    360,    40,     TeachAlignment.Right),
            new TeachTextData("Teach_0_3",      12,     -400,   -670,   40,     TeachAlignment.Left)
        },
    #endregion
    #region TEACH_PAGE_1
    // TEACH_PAGE_1
        new TeachTextData[]
        {
            new TeachTextData("Teach_Title",    7,      0,      620,    60,     TeachAlignment.Mid),
            new TeachTextData("Teach_Attack",   8,      -190,   -600,   35,     TeachAlignment.Left),
            new TeachTextData("Teach_1_0",      13,     -135,   480,    45,     TeachAlignment.Right),
            new TeachTextData("Teach_1_1",      14,     290,    515,    40,     TeachAlignment.Right),
            new TeachTextData("Teach_1_2",      15,     0,      235,    45,     TeachAlignment.Mid),
            new TeachTextData("Teach_1_3",      16,     0,      -380,   50,     TeachAlignment.Mid),
            new TeachTextData("Teach_1_4",      17,     -190,   -648,   35,     TeachAlignment.Left),
        },
    #endregion
    #region TEACH_PAGE_2
    // TEACH_PAGE_2
        new TeachTextData[]
        {
            new TeachTextData("Teach_Title",    7,      0,      620,    60,     TeachAlignment.Mid),
            new TeachTextData("Teach_Attack",   8,      -15,    -600,   35,     TeachAlignment.Left),
            new TeachTextData("Teach_2_0",      18,     -135,   480,    45,     TeachAlignment.Right),
            new TeachTextData("Teach_2_1",      19,     290,    515,    40,     TeachAlignment.Right),
            new TeachTextData("Teach_2_2",      20,     0,      250,    45,     TeachAlignment.Mid),
            new TeachTextData("Teach_2_3",      21,     -15,    -648,   35,     TeachAlignment.Left),
        },
    #endregion
    #region TEACH_PAGE_3
    // TEACH_PAGE_3
        new TeachTextData[]
        {
            new TeachTextData("Teach_Title",    7,      0,      620,    60,     TeachAlignment.Mid),
            new TeachTextData("Teach_Attack",   8,      160,    -600,   35,     TeachAlignment.Left),
            new TeachTextData("Teach_3_0",      22,     -135,   480,    45,     TeachAlignment.Right),
            new TeachTextData("Teach_3_1",      23,     290,    515,    40,     TeachAlignment.Right),
            new TeachTextData("Teach_3_2",      24,     0,      235,    45,     TeachAlignment.Mid),
            new TeachTextData("Teach_3_3",      25,     160,    -648,   35,     TeachAlignment.Left),
        },
    #endregion
    #region TEACH_PAGE_4
    // TEACH_PAGE_4
        new TeachTextData[]
        {
            new TeachTextData("Teach_Title",    7,      0,      620,    60,     TeachAlignment.Mid),
            new TeachTextData("Teach_Attack",   8,      5,      -600,   35,     TeachAlignment.Right),
            new TeachTextData("Teach_4_0",      26,     -135,   480,    45,     TeachAlignment.Right),
            new TeachTextData("Teach_4_1",      27,     290,    515,    40,     TeachAlignment.Right),
            new TeachTextData("Teach_4_2",      28,     0,      235,    45,     TeachAlignment.Mid),
            new TeachTextData("Teach_4_3",      29,     5,      -648,   35,     TeachAlignment.Right),
        },
    #endregion
    #region TEACH_PAGE_5
    // TEACH_PAGE_5
        new TeachTextData[]
        {
            new TeachTextData("Teach_Title",    7,      0,      620,    60,     TeachAlignment.Mid),
            new TeachTextData("Teach_Attack",   8,      180,    -600,   35,     TeachAlignment.Right),
            new TeachTextData("Teach_5_0",      30,     -135,   480,    45,     TeachAlignment.Right),
            new TeachTextData("Teach_5_1",      31,     290,    515,    40,     TeachAlignment.Right),
            new TeachTextData("Teach_5_2",      32,     0,      235,    45,     TeachAlignment.Mid),
            new TeachTextData("Teach_5_3",      33,     180,    -648,   35,     TeachAlignment.Right),
        },
    #endregion
    };

    private void Start()
    {
        // Auto-opens only while the seen flag is false; OnTeachPageBtn sets it when the last page
        // is passed.
        if (!K_ClientData.instance.isTeach)
            OpenTeach();
    }

    public void OpenTeach()
    {
        // The banner is hidden for the whole tutorial and shown again when it closes.
        K_AdmobCtrl.instance.HideBanner();
        // Always restarts from the first page, even when reopened from settings.
        teachPageIndex = 0;
        UpdateTeachPage();
        teachPanel.SetActive(true);
    }

    public void OnTeachPageBtn(int value)
    {
        // With 6 pages, stepping +1 from index 5 gives 6, which closes the tutorial. Stepping −1
        // from 0 is clamped back to 0 with no refresh and no sound.
        teachPageIndex += value;
        if (teachPageIndex >= teachPage.Length)
        {
            K_AdmobCtrl.instance.ShowBanner();
            K_ClientData.instance.SetTeach(true);
            teachPanel.SetActive(false);
            K_AudioManager.Play(eAudio.OtherBtn);
        }
        else if (teachPageIndex < 0) teachPageIndex = 0;
        else
        {
            UpdateTeachPage();
            K_AudioManager.Play(eAudio.OtherBtn);
        }
    }

    /// <summary>
    /// Activates only the current page object, then re-lays out the text pool for it.
    /// </summary>
    private void UpdateTeachPage()
    {
        for (int i = 0; i < teachPage.Length; i++)
        {
            teachPage[i].SetActive(i == teachPageIndex);
        }
        UpdateText();
    }

    private void UpdateText()
    {
        TeachTextData[] pageTextData = mTeachTextData[teachPageIndex];

        for (int i = 0; i < teachTexts.Length; i++)
        {
            if (i < pageTextData.Length)
            {
                Text _text = teachTexts[i];
                _text.enabled = true;
                TeachTextData _td = pageTextData[i];
                // The tag and index select the localized string for this slot.
                LanguageThis.SetLanguageText(_text, _td.tag, _td.index);
                _text.fontSize = _td.size;
                // Position is relative to the text's anchor, using the row's x and y.
                _text.rectTransform.anchoredPosition = new Vector2(_td.x, _td.y);
                // Only horizontal alignment varies; vertical is always middle.
                switch (_td.alignment)
                {
                    case TeachAlignment.Left:
                        _text.alignment = TextAnchor.MiddleLeft;
                        break;
                    case TeachAlignment.Mid:
                        _text.alignment = TextAnchor.MiddleCenter;
                        break;
                    case TeachAlignment.Right:
                        _text.alignment = TextAnchor.MiddleRight;
                        break;
                }
            }
            else teachTexts[i].enabled = false;
        }
    }
}

/// <summary>
/// One tutorial text slot: localization tag and index, anchored position, font size and horizontal
/// alignment.
/// </summary>
public struct TeachTextData
{
    public string tag;
    public int index;
    public float x, y;
    public int size;
    public TeachAlignment alignment;

    public TeachTextData(string tag, int index, float x, float y, int size, TeachAlignment alignment)
    {
        this.tag = tag;
        this.index = index;
        this.x = x;
        this.y = y;
        this.size = size;
        this.alignment = alignment;
    }
}

/// <summary>
/// Horizontal alignment for a tutorial text; UpdateText maps each value to the middle-row
/// TextAnchor.
/// </summary>
public enum TeachAlignment
{
    Left,
    Mid,
    Right,
}
