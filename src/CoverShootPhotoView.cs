/*
 * Takes a cover photo from a camera, keeps it, and animates its thumbnail into place. TakeShoot
 * captures synchronously: it dispatches true, renders a texture at a fixed aspect, registers it in
 * CoverShootData under this view's photo ID, shows it as the sprite, writes a PNG to the temporary
 * cache and dispatches false. It then runs DelayMove, which pops the image at the screen centre
 * and spins it back to its slot. This view destroys the texture in OnDestroy.
 */
using ZenmeNia;
using Game;
using TabTale;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class CoverShootPhotoView : GameView
{
    [SerializeField]
    CoverPhotoID m_PhotoID;

    [SerializeField]
    GameObject m_Selected;

    [SerializeField]
    private Image m_Photo;

    private TallenorMainController m_MainControl { set; get; }

    private Texture2D m_ShotTexture;

    [Inject]
    public CSCoverShowSingal m_CoverShowSingal { set; get; }

    public Image Photo
    {
        get { return m_Photo; }
    }

    private string m_SavePath;

    public string SavePath
    {
        get
        {
            return m_SavePath;
        }

        set
        {
            m_SavePath = value;
        }
    }

    public CoverPhotoID PhotoID
    {
        get
        {
            return m_PhotoID;
        }
    }

    protected override void Start()
    {
        base.Start();
        m_MainControl = TallenorMainController.Instance;
    }

    public IEnumerator TakeShoot()
    {
        CaptureScreenshot();
        yield return StartCoroutine(DelayMove());
    }

    private void CaptureScreenshot()
    {
        m_CoverShowSingal.Dispatch(true);
        float ratio = 0.877551f;
        m_ShotTexture = GetScreenShotWithRatio(ratio, null, TextureFormat.RGB24);
        // Dictionary.Add throws if this photo ID already has an entry. A second capture on the
        // same view therefore stops here, before the sprite or the file is updated.
        CoverShootData.Instance.PlayerPhotoDict.Add(m_PhotoID, m_ShotTexture);

        m_Photo.sprite = CCTool.TextureToSprite(m_ShotTexture);
        byte[] datas = m_ShotTexture.EncodeToPNG();
        // The file name is stamped with CCTool.GetTime, and the path is exposed through SavePath.
        string filePath = string.Format("{0}/shot_{1}.png", Application.temporaryCachePath, CCTool.GetTime());
        File.WriteAllBytes(filePath, datas);

        m_SavePath = filePath;

        datas = null;

        m_CoverShowSingal.Dispatch(false);
    }

    IEnumerator DelayMove()
    {
        m_MainControl.TouchEnable = false;
        // The photo starts at the screen centre, converted through the UI camera. The moveLocal to
        // zero below brings it back to its parent's origin.
        m_Photo.transform.position = TallenorMainController.UICamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        m_Photo.transform.localScale = Vector3.one * 1f;
        m_Photo.gameObject.SetActive(true);
        LeanTween.scale(m_Photo.gameObject, Vector3.one * 1.2f, 0.3f);
        yield return new WaitForSeconds(0.3f);

        LeanTween.scale(m_Photo.gameObject, Vector3.one * 1f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        TallenorAudio.PlaySound("contest/camera_picture_fly_up");
        LeanTween.moveLocal(m_Photo.gameObject, Vector3.zero, 0.5f);
        LeanTween.scale(m_Photo.gameObject, Vector3.one * 0.3f, 0.5f);
        // Two quarter-second turns, to 180 and then 360 degrees, make one full spin during the 0.5
        // second move and shrink.
        LeanTween.rotateLocal(m_Photo.gameObject, Vector3.forward * 180f, 0.25f);
        yield return new WaitForSeconds(0.25f);
        LeanTween.rotateLocal(m_Photo.gameObject, Vector3.forward * 360f, 0.25f);
        yield return new WaitForSeconds(0.25f);

        GetComponentInChildren<ParticleSystem>().Play();
        m_MainControl.TouchEnable = false;


        SetSelectedEnable(true);
    }

    public void SetSelectedEnable(bool enable)
    {
        m_Selected.SetActive(enable);

    }

    /// <summary>
    /// ratio is width over height. For a 1920x1080 screen, curRatio is 1.78, which is above
    /// 0.877551, so the width becomes (int)(1080*0.877551) = 947 and the height stays 1080. A
    /// narrower screen keeps its width and gets height = width / ratio.
    /// </summary>
    public static Texture2D GetScreenShotWithRatio(float ratio, Camera pCamera = null, TextureFormat pTextureFormat = TextureFormat.RGB24)
    {
        if (pCamera == null)
        {
            pCamera = Camera.main;
        }

        float curRatio = (float)Screen.width / Screen.height;
        bool is_w = curRatio > ratio;

        int shotWidth = Screen.width;
        int shotHeight = Screen.height;
        if (is_w)
        {
            shotWidth = (int)(shotHeight * ratio);
        }
        else
        {
            shotHeight = (int)(shotWidth / ratio);
        }

        var tex = new Texture2D(shotWidth, shotHeight, pTextureFormat, false);
        RenderTexture renderTexture = new RenderTexture(shotWidth, shotHeight, 24);
        // The camera renders straight into a target of the computed size rather than having the
        // screen cut afterwards.
        pCamera.targetTexture = renderTexture;
        pCamera.Render();
        RenderTexture.active = renderTexture;
        tex.ReadPixels(new Rect(0, 0, shotWidth, shotHeight), 0, 0);

        // Both targets are cleared before the render texture is released and destroyed, so neither
        // the camera nor RenderTexture.active keeps pointing at it.
        pCamera.targetTexture = null;
        RenderTexture.active = null;
        renderTexture.Release();
        Destroy(renderTexture);
        // Apply uploads the pixels read into the texture so the sprite shows them.
        tex.Apply();

        return tex;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_Photo.sprite = null;
        if (m_ShotTexture != null)
        {
            Destroy(m_ShotTexture);
            m_ShotTexture = null;
        }
        ClearImage();
    }

    public void ClearImage()
    {
        m_Photo.sprite = null;
        m_Photo.gameObject.SetActive(false);
    }
}
