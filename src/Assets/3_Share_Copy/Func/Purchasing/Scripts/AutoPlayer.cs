/*
 * Exposes a read-only auto-play flag backed by a private field.
 */
using UnityEngine;

public class AutoPlayer : MonoBehaviour
{
    bool m_isPlay;

    public bool IsAutoPlay
    {
        get { return m_isPlay; }
    }
}
