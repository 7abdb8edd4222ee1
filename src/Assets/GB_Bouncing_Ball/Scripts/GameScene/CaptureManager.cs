/*
 * Makes screenshots for sharing. Capture renders the game camera, the UI camera and optionally the
 * logo camera one at a time into 1024x1024 render textures. It crops each render to a centered
 * 576x1024 texture and blends the layers in order into one texture. CaptureAndSaveFile instead has
 * the engine write a screen capture to a file and reports its path through a callback, with
 * m_isSaving blocking new requests for a while. PlayScore and StopScore show or hide the score
 * object, and ShowLogo switches the logo camera between drawing to the screen and drawing to an
 * offscreen texture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Rendering;

public class CaptureManager : MonoSingletonNoCreate<CaptureManager>
{
    [SerializeField]
    private Camera gameCamera = null;
    [SerializeField]
    private Camera uiCamera = null;
    [SerializeField]
    private Camera logoCamera = null;
    [SerializeField]
    private GameObject objScore = null;
    [SerializeField]
    private TextMesh[] textScores = null;
    /// <summary>
    /// True from the start of a screenshot save until five real-time seconds after its path is
    /// reported.
    /// </summary>
    private bool m_isSaving = false;

    void OnEnable()
    {        
        // Gives the logo camera an offscreen target, so it does not draw to the screen until
        // ShowLogo(true).
        logoCamera.targetTexture = new RenderTexture(1024, 1024, 24);
        objScore.SetActive(false);
    }

    [ContextMenu("Capture")]
    private void TestCaptureAndSaveFile()
    {
    }

    public void CaptureAndSaveFile(Action<string> eventComplete)
    {
        if(!m_isSaving)
        {
            StartCoroutine(SaveScreenshot(eventComplete));
        }
        else
        {
            // While a save is still running, the callback gets an empty path straight away instead
            // of a second capture starting.
            Utility.SafeInvoke(eventComplete, string.Empty);
        }
    }

    public Texture2D CaptureGameAndUI()
    {
        // ReadPixels copies from the active render target, so this reflects the finished screen
        // only when called after rendering, such as at the end of a frame.
        var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
        texture.ReadPixels(new Rect(0.0f, 0.0f, Screen.width, Screen.height), 0, 0);
        texture.Apply();
        return texture;
    }

    public Texture2D CaptureGame()
    {
        return MakeCaptureTexture(gameCamera);
    }

    public Texture2D CaptureUI()
    {
        // These messages are sent through UIRoot.Broadcast before rendering, so the UI camera
        // draws with current draw calls.
        UIRoot.Broadcast("RebuildAllDrawCalls");
        UIRoot.Broadcast("Update");
        UIRoot.Broadcast("LateUpdate");

        return MakeCaptureTexture(uiCamera);
    }

    public void ShowLogo(bool isShow)
    {
        if(isShow)
        {
            // Releasing the render texture sends the logo camera's output to the screen.
            var rt = logoCamera.targetTexture;
            logoCamera.targetTexture = null;

            if(rt != null)
            {
                Destroy(rt);
            }
        }
        else
        {
            logoCamera.targetTexture = new RenderTexture(1024, 1024, 24);
        }        
    }

    public Texture2D CaptureLogo()
    {
        return MakeCaptureTexture(logoCamera);
    }
    public Texture2D MergeTexture(Texture2D[] texs)
    {

        // An empty array gives null, and a single texture is returned itself, not a copy; Capture
        // relies on this to avoid destroying its result.
        var texCount = texs.Length;
        if (texCount == 0)
        {
            return null;
        }

        if (texCount == 1)
        {
            return texs[0];
        }

        // Later layers are blended over the first in array order, and every texture must have the
        // same pixel count as the first.
        var texColors = texs[0].GetPixels();
        for (var i = 1; i < texCount; ++i)
        {
            var temp = texs[i].GetPixels();
            for (int j = 0, c = temp.Length; j < c; ++j)
            {
                var a = temp[j].a;
                // This is an over blend using the upper layer's alpha: a base red of 1 under a red
                // of 0 with alpha 0.25 gives 0.75. The base alpha is kept unchanged.
                texColors[j].r = texColors[j].r * (1.0f - temp[j].a) + temp[j].r * a;
                texColors[j].g = texColors[j].g * (1.0f - temp[j].a) + temp[j].g * a;
                texColors[j].b = texColors[j].b * (1.0f - temp[j].a) + temp[j].b * a;
            }
        }

        // The result takes the first texture's size and format.
        var texture = new Texture2D(texs[0].width, texs[0].height, texs[0].format, false);
        texture.SetPixels(texColors);
        texture.Apply();
        return texture;
    }

    public Texture2D Capture(bool isUseLogo = true)
    {
        var texs = new List<Texture2D>();
        // Order matters: the UI is blended over the game, and the logo over both.
        texs.Add(CaptureGame());
        texs.Add(CaptureUI());
        if(isUseLogo)
        {
            texs.Add(CaptureLogo());
        }

        var tex = MergeTexture(texs.ToArray());
        // Destroys each source texture except the one returned.
        foreach (var t in texs)
        {
            if (t != tex) Destroy(t);
        }

        return tex;
    }

    public void PlayScore(int score)
    {
        objScore.SetActive(true);
        foreach(var ts in textScores)
        {
            ts.text = score.ToString();
        }
    }

    public void StopScore()
    {
        objScore.SetActive(false);
    }
    
    private Texture2D MakeCaptureTexture(Camera cam)
    {
        var rt = cam.targetTexture;

        // Each capture renders into a fresh 1024x1024 render texture with a clear background, so
        // areas the camera leaves empty stay transparent for blending.
        var temp = new RenderTexture(1024, 1024, 24, RenderTextureFormat.ARGB32);

        //렌더텍스쳐를 카메라에 설정해 렌더텍스쳐에 씬을 카메라로 찍을 수 있게 함
        cam.backgroundColor = Color.clear;
        cam.targetTexture = temp;

        //캡쳐되는 텍스쳐
        var tex = new Texture2D(576, 1024, TextureFormat.ARGB32, false);

        cam.Render();

        RenderTexture.active = temp; //Texture2D.ReadPixels는 activeRenderTexture에서 읽기 때문에 활성화해줌
        // The crop starts at x 224 because (1024 - 576) / 2 = 224, which centers the 576-wide
        // strip.
        tex.ReadPixels(new Rect(224, 0, 576, 1024), 0, 0); // 캡쳐하려는 영역 설정하고 읽기
        tex.Apply();

        //원상복구
        RenderTexture.active = null;
        // With no previous target, the camera goes back to the screen and the temporary texture is
        // freed; otherwise the previous target is destroyed and the camera keeps the new one.
        if(rt == null)
        {
            cam.targetTexture = null;
            Destroy(temp);
        }
        else
        {
            Destroy(rt);
        }

        return tex;
    }

    private IEnumerator WaitAndCaptureAndSaveFile(bool isUseLogo, Action<string> eventComplete)
    {
        // Waits until the frame has been rendered before reading pixels.
        yield return new WaitForEndOfFrame();

        var tex = Capture(isUseLogo);
        // The file goes in the temporary cache folder, named from Utility.CurrentUtcTime.
        var path = Application.temporaryCachePath + "/" + Utility.CurrentUtcTime() + ".png";
        File.WriteAllBytes(path, tex.EncodeToPNG());
        Destroy(tex);
        Utility.SafeInvoke(eventComplete, path);
    }

    private IEnumerator SaveScreenshot(Action<string> eventEnd)
    {
        m_isSaving = true;
        var fileName = string.Format("share{0}.png", Utility.CurrentUtcTime());
        var path = Application.persistentDataPath + "/" + fileName;
        // The engine is given only the file name, while the path reported to the caller is built
        // under persistentDataPath.
        Application.CaptureScreenshot(fileName);
        
        // On Android the coroutine checks through java.io.File every half second of real time, and
        // continues only once the file exists.
        if(Application.platform == RuntimePlatform.Android)
        {
            while(true)
            {
                using (var fileObject = new AndroidJavaObject("java.io.File", path))
                {
                    if(fileObject.Call<bool>("exists"))
                    {
                        break;
                    }
                }

                yield return new WaitForSecondsRealtime(0.5f);
            }
        }

        yield return 0;

        Utility.SafeInvoke(eventEnd, path);

        // The flag stays set five real-time seconds past the callback, so requests in that window
        // get an empty path.
        yield return new WaitForSecondsRealtime(5f);
        m_isSaving = false;
    }

    public bool IsCapturing
    {
        get
        {
            return m_isSaving;
        }
    }
}
