/*
 * Deactivates its object once at Awake when width over height is above deactiveRatio
 * (isLargeDeactive) or below it otherwise; e.g. 1080x1920 gives 0.5625, below 0.565.
 */
using UnityEngine;

public class AutoDeactiveFromScreenRatio : MonoBehaviour
{
    [SerializeField]
    private bool isLargeDeactive = false;

    [SerializeField]
    private float deactiveRatio = 0.565f;

    private void Awake()
    {
        float ratio = (float)Screen.width / (float)Screen.height;

        if((isLargeDeactive && ratio > deactiveRatio) || (!isLargeDeactive && ratio < deactiveRatio))
        {
            gameObject.SetActive(false);
        }
    }
}
