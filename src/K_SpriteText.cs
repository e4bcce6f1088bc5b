using UnityEngine;

/// <summary>
/// Shows a number as digit sprites, one renderer per digit; unused renderers are hidden.
/// </summary>
public class K_SpriteText : MonoBehaviour
{
    public Sprite[] numberSprite;
    public SpriteRenderer[] digit;

    public void SetText(int value)
    {
        string text = value.ToString();
        for (int i = 0; i < digit.Length; i++)
        {
            if (i < text.Length)
            {
                digit[i].sprite = numberSprite[text[i] - '0'];
            }
            digit[i].gameObject.SetActive(i < text.Length);
        }
    }
}
