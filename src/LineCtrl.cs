/*
 * Stretches a line sprite upward from its pivot, keeping its trigger collider the same length, and
 * reports each collider it touches to GameController.
 */
using UnityEngine;

public class LineCtrl : MonoBehaviour {
    public SpriteRenderer spriteRenderer;
    public BoxCollider2D boxCollider;
    public void SetLineSize(float size)
    {
        // Input is scaled by 5. For example, 2 gives a height of 10 with the collider centred at
        // 5, so it spans 0 to 10 from the pivot.
        size *= 5;
        spriteRenderer.size = new Vector2(2.56f, size);
        boxCollider.offset = new Vector2(0, size * 0.5f);
        boxCollider.size = new Vector2(0.5f, size);
    }

    public void SetStart(Vector3 pos)
    {
        SetLineSize(0);
        transform.position = pos;
        gameObject.SetActive(true);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        GameController.instance.InspectDraw(other.transform);
    }
}
