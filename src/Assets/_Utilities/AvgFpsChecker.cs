/*
 * Measures frame rate as timeScale over deltaTime, averages it within each whole second of
 * Time.time, and keeps a running mean of those per-second values, restarting whenever the
 * component is enabled.
 */
using UnityEngine;
using System.Collections;

public class AvgFpsChecker : MonoBehaviour
{
    float m_avgFps = 0.0f;

    void OnEnable()
    {
        StartCoroutine(FPS());
    }

    IEnumerator FPS()
    {
        float fps = 0f;
        float accum = 0f;
        int   frames = 0;
        int   lastUpdateTime = 0;
        int   checkCount = 0;
        m_avgFps = 0.0f;

        while (true)
        {
            accum += Time.timeScale / Time.deltaTime;
            ++frames;

            if (lastUpdateTime != (int)Time.time)
            {
                fps = accum / frames;
                accum = 0f;
                frames = 0;
                lastUpdateTime = (int)Time.time;

                if (fps > 0.0f)
                {
                    // Incremental mean: seconds at 60 then 30 give 45; seconds measuring 0 are
                    // left out.
                    m_avgFps = (m_avgFps * checkCount + fps) / (checkCount + 1);
                    ++checkCount;
                }
            }
            yield return null;
        }
    }

    public float LastAvgFps
    {
        get { return m_avgFps; }
    }
}
