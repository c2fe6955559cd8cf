/*
 * Places up to two tip models in front of a camera and manages their lifetime in two slots, each
 * parented to its own root transform. Start positions the roots once: both from fixed reference
 * coordinates, or only the first in intro mode. SetIcon fills or replaces a slot, PlayMiss empties
 * both, and CompleteModel empties one slot whose model name matches. SetIconState forwards a
 * progress value to every present model, and ShowAnimationFinished reads only slot one.
 */
using UnityEngine;

public class DrawGesturesTip : MonoBehaviour
{
    [SerializeField]
    Camera m_Camera;
    [SerializeField]
    Transform m_TipRoot_01;
    [SerializeField]
    Transform m_TipRoot_02;
    [SerializeField]
    bool m_IntroMode;

    DrawTipModelControl m_TipModel_01;
    DrawTipModelControl m_TipModel_02;
    /// <summary>
    /// Reference coordinates in a space 768 units tall, x measured from the left edge and y from
    /// the top.
    /// </summary>
    Vector2 pos01 = new Vector2(200, 160);
    Vector2 pos02 = new Vector2(200, 380);

    void Start()
    {
        if (m_IntroMode)
        {
            InitIntroMode();
        }
        else
        {
            InitPos();
        }
    }

    private void InitPos()
    {
        Vector2 sceneSize = GetSceneSize(m_Camera);
        // The screen width expressed in 768-tall reference units, so 1024x768 gives 1024 and
        // 1920x1080 gives about 1365.
        float screenScaleRate = (float)Screen.width / Screen.height;
        screenScaleRate = screenScaleRate * 768;

        // Offset from the horizontal centre as a fraction of width, scaled to world width; at 1024
        // wide, (512-200)/1024 is about 0.305 of sceneSize.x.
        float x = ((screenScaleRate / 2 - pos01.x) / screenScaleRate) * sceneSize.x;
        // (384-160)/768 is about 0.29 of the scene height, negated below because reference y grows
        // downward.
        float y = ((384 - pos01.y) / 768) * sceneSize.y;
        m_TipRoot_01.transform.localPosition = new Vector3(x, -y, 0.5f);

        x = ((screenScaleRate / 2 - pos02.x) / screenScaleRate) * sceneSize.x;
        y = ((384 - pos02.y) / 768) * sceneSize.y;
        m_TipRoot_02.transform.localPosition = new Vector3(x, -y, 0.5f);
    }

    private void InitIntroMode()
    {
        Vector2 sceneSize = GetSceneSize(m_Camera);
        float screenScaleRate = (float)Screen.width / Screen.height;
        screenScaleRate = screenScaleRate * 768;

        // Only the first root is moved, 314 reference units along x, with y left at zero.
        float x = (314 / screenScaleRate) * sceneSize.x;
        m_TipRoot_01.transform.localPosition = new Vector3(x, 0, 0.5f);
    }

    public static Vector2 GetSceneSize(Camera camera, float z = 0.5f)
    {
        // Finds the screen depth of a point z units ahead of the camera, so both corners are
        // unprojected at that same depth.
        var lbWordPosition = camera.transform.TransformPoint(new Vector3(0, 0, z));
        var lbScreenPosition = camera.WorldToScreenPoint(lbWordPosition);

        var leftBottomScreenPosition = new Vector3(0, 0, lbScreenPosition.z);
        var leftBottomWordPosition = camera.ScreenToWorldPoint(leftBottomScreenPosition);

        var rightTopScreenPosition = new Vector3(Screen.width, Screen.height, lbScreenPosition.z);
        var rightTopWordPosition = camera.ScreenToWorldPoint(rightTopScreenPosition);

        var width = Mathf.Abs(leftBottomWordPosition.x - rightTopWordPosition.x); 
        // Height is derived from width through the screen aspect ratio rather than measured from
        // the corners.
        var height = width * Screen.height / Screen.width;
        return new Vector2(width, height);
    }

    /// <summary>
    /// Index values other than 1 and 2 change nothing; an existing model in the slot is destroyed
    /// before its replacement is created.
    /// </summary>
    public void SetIcon(string path, string name, int index)
    {
        if (index == 1)
        {
            if (m_TipModel_01 != null)
            {
                Destroy(m_TipModel_01.gameObject);
            }
            m_TipModel_01 = DrawTipModelControl.Create(path, name, m_TipRoot_01);
        }
        else if (index == 2)
        {
            if (m_TipModel_02 != null)
            {
                Destroy(m_TipModel_02.gameObject);
            }
            m_TipModel_02 = DrawTipModelControl.Create(path, name, m_TipRoot_02);
        }
    }

    public void PlayMiss()
    {
        if (m_TipModel_01 != null)
        {
            Destroy(m_TipModel_01.gameObject);
            m_TipModel_01 = null;
        }
        if (m_TipModel_02 != null)
        {
            Destroy(m_TipModel_02.gameObject);
            m_TipModel_02 = null;
        }
    }

    public void CompleteModel(string name)
    {
        // The else branch means only the first matching slot is cleared, even if both models share
        // the name.
        if (m_TipModel_01 != null && m_TipModel_01.ModelName == name)
        {
            Destroy(m_TipModel_01.gameObject);
            m_TipModel_01 = null;
        }
        else
        if (m_TipModel_02 != null && m_TipModel_02.ModelName == name)
        {
            Destroy(m_TipModel_02.gameObject);
            m_TipModel_02 = null;
        }
    }

    public void SetIconState(float percent)
    {
        if (m_TipModel_01 != null)
        {
            m_TipModel_01.SetIconState(percent);
        }
        if (m_TipModel_02 != null)
        {
            m_TipModel_02.SetIconState(percent);
        }
    }

    public bool ShowAnimationFinished
    {
        get
        {
            // Reports false while slot one is empty, regardless of slot two.
            if (m_TipModel_01 == null)
            {
                return false;
            }
            return m_TipModel_01.ShowFinished;
        }
    }
}
