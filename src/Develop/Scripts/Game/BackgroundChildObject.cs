using UnityEngine;

/// <summary>
/// 背景子オブジェクト.
/// </summary>
public class BackgroundChildObject : MonoBehaviourObject
{
    /// <summary>
    /// 領域オブジェクトか.
    /// </summary>
    [SerializeField]
    private bool isAreaObject = true;

    /// <summary>
    /// 横幅.
    /// </summary>
    [SerializeField]
    private float width = 1.0f;

    /// <summary>
    /// 高さ.
    /// </summary>
    [SerializeField]
    private float height = 1.0f;

    /// <summary>
    /// オフセット.
    /// </summary>
    [SerializeField]
    private Vector2 offset = Vector2.zero;

    /// <summary>
    /// 領域オブジェクトかを取得する.
    /// </summary>
    public bool IsAreaObject
    {
        get
        {
            return isAreaObject;
        }
    }

    /// <summary>
    /// 判定領域を取得する.
    /// </summary>
    public Rect BoundRect
    {
        get
        {
            // The rect is width by height, centred at _position plus offset; e.g. position (2,3),
            // offset (0,0.5) and size 1x1 give x 1.5..2.5 and y 3..4.
            Rect ret = new Rect(0, 0, width, height);
            ret.center = _position;
            ret.center += offset;
            return ret;
        }
    }

    /// <summary>
    /// 横幅を取得する.
    /// </summary>
    public float Width
    {
        get
        {
            return width;
        }
    }

    /// <summary>
    /// 高さを取得する.
    /// </summary>
    public float Height
    {
        get
        {
            return height;
        }
    }

    /// <summary>
    /// 有効.
    /// </summary>
    private void OnEnable()
    {
        // Registration follows the active state, so each enable reparents this under the stage and
        // relists it.
        MonoSingletonNoCreate<BackGroundManager>.Instance.PlayChild(this);
    }

    /// <summary>
    /// 無効.
    /// </summary>
    private void OnDisable()
    {
        // Disabling removes it from placement checks at once.
        MonoSingletonNoCreate<BackGroundManager>.Instance.StopChild(this);
    }

}
