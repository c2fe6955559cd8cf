/*
 * Runs the camera and judging sequence of a contest stage. It places one main camera object on
 * serialized anchor transforms, either snapping it there or tweening it with LeanTween, and it
 * switches the current role's animator controller. PlayRater walks four judges in order. It gives
 * one randomly chosen judge a close-up, a dialog and a player reaction, then sets a star for every
 * judge. PlayJudgeSay plays a single speech from a random judge. Both create the dialog whose
 * click callback sets m_OnSayClick, the flag that their timed wait loops share with m_WaitTime,
 * and both destroy that dialog when they finish.
 */
using ZenmeNia;
using Game;
using Game.Contest;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;

public class ContestRaterControl : GameView
{
    /// <summary>
    /// Injected role control; CurRole supplies the role object and animator used by every role
    /// animation in this class.
    /// </summary>
    [Inject]
    public TallenorRoleControl m_RoleControl { get; set; }

    [SerializeField]
    private ContestNPCControl m_NPCControl;
    public ContestNPCControl NpcControl
    {
        get { return m_NPCControl; }
    }

    /// <summary>
    /// The object that every camera method moves, either by setting its transform directly or by
    /// tweening it toward one of the anchor transforms below.
    /// </summary>
    [SerializeField]
    private GameObject m_CameraMain;


    [SerializeField]
    private Transform m_CameraStart;

    [SerializeField]
    private Transform m_CameraEnd;

    [SerializeField]
    private Transform m_UIRoot;

    [SerializeField]
    private Transform m_EliminationStart;
    [SerializeField]
    private Transform m_EliminationEnd;
    [SerializeField]
    private Transform m_CameraDefault;
    [SerializeField]
    private Transform m_DanceStart;
    [SerializeField]
    private Transform m_CameraStep;
    [SerializeField]
    private Transform m_CameraType;

    /// <summary>
    /// Frames the player for the type screen and activates the role. The controller is swapped, and
    /// standby replayed, only when the current controller is missing or its name lacks
    /// "animator_admission_player", so repeated calls don't restart the standby clip.
    /// </summary>
    public void SetCameraType()
    {
        m_CameraMain.transform.SetPositionAndRotation(m_CameraType.position, m_CameraType.rotation);
        m_RoleControl.CurRole.gameObject.SetActive(true);

        var controller = m_RoleControl.CurRole.Animation.animator.runtimeAnimatorController;
        if (controller == null || !controller.name.Contains("animator_admission_player"))
        {
            m_RoleControl.CurRole.Animation.SetAnimatorController("animator_admission_player");
            m_RoleControl.CurRole.Animation.animator.Play("admission_standby");
        }
    }

    /// <summary>
    /// Handle of the running PlayRole loop; null means no loop is running, which keeps PlayRolePose
    /// from starting a second one.
    /// </summary>
    Coroutine rolePoseCoroutine;

    public void PlayRolePose()
    {
        if (rolePoseCoroutine == null)
        {
            rolePoseCoroutine = StartCoroutine(PlayRole());
        }
    }

    public void StopRolePose()
    {
        if (rolePoseCoroutine != null)
        {
            StopCoroutine(rolePoseCoroutine);
            // Cleared so that a later PlayRolePose can start a fresh loop.
            rolePoseCoroutine = null;
        }
    }

    /// <summary>
    /// Endless idle loop that ends only through StopRolePose or when the component's coroutines
    /// stop. The animator is read once, when the loop starts.
    /// </summary>
    IEnumerator PlayRole()
    {
        var animator = m_RoleControl.CurRole.Animation.animator;
        // Initial delay of 3 to 5 s, then each pose and each return to standby is held for 5 to 12
        // s, so one full cycle lasts 10 to 24 s.
        yield return new WaitForSeconds(Random.Range(3f, 5f));
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(5f, 12f));
            animator.Play("standby_to_pose");
            yield return new WaitForSeconds(Random.Range(5f, 12f));
            animator.Play("pose_to_standby");
        }
    }

    public void SetCameraStep()
    {
        m_CameraMain.transform.SetPositionAndRotation(m_CameraStep.position, m_CameraStep.rotation);
    }

    /// <summary>
    /// Snaps to the start anchor, then tweens position and rotation together over 0.3 s; the wait
    /// matches the tween length, so the caller resumes once the camera has arrived.
    /// </summary>
    public IEnumerator InitEliminationPosition()
    {
        m_CameraMain.transform.SetPositionAndRotation(m_EliminationStart.position, m_EliminationStart.rotation);
        LeanTween.move(m_CameraMain, m_EliminationEnd.position, 0.3f).setEaseOutSine();
        LeanTween.rotate(m_CameraMain, m_EliminationEnd.eulerAngles, 0.3f).setEaseOutSine();
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// Same pattern as above, but over 2 s toward the default anchor; action is then invoked
    /// without a null check, so callers must pass one.
    /// </summary>
    public IEnumerator PlayDanceReady(System.Action action)
    {
        m_CameraMain.transform.SetPositionAndRotation(m_DanceStart.position, m_DanceStart.rotation);
        LeanTween.move(m_CameraMain, m_CameraDefault.position, 2f).setEaseOutSine();
        LeanTween.rotate(m_CameraMain, m_CameraDefault.eulerAngles, 2f).setEaseOutSine();
        yield return new WaitForSeconds(2f);

        action();
    }

    /// <summary>
    /// One star per judge, indexed like the result array; PlayRater reads indices 0 to 3.
    /// </summary>
    [SerializeField]
    private ContestRaterStar[] m_RaterStars;

    /// <summary>
    /// Per-judge close-up anchors, indexed like m_RaterStars; they need at least four entries for
    /// the random index 0 to 3.
    /// </summary>
    [SerializeField]
    private Transform[] m_RaterCameraArray;

    /// <summary>
    /// Dialog shared by PlayRater and PlayJudgeSay; each coroutine overwrites it on creation and
    /// destroys its GameObject at the end.
    /// </summary>
    ContestRaterDialogControl m_Dialog;

    [SerializeField]
    private Transform m_CameraRaterRole;

    /// <summary>
    /// result[i] is judge i's verdict and must hold at least four entries. Only the judge at
    /// talkIndex gets the close-up, dialog and player reaction; the other judges just play their
    /// result on the NPC control.
    /// </summary>
    public IEnumerator PlayRater(bool[] result)
    {
        TallenorRoleEntity role = m_RoleControl.CurRole;
        role.Animation.SetAnimatorController("animator_contest_rater");
        role.gameObject.SetActive(true);
        // The integer Random.Range excludes its upper bound, so this picks one of the judges 0 to
        // 3.
        int talkIndex = Random.Range(0, 4);
        m_Dialog = ContestRaterDialogControl.Create(m_UIRoot, JudgeSayClick);
        m_CameraMain.transform.SetPositionAndRotation(m_CameraEnd.position, m_CameraEnd.rotation);
        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < 4; i++)
        {
            yield return new WaitForSeconds(0.15f);
            var isGoodResult = result[i];
            if (talkIndex == i)
            {
                // 移动镜头到对应的位置
                RaterMoveIn(i);
                m_Dialog.ShowDialog(i, isGoodResult);
                yield return m_NPCControl.PlayResult(i, isGoodResult);
                // A good verdict adds 0.3 s before the dialog wait starts.
                if (isGoodResult)
                {
                    yield return new WaitForSeconds(0.3f);
                }
                // Both values are reset because a click from an earlier dialog may have left the
                // flag set. The loop ends once more than 3 s of frame time has passed, or on a
                // click.
                m_WaitTime = 0;
                m_OnSayClick = false;
                while (m_WaitTime <= 3f && !m_OnSayClick)
                {
                    m_WaitTime += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
                m_Dialog.HideDialog(i);
                yield return new WaitForSeconds(0.2f);

                // 镜头对着玩家
                RaterCameraRole();
                // Waits on the player's success or lose clip, chosen to match this judge's
                // verdict.
                yield return role.Animation.animator.WaitForPlay(isGoodResult ? "score_success" : "score_lose");
                yield return new WaitForSeconds(0.15f);
                RaterCameraDefault();
            }
            else
            {
                yield return m_NPCControl.PlayResult(i, isGoodResult);
            }
            if (!isGoodResult)
            {
                TallenorAudio.PlaySound("contest/judge_press_no");
            }
            else 
            {
                TallenorAudio.PlaySound("contest_11_click");
            }
            // Each judge's star is set after its animation, followed by a 0.5 s gap per judge.
            m_RaterStars[i].SetResult(isGoodResult);
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(1f);
        // The dialog is destroyed only after all four judges have finished.
        GameObject.Destroy(m_Dialog.gameObject);
    }

    /// <summary>
    /// Cuts to the judge's anchor instantly, unlike RaterCameraMoveIn, which tweens there over 0.5
    /// s.
    /// </summary>
    private void RaterMoveIn(int index)
    {
        var moveEnd = m_RaterCameraArray[index];
        m_CameraMain.transform.SetPositionAndRotation(moveEnd.position, moveEnd.rotation);
    }

    IEnumerator RaterCameraMoveIn(int index)
    {
        var moveEnd = m_RaterCameraArray[index];
        LeanTween.move(m_CameraMain, moveEnd.position, 0.5f).setEaseOutSine();
        LeanTween.rotate(m_CameraMain, moveEnd.eulerAngles, 0.5f).setEaseOutSine();
        yield return new WaitForSeconds(0.5f);
    }

    IEnumerator RaterCameraMoveBack()
    {
        LeanTween.move(m_CameraMain, m_CameraEnd.position, 0.5f).setEaseOutSine();
        LeanTween.rotate(m_CameraMain, m_CameraEnd.eulerAngles, 0.5f).setEaseOutSine();
        yield return new WaitForSeconds(0.5f);
    }

    public void RaterCameraRole()
    {
        m_CameraMain.transform.SetPositionAndRotation(m_CameraRaterRole.position, m_CameraRaterRole.rotation);
    }

    public void RaterCameraDefault()
    {
        m_CameraMain.transform.SetPositionAndRotation(m_CameraEnd.position, m_CameraEnd.rotation);
    }

    /// <summary>
    /// Tweens to a random judge and shows info, starts that NPC's good-result animation, then waits
    /// up to 4 s or until a click.
    /// </summary>
    public IEnumerator PlayJudgeSay(string info)
    {
        int talkIndex = Random.Range(0, 4);
        m_Dialog = ContestRaterDialogControl.Create(m_UIRoot, JudgeSayClick);
        m_CameraMain.transform.SetPositionAndRotation(m_CameraEnd.position, m_CameraEnd.rotation);
        yield return new WaitForSeconds(0.1f);

        yield return RaterCameraMoveIn(talkIndex);
        TallenorAudio.PlaySound("contest/judge_popup");
        m_Dialog.ShowDialog(talkIndex, info);
        // Started as a separate coroutine, so the NPC animation plays alongside the dialog wait
        // instead of delaying it.
        StartCoroutine(m_NPCControl.PlayResult(talkIndex, true));
        yield return new WaitForSeconds(0.2f);
        m_WaitTime = 0;
        m_OnSayClick = false;
        while(m_WaitTime <= 4f && !m_OnSayClick)
        {
            m_WaitTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        m_Dialog.HideDialog(talkIndex);
        yield return new WaitForSeconds(0.2f);
        GameObject.Destroy(m_Dialog.gameObject);
    }

    /// <summary>
    /// Callback passed to the dialog's Create; it only sets the flag polled by the wait loops.
    /// </summary>
    void JudgeSayClick()
    {
        m_OnSayClick = true;
    }


    /// <summary>
    /// Frame-time accumulator for the dialog wait loops, reset before each loop.
    /// </summary>
    float m_WaitTime;

    bool m_OnSayClick;
}
