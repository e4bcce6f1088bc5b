/*
 * Controls one bead on the board: placing it, moving it to a new point, and switching its look and
 * colliders between the idle, enemy, friend, attack and closed states. SetCell places and shows
 * the bead, and Select marks it as linked. SetStatus drives the animator and colliders. Reset
 * clears the linked and closed flags before returning the bead to Idle. Attack and Close lock the
 * bead, so later SetStatus calls are ignored until Reset or SetCell.
 */
using UnityEngine;
using System.Collections;

public class CellCtrl : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer friendSpriteRenderer;
    public GameObject enemy, friend, selectEffect;
    public CircleCollider2D enemyCC2D;
    public Animator anim;
    public BoxCollider2D boxCollider2D;
    public int pointIndex = 0;
    public bool isLink = false;
    public bool isClose = false;

    public Transform pointTrans;
    private CellAttributes _CellAttributes;
    /// <summary>
    /// Holds the previous status, which the Idle case reads to decide whether to end an enemy or
    /// friend animation or to play Idle directly.
    /// </summary>
    private BeadStatus mCellStatus;
    private Coroutine mUpdatePointCoroutine;

    public CellAttributes cellAttributes { get => _CellAttributes; set => _CellAttributes = value; }

    public void SetCell(int index, Transform point, Sprite sprite, CellAttributes value)
    {
        pointIndex = index;
        isClose = false;
        isLink = false;
        pointTrans = point;
        transform.position = pointTrans.position;

        spriteRenderer.sprite = sprite;
        cellAttributes = value;
        boxCollider2D.enabled = true;
        spriteRenderer.sortingOrder = 2;
        gameObject.SetActive(true);
        anim.Play("Appear");
    }
    /// <summary>
    /// This overload places the bead at a free position and leaves pointIndex and pointTrans as
    /// they were.
    /// </summary>
    public void SetCell(Vector3 pos, Sprite sprite, CellAttributes value)
    {
        isClose = false;
        isLink = false;
        transform.position = pos;

        spriteRenderer.sprite = sprite;
        cellAttributes = value;
        boxCollider2D.enabled = true;
        spriteRenderer.sortingOrder = 2;
        gameObject.SetActive(true);
        anim.Play("Appear");
    }
    public void Reset()
    {
        isClose = false;
        isLink = false;
        // isClose is cleared first, otherwise SetStatus would return without reaching Idle.
        SetStatus(BeadStatus.Idle);
    }
    /// <summary>
    /// 切換狀態
    /// </summary>
    public void SetStatus(BeadStatus value)
    {
        // A bead locked by Attack or Close ignores every change, Idle included.
        if (isClose == true) return;

        switch (value)
        {
            case BeadStatus.Idle:
                switch (mCellStatus)
                {
                    case BeadStatus.Enemy:
                        // Coming from Enemy or Friend, only the End bool is set. The Idle state is
                        // played directly only when the bead was already Idle.
                        anim.SetBool("End", true);
                        break;
                    case BeadStatus.Friend:
                        anim.SetBool("End", true);
                        break;
                    case BeadStatus.Idle:
                        anim.Play("Idle");
                        break;
                }
                selectEffect.SetActive(false);
                boxCollider2D.enabled = true;
                break;

            case BeadStatus.Enemy:
                anim.SetBool("End", false);
                anim.Play("Enemy_Start");
                enemy.SetActive(true);
                friend.SetActive(false);
                // The box collider is off in every state except Idle, and only Idle or SetCell
                // switches it back on.
                boxCollider2D.enabled = false;
                enemyCC2D.enabled = true;
                break;

            case BeadStatus.Friend:
                anim.SetBool("End", false);
                anim.Play("Friend_Start");
                enemy.SetActive(false);
                friend.SetActive(true);
                boxCollider2D.enabled = false;
                break;

            case BeadStatus.Attack:
                anim.Play("Attack");
                // Sorting order 3 draws the attacking bead above the others at order 2, and
                // SetCell restores 2.
                spriteRenderer.sortingOrder = 3;
                isClose = true;
                enemy.SetActive(false);
                friend.SetActive(true);
                selectEffect.gameObject.SetActive(false);
                boxCollider2D.enabled = false;
                break;

            case BeadStatus.Close:
                anim.Play("Close");
                isClose = true;
                boxCollider2D.enabled = false;
                enemy.SetActive(false);
                friend.SetActive(false);
                break;
        }
        this.mCellStatus = value;
    }
    /// <summary>
    /// 外部呼叫癌細胞
    /// </summary>
    public void SetFriend(Sprite sprite)
    {
        friendSpriteRenderer.sprite = sprite;
        SetStatus(BeadStatus.Friend);
    }
    /// <summary>
    /// 更新對應點
    /// </summary>
    public void UpdatePoint(int index, Transform point)
    {
        pointIndex = index;
        pointTrans = point;
        // A new point stops the move toward the old one, so only one move runs at a time.
        if (mUpdatePointCoroutine != null)
        {
            StopCoroutine(mUpdatePointCoroutine);
        }
        mUpdatePointCoroutine = StartCoroutine(IE_UpdatePoint());
    }
    IEnumerator IE_UpdatePoint()
    {
        // Vector3.MoveTowards lands exactly on the target, so the loop ends. At 3 units per
        // second, a point 1.5 units away is reached in about half a second. The target position is
        // reread every frame.
        while (transform.position != pointTrans.position)
        {
            transform.position = Vector3.MoveTowards(transform.position, pointTrans.position, Time.deltaTime * 3);
            yield return null;
        }
    }
    public void Select()
    {
        // Reset or SetCell clears isLink, and the Idle state hides the select effect.
        isLink = true;
        selectEffect.SetActive(true);
    }
}

public enum CellAttributes
{
    /// <summary>
    /// Water is the zero value, which CancerCellDefense checks before taking ice rounds.
    /// </summary>
    Water,
    Fire,
    Wood,
    Light,
    Dark,
}

public enum BeadStatus
{
    Idle,
    Enemy,
    Friend,
    Attack,
    Close,
}
