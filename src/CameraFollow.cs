/*
 * Drives the main camera from an animated rig, where an Animator plays or samples clips that move
 * two children found by name. While a clip is flagged as playing, Update copies the "camera"
 * child's position to the main camera and aims it at the "cameratarget" child. Init must have run
 * (Start calls it, and it only works once) before Update or Sample touch those children.
 */
using UnityEngine;
using ZenmeNia;

public class CameraFollow : MonoBehaviour {
    [SerializeField]
    Animator camAnim;
    Transform camMove;
    Transform camFocus;
    [SerializeField]
    Camera m_MainCamera;
    bool m_Inited;
    bool m_InPLay;
	// Use this for initialization
	void Start () {
        Init();
	}

    public void Init() {
        if (m_Inited)
            return;
        m_Inited = true;
        camMove = camAnim.transform.Find("camera");
        camFocus = camAnim.transform.Find("cameratarget");
        if (m_MainCamera == null)
            m_MainCamera = Camera.main;
    }

    public void SetCamera(Camera camera) {
        m_MainCamera = camera;
    }

    public void Play(string name, float normalizedTime = 0) {
        camAnim.Play(name, 0, normalizedTime);
        m_InPLay = true;
    }

    public void Stop() {
        m_InPLay = false;
        camAnim.Play("empty");
    }

    public void Sample(float percent, string aniName, bool normalized) {
        m_InPLay = true;
        camAnim.Sample(percent, aniName, normalized);
        // Update is called directly so the camera is posed at the sampled frame within this call,
        // and the flag is raised around it because Update only moves the camera while it is true.
        Update();
        m_InPLay = false;
    }

    void Update() {
        if (m_InPLay) {
            m_MainCamera.transform.position = camMove.position;
            m_MainCamera.transform.LookAt(camFocus);
        }
    }
}
