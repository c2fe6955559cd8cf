/*
 * Runs one gesture prompt at a time: PlayDrawSingal carries an encoded list of gestures, which are
 * shown as icons and then judged against recognized drawings. While playing, Update advances a
 * short show timer and drives the icon animation; once it reaches 0.2 seconds of scaled time, each
 * gesture still pending is committed with zero score and shown as a miss. Each recognized drawing
 * is scored against the pending gestures, committed to the contest unit and answered with a result
 * popup, sounds and icon completion, and clearing every gesture dispatches DrawSuccessSignal.
 * Intro mode freezes time once the icons are shown, calls OnGuideAction and ignores wrong
 * judgments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenmeNia;
using TabTale;
using Game.GLD;
using UnityEngine.UI;

namespace Game.Contest
{
	public class DrawTip: GameView
	{
		[SerializeField]
		private Transform[] m_ShowIconArray;
		[SerializeField]
		private Image m_ResultCool,m_ResultPerfect,m_ResultLate,m_ResultOK,m_ResultWrong,m_ResultGood;
		[SerializeField]
		private bool m_InIntroMode;

		private Camera m_UICamera;
		private bool m_InPlay;
		private string m_GestureName;
		private Dictionary<string,Transform> m_GestureNameDict; 
		private Dictionary<string,int> m_GestureIndexDict;
		private Coroutine m_GestureCoroutine;
		private DrawTest m_DrawTest;
		private DrawGesturesTip m_GesturesTip;
		private Dictionary<string,Transform> m_TipDict;
		private int m_DrawCount;
		private List<string> names=new List<string>(){"v","o","one","l","slash","c","z","fish","m","w"};
		private string[] rightSound = new string[]{"contest/woosh_01","contest/woosh_02","contest/woosh_03","contest/woosh_04"};
		private DrawConfigData m_DrawConfigData;

		[Inject]
		public GLDControl m_GLDConrol{ get; set; }
		public bool InPlay{ get { return m_InPlay; } }

		public System.Action  OnGuideAction;
		protected override void AddListeners ()
		{
			base.AddListeners ();
			DrawSignals.PlayDrawSingal.AddListener (PlayGesture);
			DrawSignals.DrawGestureSignal.AddListener (OnCustomGesture);
			DrawSignals.InterruptDrawSignal.AddListener (OnInterruptDraw);
		}

		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
			DrawSignals.PlayDrawSingal.RemoveListener (PlayGesture);
			DrawSignals.DrawGestureSignal.RemoveListener (OnCustomGesture);
			DrawSignals.InterruptDrawSignal.RemoveListener (OnInterruptDraw);
		}

		public void SetGesturesTip(DrawGesturesTip tip){
			m_GesturesTip = tip;
		}

		protected override void Start ()
		{
			base.Start ();
			if (m_UICamera == null) {
				// A camera passed to SetUICamera before Start takes precedence; otherwise the main
				// controller's UI camera is used.
				m_UICamera = TallenorMainController.UICamera;
			}
			// GetTipPos on the scene's DrawTest supplies the position for result popups.
			m_DrawTest = FindObjectOfType<DrawTest> ();
			m_DrawConfigData = new DrawConfigData ();
		}

		public void SetUICamera(Camera uicamera){
			m_UICamera = uicamera;
		}

		public void PlayGesture(int index){
			m_InPlay = true;
			ShowGestureTip (index);
			// Resets the show timer, so Update restarts the icon animation and the timeout for
			// this prompt.
			elapsedTime = 0;
			// m_DrawCount chooses the intro sound in OnCustomGesture: the first prompt gets the
			// first sound and later prompts get the second.
			m_DrawCount++;
		}

		/// <summary>
		/// 按照传入的手势编码，显示图标
		/// </summary>
		/// <param name="index">Index.</param>
		private void ShowGestureTip(int index){
			m_GestureNameDict = new Dictionary<string, Transform> ();
			m_GestureIndexDict = new Dictionary<string, int> ();
			int arrayIndex = 0;
			// index is read as two-digit groups starting from the lowest; for example 1203 gives
			// code 3 in slot 0, then code 12 in slot 1. Each code minus one is looked up as a
			// gesture name. A repeated code throws on Add, and there must be no more groups than
			// m_ShowIconArray entries.
			while (index > 0) {
				int code = index % 100;
				index /= 100;
				string gestureName = m_DrawConfigData.GetGesturesName (code - 1);
				string gestureImageName = "gestures_" + gestureName;
				string drawImageName ="drawn/drawn_" + gestureName;
				m_GestureNameDict.Add (gestureImageName, m_ShowIconArray [arrayIndex]);
				m_GestureIndexDict.Add (gestureImageName, code);
				arrayIndex++;
				m_GesturesTip.SetIcon (drawImageName,gestureImageName,m_GestureNameDict.Count);
				TallenorAudio.PlaySound ("contest/mark_show", false);
			}
		}

		float elapsedTime = 0;
		private void Update(){
			if (!m_InPlay) {
				return;
			}
			// A near-zero time scale pauses the timer, which is how the intro freeze holds the
			// prompt on screen.
			if (Time.timeScale < 0.01f) {
				return;
			}
			elapsedTime += Time.deltaTime;
			float per = elapsedTime / 0.2f;
			per = per > 1 ? 1 : per;
			m_GesturesTip.SetIconState (per);
			// In intro mode this branch runs on every frame after the show finishes and returns
			// before the timeout below.
			if (m_InIntroMode && m_GesturesTip.ShowAnimationFinished) {
				Time.timeScale = 0;
				if (OnGuideAction != null) {
					OnGuideAction ();
				}
				return;
			}
			if (per >= 1f) {
				// Each still-pending gesture is committed with score 0 and index 0.
				for(int i=0;i<m_GestureNameDict.Count;i++){
					m_GLDConrol.ContestUnit.CommitGesturePerformance (0,0);
				}
				// Misses are shown only at the first two slots, using the late image; when both
				// slots missed, slot 1 gets its own popup in addition to the PlayMiss at slot 0.
				bool containLate=m_GestureNameDict.ContainsValue (m_ShowIconArray [0]);
				bool containOK=m_GestureNameDict.ContainsValue (m_ShowIconArray [1]);
				if (containLate) {
					PlayMiss (m_ResultLate, m_ShowIconArray [0].position);
					if (containOK) {
						StartCoroutine(ShowEffect (CopyImage(m_ResultLate), m_ShowIconArray [1].position));
					}
				} else if (containOK) {
					PlayMiss (m_ResultLate, m_ShowIconArray [1].position);
				}
			}
		}

		/// <summary>
		/// 绘图识别成功，判定与提示手势的匹配结果
		/// </summary>
		public void OnCustomGesture(PointCloudGesture gesture)
		{
			if (!m_InPlay) {
				return;
			}
			if (!m_InIntroMode && Time.timeScale < 0.05f) {
				return;
			}
			// Picks the pending gesture with the highest template score. Because matchScore starts
			// at 0, matchName stays empty when no score is above 0, and the no-match branch runs.
			string matchName = string.Empty;
			float matchScore = 0;
			foreach (var item in m_GestureNameDict) {
				float score = gesture.GetTemplateScore (item.Key);
				if (matchScore < score) {
					matchScore = score;
					matchName = item.Key;
				}
			}
			if (m_GestureNameDict.ContainsKey (matchName)) {
				// GetJudgeType has already committed the score at this point, so the intro check
				// below suppresses only the feedback for a wrong judgment.
				GLDGestureJudgeType judgeType = GetJudgeType (matchScore, m_GestureIndexDict [matchName]);
				if(m_InIntroMode&&judgeType==GLDGestureJudgeType.Wrong){
					return;
				}
				Image resultImage = GetResultImage (judgeType);
				if (judgeType == GLDGestureJudgeType.Wrong) {
					PlayMiss (resultImage, m_DrawTest.GetTipPos (m_UICamera));
					return;
				}
				if(m_InIntroMode){
					if(m_DrawCount==1){
						TallenorAudio.PlaySound ("contest/intro_woosh_player_01", false);
					}
					else{
						TallenorAudio.PlaySound ("contest/intro_woosh_player_02", false);
					}
				}
				else{
					// Random.Range with int bounds excludes 4, so one of the four rightSound
					// entries is picked.
					TallenorAudio.PlaySound (rightSound[UnityEngine.Random.Range(0,4)], false);
				}

				TallenorAudio.PlaySound ("contest/successful_tap", false);
				m_GesturesTip.CompleteModel (matchName); 
				// Removing the matched name keeps it from being matched again and tells the
				// timeout which slots are still open.
				m_GestureNameDict.Remove (matchName);
				Vector3 pos=m_DrawTest.GetTipPos(m_UICamera);
				if (m_GestureNameDict.Count == 0) {
					StartCoroutine(ShowEffect (CopyImage(resultImage),pos));
					GameObject effect = GameObject.Instantiate (Resources.Load<GameObject> ("draw_effect"),transform);
					effect.transform.position =pos;
					// Fired once per prompt, when the last gesture is matched; clearing m_InPlay
					// then stops Update and any further matching.
					DrawSignals.DrawSuccessSignal.Dispatch (pos,true);
					m_InPlay = false;
				} else {
					StartCoroutine(ShowEffect (CopyImage(resultImage),pos));
				}
			} else {
				if (!m_InIntroMode) {
					// Outside intro mode, a drawing that matches nothing pending still counts as a
					// zero commit.
					m_GLDConrol.ContestUnit.CommitGesturePerformance (0,0);
					PlayMiss (m_ResultWrong, m_DrawTest.GetTipPos (m_UICamera));
				}
			}
		}

		/// <summary>
		/// Animates a result popup in real time: it scales from 0.8 to 1.2 over 0.2 s, rises 50
		/// local units from 0.3 s, fades from 0.6 s over 0.4 s, and is destroyed at about 1.0 s.
		/// Callers pass a copy from CopyImage, so the template images stay in place.
		/// </summary>
		IEnumerator ShowEffect(Image effect,Vector3 pos){
			effect.transform.position = pos;
			effect.transform.localScale = Vector3.one*0.8f;
			effect.color = Color.white;
			effect.gameObject.SetActive (true);
			LeanTween.scale (effect.gameObject, Vector3.one*1.2f, 0.2f)
				.setEaseInOutBack()
				.setIgnoreTimeScale (true);
			yield return TallenorWait.WaitForRealTime (0.3f);
			LeanTween.moveLocalY (effect.gameObject, effect.transform.localPosition.y + 50, 0.6f)
				.setIgnoreTimeScale (true);
			yield return TallenorWait.WaitForRealTime (0.3f);
			LeanTween.value (effect.gameObject, Color.white, new Color (1, 1, 1, 0), 0.4f)
				.setIgnoreTimeScale (true)
				.setOnUpdateParam (effect)
				.setOnUpdateColor ((color,obj) => {
					Image item=obj as Image;
					item.color=color;
				});
			yield return TallenorWait.WaitForRealTime (0.4f);
			GameObject.Destroy (effect.gameObject);
		}

		/// <summary>
		/// 播放绘图失败效果
		/// </summary>
		/// <param name="icon">Icon.</param>
		/// <param name="position">Position.</param>
		private void PlayMiss(Image icon, Vector3 position){
			m_GesturesTip.PlayMiss ();
			m_InPlay = false;
			// DrawTest listens to this signal to stop taking points and to clear the stroke after
			// its 0.3 s delay.
			DrawSignals.DrawMissSignal.Dispatch ();
			StartCoroutine(ShowEffect (CopyImage(icon),position));
		}

		/// <summary>
		/// 按匹配分数提交手势表现，返回判定结果
		/// </summary>
		/// <returns>The judge type.</returns>
		/// <param name="matchScore">Match score.</param>
		/// <param name="index">Index.</param>
		private GLDGestureJudgeType GetJudgeType(float matchScore,int index){
			// The score is truncated to a whole percent, so 0.876 becomes 87, and is sent together
			// with the gesture code.
			int score = (int)(matchScore * 100);
			return m_GLDConrol.ContestUnit.CommitGesturePerformance (score,index);
		}

		private Image GetResultImage(GLDGestureJudgeType result){
			switch (result) {
			case GLDGestureJudgeType.Perfect:
				return m_ResultPerfect;
			case GLDGestureJudgeType.Good:
				return m_ResultGood;
			case GLDGestureJudgeType.OK:
				return m_ResultOK;
			case GLDGestureJudgeType.Wrong:
				return m_ResultWrong;
			// Judgment types other than the four listed have no image and return null.
			default:
				return null;
			}
		}

		private Image CopyImage(Image source){
			// The copy shares the source's parent, so it sits in the same UI space as the
			// template.
			return GameObject.Instantiate (source,source.transform.parent);
		}

		private void OnInterruptDraw(){
			// Stops only the timer and the matching; the icons and the current stroke are left as
			// they are.
			m_InPlay = false;
		}
	}
}
