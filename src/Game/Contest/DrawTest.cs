/*
 * Turns drag input into a drawn stroke: each drag point is projected into world space at a fixed
 * camera distance, thinned by a minimum spacing, smoothed with a Bezier path and shown on a
 * LineRenderer, while a particle follows the finger. A point-cloud recognizer on the same object
 * reports matches to OnCustomGesture, which forwards at most one match per stroke through
 * DrawGestureSignal. The stroke is cleared 0.3 seconds after the drag ends or after
 * DrawMissSignal, and DrawEnableSignal switches drag handling off and on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using ZenmeNia;

namespace Game.Contest
{
	public class DrawTest : GameView
	{
		[SerializeField]
		private LineRenderer m_LinePrefabs;
		[SerializeField]
		private ParticleSystem m_ParticlePrefabs;
		[SerializeField]
		private Camera m_Camera;
		[SerializeField]
		private float m_CameraDistance;

		private List<Vector3> m_PositionList=new List<Vector3>();
		private LineRenderer m_LineRender;
		private ParticleSystem m_Effect;
		private bool m_InDraw;
		private bool m_InTimeDraw;
		private bool m_DrawEnable=true;
		[Inject]
		public DragGestureSignal dragGestureSignal { get; set; }

		public System.Action<PointCloudGesture> OnGesture;
		[SerializeField]
		private float minDistance=5;
		private Vector3 particlePos=Vector3.zero;
		[SerializeField]
		private float minOffset=0.015f;
		protected override void AddListeners ()
		{
			base.AddListeners ();
			dragGestureSignal.AddListener(OnDragHandler);
			DrawSignals.DrawEnableSignal.AddListener(SetDrawEnable);
			DrawSignals.DrawMissSignal.AddListener (OnMissClearLine);
			PointCloudRegognizer regognizer = GetComponent<PointCloudRegognizer> ();
			// The recognizer delivers matches by message to OnCustomGesture on this object, so
			// that method name must match this string.
			regognizer.EventMessageTarget = gameObject;
			regognizer.EventMessageName = "OnCustomGesture";
		}

		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
			dragGestureSignal.RemoveListener(OnDragHandler);
			DrawSignals.DrawEnableSignal.RemoveListener(SetDrawEnable);
			DrawSignals.DrawMissSignal.RemoveListener (OnMissClearLine);
		}

		#region 收到拖动事件
		private void OnDragHandler(DragGesture pGesture)
		{
			// While disabled, every drag phase is dropped, including Ended, so this path does not
			// schedule removal of a stroke already on screen.
			if (!m_DrawEnable) {
				return;
			}
			switch(pGesture.Phase)
			{
			case ContinuousGesturePhase.Started:
			{
				OnDragStart (pGesture);
                    break;
			}
			case ContinuousGesturePhase.Updated:
			{
				OnDrag (pGesture);
                    break;
			}
			case ContinuousGesturePhase.Ended:
			{
				OnDragEnd (pGesture);
                    break;
			}
			}
		}

		/// <summary>
		/// 开始拖动时创建线条，显示粒子效果，并开启绘图检测
		/// </summary>
		/// <param name="pGesture">P gesture.</param>
		private void OnDragStart(DragGesture pGesture)
		{
			m_InTimeDraw = false;
			m_InMiss = false;
			m_PositionList.Clear ();
			// Cancels a delayed DestroyLine left by the previous stroke so it cannot remove the
			// new line, then removes the old line at once.
			LeanTween.cancel (gameObject);
			DestroyLine ();
			AddPostion (pGesture.Position);
		}
		/// <summary>
		/// 在拖动过程中，记录位置和线条，如果已失误则忽略
		/// </summary>
		/// <param name="pGesture">P gesture.</param>
		private void OnDrag(DragGesture pGesture)
		{
			if (m_InMiss) {
				return;
			}
			// The line exists only after AddPostion has run for this stroke, so updates that
			// arrive without a start are ignored.
			if (m_LineRender == null) {
				return;
			}
			if (pGesture.DeltaMove.magnitude < 0.01f) {
				return;
			}
			AddPostion (pGesture.Position);
		}
		/// <summary>
		/// 拖动结束时，释放位置列表，并延迟0.3s清除线条
		/// </summary>
		/// <param name="pGesture">P gesture.</param>
		private void OnDragEnd(DragGesture pGesture)
		{
			if (m_LineRender == null) {
				return;
			}
			AddPostion (pGesture.Position);
			m_PositionList.Clear ();
			DelayClose (m_LineRender);
		}
		#endregion

		#region 绘图相关
		/// <summary>
		/// The particle moves to every projected point, but a point joins the stroke only if it
		/// lies more than minDistance from the last kept point; with the default of 5, a 3-unit
		/// move shifts the particle and leaves the line unchanged.
		/// </summary>
		private void AddPostion(Vector2 screen)
		{
			Vector3 screenPos = new Vector3 (screen.x, screen.y, m_CameraDistance);
			Vector3 pos = m_Camera.ScreenToWorldPoint (screenPos);
			AddParticle (pos);
			if (m_PositionList.Count > 0) {
				if((m_PositionList[m_PositionList.Count-1]-pos).magnitude>minDistance){
					m_PositionList.Add(pos);
				}
				else{
					return;
				}
			} else {
				m_PositionList.Add(pos);
			}
			// The whole kept list is re-interpolated on every accepted point, so the line always
			// shows the smoothed path through all kept points.
			BezierPath bezierPath = new BezierPath ();
			bezierPath.Interpolate (m_PositionList, 0.3f);
			List<Vector3> dotList = bezierPath.GetDrawingPoints2 ();
			if (m_LineRender == null) {
				m_LineRender =Instantiate(m_LinePrefabs,transform);
				m_LineRender.gameObject.SetActive(true);
				m_InDraw = true;
				// m_InTimeDraw is raised only when the line is created, which arms OnCustomGesture
				// for a single dispatch per stroke.
				if (m_DrawEnable) {
					m_InTimeDraw = true;
				}
			}
			m_LineRender.positionCount = dotList.Count;
			m_LineRender.SetPositions (dotList.ToArray ());
		}

		private void DelayClose(LineRenderer render)
		{
			// The delay ignores time scale, so the line still clears while the game is paused.
			LeanTween.delayedCall (gameObject, 0.3f, DestroyLine)
				.setIgnoreTimeScale (true);
			m_InDraw = false;
		}

		private void DestroyLine()
		{
			if (m_LineRender != null) {
				Destroy (m_LineRender.gameObject);
				m_LineRender = null;
			}
			if(m_Effect!=null){
				Destroy(m_Effect.gameObject);
				m_Effect=null;
			}
		}

		public void SetDrawEnable(bool enable)
		{
			m_DrawEnable = enable;
		}

		/// <summary>
		/// 当识图检测到匹配，通知外部
		/// </summary>
		/// <param name="gesture">P gesture.</param>
		public void OnCustomGesture(PointCloudGesture gesture){
			// A match is forwarded only while a stroke is armed and the object is active; clearing
			// the flag afterwards stops repeated matches for the same stroke.
			if(!m_InTimeDraw || !gameObject.activeSelf){
				return;
			}
			DrawSignals.DrawGestureSignal.Dispatch(gesture);
			m_InTimeDraw = false;
		}

		/// <summary>
		/// 获取笔尖在屏幕的位置
		/// </summary>
		/// <returns>The tip position.</returns>
		/// <param name="UICamera">User interface camera.</param>
		public Vector3 GetTipPos(Camera UICamera){
			Vector3 screenPos;
			// With a stroke on screen, its bounds centre is used; otherwise the screen centre is
			// used. Either screen point is then converted to the UI camera's world space.
			if (m_LineRender != null) {
				Vector3 pos = m_LineRender.bounds.center;
				screenPos = m_Camera.WorldToScreenPoint (pos);
			} else {
				screenPos = new Vector3 (Screen.width / 2f, Screen.height / 2f, 0f);
			}
			return UICamera.ScreenToWorldPoint (screenPos);
		}

		#endregion

		#region 特效相关
		private void AddParticle(Vector3 pos){
			if (m_Effect == null) {
				m_Effect = Instantiate (m_ParticlePrefabs, transform);
				m_Effect.gameObject.SetActive (true);
			}
			m_Effect.transform.position = pos;
		}
		#endregion

		#region 绘图失败相关
		private bool m_InMiss;
		private void OnMissClearLine()
		{
			// m_InMiss makes OnDrag drop further points until the next drag start resets it.
			m_InMiss = true;
			DelayClose (m_LineRender);
		}
		#endregion
	}
}
