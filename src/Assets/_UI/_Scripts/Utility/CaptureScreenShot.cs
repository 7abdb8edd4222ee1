/*
 * Empty component with no fields or methods; adding it changes nothing.
 */
using UnityEngine;

public class CaptureScreenShot : MonoBehaviour
{
}
