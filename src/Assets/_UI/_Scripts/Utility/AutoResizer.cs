/*
 * Rescales its object uniformly whenever the screen size changes, by how height over width
 * compares with 720/1280, starting from the scale it had when first read. Growth happens only with
 * isSizeUp and shrinking only with isSizeDown; otherwise the factor stays 1.
 */
using UnityEngine;

public class AutoResizer : MonoBehaviourObject
{
    public const float DEFAULT_SCREEN_WIDTH = 1280f;
    public const float DEFAULT_SCREEN_HEIGHT = 720f;

    public bool isSizeUp = false;
    public bool isSizeDown = false;
    int m_screenWidth = 0;
    int m_screenHeight = 0;
    Vector3 m_defaultScale = Vector3.zero;

    #region Unity Callback
    void Update()
    {
        if (Screen.width <= 0 || Screen.height <= 0)
            return;

        // The stored size starts at zero, so the first frame with a real screen size always
        // resizes.
        if (m_screenWidth == Screen.width && m_screenHeight == Screen.height)
            return;

        UpdateSize();
        m_screenWidth = Screen.width;
        m_screenHeight = Screen.height;
    }
    #endregion

    #region Private Method
    void UpdateSize()
    {
        float aspsectRatio = (float) Screen.height / (float) Screen.width;
        float standardAspectRatio = DEFAULT_SCREEN_HEIGHT / DEFAULT_SCREEN_WIDTH;
        // Example: 1280x960 gives 0.75 / 0.5625 = 1.333, while 1920x720 gives 0.667.
        float sizeScaleFactor = aspsectRatio / standardAspectRatio;

        if (sizeScaleFactor > 1.0f && !isSizeUp)
            sizeScaleFactor = 1.0f;

        if (sizeScaleFactor < 1.0f && !isSizeDown)
            sizeScaleFactor = 1.0f;

        Vector3 scale = DefaultScale;
        scale.x *= sizeScaleFactor;
        scale.y *= sizeScaleFactor;
        scale.z *= sizeScaleFactor;
        _transform.localScale = scale;
    }
    #endregion

    #region Property
    Vector3 DefaultScale
    {
        get
        {
            // A zero scale counts as unset, so the first read captures the current localScale as
            // the base for every later resize.
            if (m_defaultScale == Vector3.zero)
                m_defaultScale = _transform.localScale;

            return m_defaultScale;
        }
    }
    #endregion
}
