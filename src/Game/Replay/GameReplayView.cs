/*
 * Replay browser shown on the map: a three-slot carousel of screenshot views with matching talk
 * panels, driven by GameReplayDataControl. The left and right buttons slide the slots with
 * LeanTween and change which physical slot is in the middle. Afterwards, the slot that came free
 * is refilled with the new neighbour's data, and m_InMove blocks further slides until that refill
 * ends. Play stores the middle replay in the role module and swaps scenes to ContestReplay. Start
 * sizes the layout before Init positions the slots, because Init measures slot width.
 */
using System.Collections;
using ZenmeNia;
using Game.Contest;
using Game.GLD;
using Game.Role;
using TabTale;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.Replay
{
	public class GameReplayView : GameView
	{
		[Inject]
		public TallenorUIButtonClickSignal buttonClickSignal
		{
			get;
			set;
		}

		[Inject]
		public GameRoleModule m_RoleModule
		{
			get;
			set;
		}

		[Inject]
		public GLDControl m_GldControl
		{
			get;
			set;
		}

		[SerializeField]
		private Text m_Tittle;

		[SerializeField]
		private GameReplayItemView[] m_ItemArray;

		[SerializeField]
		private RankTalkControl[] m_TalkArray;

		[SerializeField]
		private TallenorUINormalButton m_ButtonLeft;

		[SerializeField]
		private TallenorUINormalButton m_ButtonRight;

		[SerializeField]
		private TallenorUINormalButton m_ButtonPlay;

		[SerializeField]
		private RectTransform m_VideoView;

		[SerializeField]
		private RectTransform m_VideoRoot;

		[SerializeField]
		private RectTransform m_CommentView;

		private float m_MoveDistance;

		private bool m_InMove;

		[SerializeField]
		private GameReplayDataControl m_DataControl;

		private bool m_HasInitSized;

		protected override void AddListeners()
		{
			base.AddListeners();
			buttonClickSignal.AddListener(OnButtonClick);
		}

		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			buttonClickSignal.RemoveListener(OnButtonClick);
		}

		/// <summary>
		/// Play is not blocked by m_InMove; only the slide buttons are.
		/// </summary>
		private void OnButtonClick(TallenorUINormalButton button)
		{
			if (button.ButtonKey == "replay_play")
			{
				Play();
			}
			else
			{
				if (m_InMove)
				{
					return;
				}
				if (button.ButtonKey == "replay_left")
				{
					MoveLeft();
				}
				else if (button.ButtonKey == "replay_right")
				{
					MoveRight();
				}
			}
		}

		protected override void Start()
		{
			base.Start();
			UpdateUISize();
			Init();
		}

		public void Init()
		{
			m_DataControl = new GameReplayDataControl(m_RoleModule.ReplayData.replayData);
			// Slot spacing equals one slot's width, so UpdateUISize must already have set that
			// width.
			m_MoveDistance = m_ItemArray[0].rectTransform.GetWidth();
			m_ItemArray[0].transform.SetLocal_X(0f - m_MoveDistance);
			m_ItemArray[1].transform.localPosition = Vector3.zero;
			m_ItemArray[2].transform.SetLocal_X(m_MoveDistance);
			m_ItemArray[0].SetInfo(m_DataControl.leftData);
			m_ItemArray[1].SetInfo(m_DataControl.middleData);
			m_ItemArray[2].SetInfo(m_DataControl.rightData);
			// The side talk panels are parked 500 units down; only the middle one is shown.
			m_TalkArray[0].transform.SetLocal_Y(-500f);
			m_TalkArray[1].SetShowState();
			m_TalkArray[2].transform.SetLocal_Y(-500f);
			m_TalkArray[0].Init(m_DataControl.leftData);
			m_TalkArray[1].Init(m_DataControl.middleData);
			m_TalkArray[2].Init(m_DataControl.rightData);
			UpdateTittle();
		}

		private void MoveLeft()
		{
			m_InMove = true;
			// Slots are picked through the data control's cyclic indices rather than fixed
			// positions, because the physical slots rotate after each slide.
			GameReplayItemView leftItem = m_ItemArray[m_DataControl.leftIndex];
			GameReplayItemView middleItem = m_ItemArray[m_DataControl.showIndex];
			GameReplayItemView rightItem = m_ItemArray[m_DataControl.rightIndex];
			TalkMoveLeft();
			// The right slot jumps to the far left so it can become the new left neighbour once
			// the slide ends.
			rightItem.transform.SetLocal_X(0f - m_MoveDistance);
			LeanTween.moveLocalX(middleItem.gameObject, m_MoveDistance, 0.3f);
			LeanTween.moveLocalX(leftItem.gameObject, 0f, 0.3f).setOnComplete((System.Action)delegate
			{
				// Indices change only after the tween finishes. For example, showIndex 1 becomes
				// 0, so leftIndex wraps to 2, which is the slot just parked on the left, and that
				// slot is then refilled with the new left data.
				m_DataControl.showIndex--;
				m_DataControl.showID--;
				UpdateTittle();
				// The refill waits another 0.1 s before clearing m_InMove.
				LeanTween.delayedCall(base.gameObject, 0.1f, (System.Action)delegate
				{
					int leftIndex = m_DataControl.leftIndex;
					m_ItemArray[leftIndex].SetInfo(m_DataControl.leftData);
					m_TalkArray[leftIndex].Init(m_DataControl.leftData);
					m_InMove = false;
				});
			});
		}

		private void MoveRight()
		{
			m_InMove = true;
			GameReplayItemView leftItem = m_ItemArray[m_DataControl.leftIndex];
			GameReplayItemView middleItem = m_ItemArray[m_DataControl.showIndex];
			GameReplayItemView rightItem = m_ItemArray[m_DataControl.rightIndex];
			TalkMoveRight();
			// Mirror of MoveLeft: the left slot jumps to the far right and later becomes the new
			// right neighbour.
			leftItem.transform.SetLocal_X(m_MoveDistance);
			LeanTween.moveLocalX(rightItem.gameObject, 0f, 0.3f);
			LeanTween.moveLocalX(middleItem.gameObject, 0f - m_MoveDistance, 0.3f).setOnComplete((System.Action)delegate
			{
				m_DataControl.showIndex++;
				m_DataControl.showID++;
				UpdateTittle();
				LeanTween.delayedCall(base.gameObject, 0.1f, (System.Action)delegate
				{
					int rightIndex = m_DataControl.rightIndex;
					m_ItemArray[rightIndex].SetInfo(m_DataControl.rightData);
					m_TalkArray[rightIndex].Init(m_DataControl.rightData);
					m_InMove = false;
				});
			});
		}

		private void TalkMoveLeft()
		{
			RankTalkControl leftTalk = m_TalkArray[m_DataControl.leftIndex];
			RankTalkControl middleTalk = m_TalkArray[m_DataControl.showIndex];
			// The outgoing panel drops in 0.15 s. The incoming panel, passed as the complete
			// parameter, then rises to 0 in another 0.15 s.
			LeanTween.moveLocalY(middleTalk.gameObject, -500f, 0.15f).setOnCompleteParam(leftTalk.gameObject).setOnComplete(delegate(object incoming)
			{
				GameObject incomingTalk = incoming as GameObject;
				LeanTween.moveLocalY(incomingTalk, 0f, 0.15f);
			});
		}

		private void TalkMoveRight()
		{
			RankTalkControl middleTalk = m_TalkArray[m_DataControl.showIndex];
			RankTalkControl rightTalk = m_TalkArray[m_DataControl.rightIndex];
			LeanTween.moveLocalY(middleTalk.gameObject, -500f, 0.15f).setOnCompleteParam(rightTalk.gameObject).setOnComplete(delegate(object incoming)
			{
				GameObject incomingTalk = incoming as GameObject;
				LeanTween.moveLocalY(incomingTalk, 0f, 0.15f);
			});
		}

		private void Play()
		{
			// ContestReplayControl.Start reads CurReplayData, so it must be set before the scene
			// loads.
			m_RoleModule.CurReplayData = m_DataControl.middleData;
			// The coroutine runs on the main controller because unloading Map destroys this view.
			TallenorMainController.Instance.StartCoroutine(EnterContestReplay());
		}

		private IEnumerator EnterContestReplay()
		{
			TallenorMainController.Instance.TouchEnable = false;
			yield return SceneManager.UnloadSceneAsync("Map");
			yield return SceneManager.LoadSceneAsync("Empty");
			yield return new WaitForEndOfFrame();
			Resources.UnloadUnusedAssets();
			yield return new WaitForEndOfFrame();
			// Background music is paused before ContestReplay loads; ContestReplayControl unpauses
			// it on the way back to Map.
			TallenorAudio.PauseBgMusic(true);
			yield return SceneManager.LoadSceneAsync("ContestReplay");
			TallenorMainController.Instance.TouchEnable = true;
		}

		private void UpdateTittle()
		{
			ContestReplayItemData contestReplayItemData = m_DataControl.middleData;
			if (contestReplayItemData != null)
			{
				m_Tittle.text = string.Format(GameLocalization.Get("txt_website_episode"), contestReplayItemData.season, contestReplayItemData.level);
			}
			// Each arrow is shown only while a neighbour exists, and Play only while a middle
			// replay exists.
			m_ButtonLeft.gameObject.SetActive(m_DataControl.LeftEnable);
			m_ButtonRight.gameObject.SetActive(m_DataControl.RightEnable);
			m_ButtonPlay.gameObject.SetActive(m_DataControl.middleData != null);
		}

		public void UpdateUISize()
		{
			// m_HasInitSized makes this run only once.
			if (!m_HasInitSized)
			{
				m_HasInitSized = true;
				// Scales 768 and 468 by the aspect ratio. At 16:9 (about 1.778), total width is
				// about 1365.3 and video width about 832, so margin is (1365.3 − 832 − 330) / 2 ≈
				// 101.7, and the view's x is about 101.7 + 832 − 682.7 ≈ 251.
				float aspect = (float)Screen.width / Screen.height;
				float totalWidth = aspect * 768f;
				float videoWidth = aspect * 468f;
				float margin = (totalWidth - videoWidth - 330f) / 2f;
				m_VideoRoot.SetWidth(videoWidth);
				float viewX = margin + videoWidth - totalWidth / 2f;
				m_VideoView.transform.SetLocal_X(viewX);
				m_CommentView.transform.SetLocal_X(viewX);
				for (int i = 0; i < m_ItemArray.Length; i++)
				{
					m_ItemArray[i].rectTransform.SetWidth(videoWidth);
				}
			}
		}
	}
}
