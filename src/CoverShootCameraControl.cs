/*
 * Aims a camera at a bone of the current role and keeps it drifting slowly around a preset spot.
 * Start places the camera parent by shoot type, snaps the camera to preset slot 0 and starts an
 * endless drift coroutine, while Update eases the rotation toward the follow bone each frame.
 * MoveIn stops whichever coroutine is running, picks a new bone, tweens to another preset slot and
 * then restarts the drift with a step sized for that slot. m_MoveCoroutine holds the running
 * coroutine, and _canMove gates both the aiming and the start of a drift.
 */
using System.Collections;
using UnityEngine;
using Game;
using Game.Role;
using TabTale;
using ZenmeNia;

public class CoverShootCameraControl : GameView
{
    [Inject]
    public TallenorRoleControl roleControl { get; set; }

    [Inject]
    public GameGlobalData GlobalData { get; set; }

    [SerializeField]
    private Vector3[] m_CameraPos;

    [SerializeField]
    private Vector3[] m_CameraAngel;

    [SerializeField]
    private float movescale = 0.5f;

    [SerializeField]
    private Transform _cameraParent;

    private Coroutine m_MoveCoroutine;

    private Transform _centerTransform;

    private GameObject _followBone;

    /// <summary>
    /// When false, Update skips aiming and a newly started drift exits at once. A drift loop that
    /// is already running keeps going.
    /// </summary>
    private bool _canMove = true;

    protected override void Start()
    {
        base.Start();

        // The parent is placed first, so slot 0 below is applied inside the already rotated and
        // moved parent.
        InitCamarePos();

        setPos(0);

        m_MoveCoroutine = StartCoroutine(showCameraAni());
    }

    public void InitCamarePos()
    {
        // Only Fans and Judges set a parent position. Training and any other type only reset the
        // rotation and keep the parent's current local position.
        switch (GlobalData.CurShootType)
        {
            case CoverShootType.Fans:
                _cameraParent.localEulerAngles = new Vector3(0, 180, 0);
                _cameraParent.localPosition = new Vector3(4.66f, 0, 4.21f);
                break;
            case CoverShootType.Training:
                _cameraParent.localEulerAngles = new Vector3(0, 0, 0);
                break;
            case CoverShootType.Judges:
                _cameraParent.localEulerAngles = new Vector3(0, -170, 0);
                _cameraParent.localPosition = new Vector3(0, 0, 5.2f);
                break;
            default:
                _cameraParent.localEulerAngles = new Vector3(0, 0, 0);
                break;
        }
    }

    public void SetTempCenterRole(Transform tempTrans)
    {
        // While this is non-null, Update no longer falls back to roleControl.CurRole.
        _centerTransform = tempTrans;
        _followBone = _centerTransform.FindNode("Bip001 Spine", true).gameObject;
    }

    void Update()
    {
        if (!_canMove)
        {
            return;
        }

        // The first time it is needed, this binds to the current role and its "Bip001 Spine" node.
        if (_centerTransform == null)
        {
            _centerTransform = roleControl.CurRole.transform;
            _followBone = _centerTransform.FindNode("Bip001 Spine", true).gameObject;
        }

        if (_followBone == null)
        {
            return;
        }
        var toDir = _followBone.transform.position - transform.position;
        var toRotation = Quaternion.LookRotation(toDir);
        // Lerp from the target back toward the current rotation with t 0.95 moves 5% of the way
        // each frame. The easing speed therefore depends on the frame rate.
        var moveRotation = Quaternion.Lerp(toRotation, transform.rotation, 0.95f);
        transform.rotation = moveRotation;
    }

    System.Collections.IEnumerator showCameraAni()
    {
        if (!_canMove)
        {
            yield break;
        }
        // Each leg starts 5 second tweens and waits 5 seconds, and its targets come from the
        // position at the start of the leg. Over the six legs, in steps of 0.5*movescale, X goes
        // +1-1-1+1+1-1, Y goes 0+1-1-1+1+0 and Z goes +1-1-1+1+1-1. Each sums to 0, so a cycle
        // ends where it began if every tween completes.
        while (true)
        {
            LeanTween.moveLocalX(gameObject, transform.localPosition.x + 0.5f * movescale, 5f);
            LeanTween.moveLocalZ(gameObject, transform.localPosition.z + 0.5f * movescale, 5f);
            yield return new WaitForSeconds(5f);
            LeanTween.moveLocalX(gameObject, transform.localPosition.x - 0.5f * movescale, 5f);
            LeanTween.moveLocalY(gameObject, transform.localPosition.y + 0.5f * movescale, 5f);
            LeanTween.moveLocalZ(gameObject, transform.localPosition.z - 0.5f * movescale, 5f);
            yield return new WaitForSeconds(5f);
            LeanTween.moveLocalX(gameObject, transform.localPosition.x - 0.5f * movescale, 5f);
            LeanTween.moveLocalY(gameObject, transform.localPosition.y - 0.5f * movescale, 5f);
            LeanTween.moveLocalZ(gameObject, transform.localPosition.z - 0.5f * movescale, 5f);
            yield return new WaitForSeconds(5f);
            LeanTween.moveLocalX(gameObject, transform.localPosition.x + 0.5f * movescale, 5f);
            LeanTween.moveLocalY(gameObject, transform.localPosition.y - 0.5f * movescale, 5f);
            LeanTween.moveLocalZ(gameObject, transform.localPosition.z + 0.5f * movescale, 5f);
            yield return new WaitForSeconds(5f);
            LeanTween.moveLocalX(gameObject, transform.localPosition.x + 0.5f * movescale, 5f);
            LeanTween.moveLocalY(gameObject, transform.localPosition.y + 0.5f * movescale, 5f);
            LeanTween.moveLocalZ(gameObject, transform.localPosition.z + 0.5f * movescale, 5f);
            yield return new WaitForSeconds(5f);
            LeanTween.moveLocalX(gameObject, transform.localPosition.x - 0.5f * movescale, 5f);
            LeanTween.moveLocalZ(gameObject, transform.localPosition.z - 0.5f * movescale, 5f);
            yield return new WaitForSeconds(5f);
        }
    }

    public void MoveIn(int index)
    {
        // This stops the old coroutine so two drift loops never run together. Tweens that the old
        // loop already launched are not touched here.
        if (m_MoveCoroutine != null)
        {
            StopCoroutine(m_MoveCoroutine);
            m_MoveCoroutine = null;
        }

        SetFlowBone(index);
        m_MoveCoroutine = StartCoroutine(MoveInAction(index));
    }

    void setPos(int index)
    {
        // Throws if index is beyond either array.
        this.transform.localPosition = m_CameraPos[index];
        this.transform.localEulerAngles = m_CameraAngel[index];
    }

    void SetFlowBone(int index)
    {
        if (_centerTransform == null)
        {
            _centerTransform = roleControl.CurRole.transform;
        }

        // Only slots 0, 1 and 2 pick a node. Any other index leaves _followBone as it was.
        if (index == 0)
        {
            _followBone = _centerTransform.FindNode("Bip001 Spine", true).gameObject;
        }
        else if (index == 1)
        {
            _followBone = _centerTransform.FindNode("Bip001 Spine1", true).gameObject;
        }
        else if (index == 2)
        {
            _followBone = _centerTransform.FindNode("Bip001 Neck", true).gameObject;
        }
    }

    IEnumerator MoveInAction(int index)
    {
        // Slot 0 keeps the wide step, and every other slot halves it, so each leg becomes 0.125
        // units.
        if (index == 0)
        {
            movescale = 0.5f;
        }
        else
        {
            movescale = 0.25f;
        }
        float time = 0.8f;
        // Slot 1 moves in 1.2 seconds and the others in 0.8 seconds.
        if (index == 1)
        {
            time += 0.4f;
        }
        CCAction.Stop(gameObject);
        // Only the position is tweened here. m_CameraAngel is not applied, and Update keeps aiming
        // at the new bone during the move.
        CCAction.MoveLocal(gameObject, m_CameraPos[index], time, LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time);
        // Storing the new drift here lets a later MoveIn stop it.
        m_MoveCoroutine = StartCoroutine(showCameraAni());
    }

    public void SetCameraMove(bool canMove)
    {
        _canMove = canMove;
    }
}
