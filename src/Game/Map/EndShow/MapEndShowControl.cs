/*
 * Runs the map's end-show sequence when MapEndShowStartFlowSignal fires: photo mode, rank popup,
 * season popup, then a special step of special offer or rate-us. A step returns true when it has
 * opened something that finishes later, and that stops the loop. The close callback then calls
 * StartEndShowFlow again, which rebuilds the whole queue, so each step re-checks its own
 * condition. The season and special steps skip themselves on later passes through their processed
 * flags. When a pass gets through every step without stopping, OnEndShowFlowEnded dispatches
 * MapEndShowFlowEndedSignal. MapEndShowModule binds the two signals this control uses.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using TabTale;
using ZenmeNia;
using strange.extensions.signal.impl;
using Game.GLD;
using Game.Map.Entrance;
using Game.Role;
using Game.Common;
using Game.Map.Avatar;

namespace Game.Map.EndShow
{
	public class MapEndShowControl : GameView
	{
		/// <summary>
		/// Rebuilt on every pass; it holds the steps still to try, in fixed order.
		/// </summary>
		private Queue<Func<bool>> _subFlowQueue;
		/// <summary>
		/// Set on the first pass that reaches the season step, so passes that follow a closed popup
		/// skip it rather than show it again.
		/// </summary>
		private bool _isSeasonPopupProcessed;
		private bool _isSpecialFlowProcessed;
		/// <summary>
		/// Set once the flow has ended; a special-offer popup reopened from the bubble afterwards
		/// checks it so it does not restart the flow.
		/// </summary>
		private bool _isEndShowFlowEnded;

		#region GameView
		protected override void AddListeners()
		{
			base.AddListeners();
			EndShowStartFlowSignal.AddListener(OnEndShowStartFlow);
			PopupClosedSignal.AddListener(OnPopupClosed);
		}
		protected override void RemoveListeners()
		{
			EndShowStartFlowSignal.RemoveListener(OnEndShowStartFlow);
			PopupClosedSignal.RemoveListener(OnPopupClosed);
			base.RemoveListeners();
		}
		#endregion
		#region End show
		[Inject]
		public MapEndShowStartFlowSignal EndShowStartFlowSignal { get; set; }
		[Inject]
		public MapEndShowFlowEndedSignal EndShowFlowEndedSignal { get; set; }
		[Inject]
		public MapAvatarRefreshLevelBarSignal AvatarRefreshLevelBarSignal { get; set; }
		[Inject]
		public GLDControl GLDControl { get; set; }

		private void OnEndShowStartFlow()
		{
			StartEndShowFlow();
		}

		private void InitSubflowQuene()
		{
			 _subFlowQueue = new Queue<Func<bool>>();
			_subFlowQueue.Enqueue(ShowPhotoMode);
			_subFlowQueue.Enqueue(ShowRankPopup);
			_subFlowQueue.Enqueue(ShowSeasonPopup);
			_subFlowQueue.Enqueue(StartSpecialFlow);
		}

		/// <summary>
		/// Synchronous steps return false and the loop moves on; the first step that returns true
		/// ends this call, and its close handler calls back in here. Example: the rank popup shows,
		/// RankVideoPopup closes, and a new pass re-checks photo mode and rank before it reaches
		/// season.
		/// </summary>
		private void StartEndShowFlow()
		{
			InitSubflowQuene();
			while(_subFlowQueue.Count > 0)
			{
				Func<bool> subFlow = _subFlowQueue.Dequeue();
				if(subFlow())
				{
					// mean async
					return;
				}
			}
			OnEndShowFlowEnded();
		}

		private void OnEndShowFlowEnded()
		{
			_isEndShowFlowEnded = true;
			// Notifications are registered only after the map FTUE step is done; the level bar
			// refresh and the ended signal run either way.
			if(GLDControl.FTUEUnit.IsStepCompleted(GLDFTUEStepId.Map))
			{
				TallenorMainController.PluginManager.RegisterNotifications();
			}
			AvatarRefreshLevelBarSignal.Dispatch();
			EndShowFlowEndedSignal.Dispatch();
		}
		#endregion
		#region Photo mode
		[Inject]
		public MapEntranceStartupSignal EntranceStartupSignal { get; set; }
		[Inject]
		public GameRoleModule RoleModule { get; set; }

		private bool ShowPhotoMode()
		{
			if(!RoleModule.ContestGoPhoto)
			{
				return false;
			}
			// The flag is cleared and saved before the dispatch, so the next pass does not open
			// photo mode again.
			RoleModule.ContestGoPhoto = false;
			RoleModule.SaveState();
			EntranceStartupSignal.Dispatch(MapEntranceId.Photo);
			return true;
		}
		#endregion
		#region Rank ui
		[Inject]
		public TallenorPopupClosedSignal PopupClosedSignal { get; set; }

		private void OnPopupClosed(string popupKey)
		{
			// Only the rank video popup's close restarts the flow; closes of other popups are
			// ignored.
			if(popupKey == "RankVideoPopup")
			{
				OnRankPopupClosed();
			}
		}

		private bool ShowRankPopup()
		{
			if(!RoleModule.ContestSaveData.showRank)
			{
				return false;
			}
			RankVideoPopup.Create();
			return true;
		}

		private void OnRankPopupClosed()
		{
			StartEndShowFlow();
		}
		#endregion
		#region Season ui
		private bool ShowSeasonPopup()
		{
			if(_isSeasonPopupProcessed)
			{
				return false;
			}
			_isSeasonPopupProcessed = true;
			// The flag is already set at this point, so a season step with nothing pending is also
			// skipped on later passes.
			if(!GLDControl.LevelUnit.IsEndShowFlowPending(GLDLevelEndShowFlowType.Season))
			{
				return false;
			}
			// Marked complete before the popup opens, so it stays consumed even if the popup is
			// dismissed.
			GLDControl.LevelUnit.CompleteEndShowFlow(GLDLevelEndShowFlowType.Season);
			SeasonPopup popup = SeasonPopup.Create();
			popup.onClose = OnSeasonPopupClosed;
			return true;
		}

		private void OnSeasonPopupClosed()
		{
			StartEndShowFlow();
		}
		#endregion
		#region Special flow
		private bool StartSpecialFlow()
		{
			if(_isSpecialFlowProcessed)
			{
				return false;
			}
			_isSpecialFlowProcessed = true;
			// Special offer and rate-us wait for the map FTUE step; before that step is done, this
			// step reports nothing to wait for.
			if(!GLDControl.FTUEUnit.IsStepCompleted(GLDFTUEStepId.Map))
			{
				return false;
			}
			// Rate-us is tried only when the special offer did not open a popup.
			if(StartSpecialOffer())
			{
				return true;
			}
			if(StartRateUs())
			{
				return true;
			}
			return false;
		}

		private void OnSpecialFlowEnded()
		{
			StartEndShowFlow();
		}
		#endregion
		#region Special offer
		[SerializeField]
		private Transform _specialOfferBubbleParent;
		[SerializeField]
		private string _specialOfferBubbleAssetPath = "special_offer/special_offer_bubble";
		[SerializeField]
		private string _specialOfferPopupAssetPath = "special_offer/special_offer_popup";
		private SpecialOfferPopup _specialOfferPopup;

		private bool StartSpecialOffer()
		{
			if(!GLDControl.LifeCycleUnit.ShouldShowSpecialOfferCycle)
			{
				return false;
			}
			// When a cycle is already running, the popup is not forced again; the bubble is placed
			// instead, and false lets rate-us run in the same pass.
			if(StartSpecialOfferPopup())
			{
				return true;
			}
			ShowSpecialOfferBubble();
			return false;
		}

		private bool StartSpecialOfferPopup()
		{
			if(GLDControl.LifeCycleUnit.IsSpecialOfferCycleInProgress)
			{
				return false;
			}
			// A new cycle starts its timer and opens the popup, which holds the flow until it
			// closes.
			GLDControl.LifeCycleUnit.StartSpecialOfferTimer();
			ShowSpecialOfferPopup();
			return true;
		}

		private void ShowSpecialOfferPopup()
		{
			// Keeps one popup at a time: a request while one is open does nothing.
			if(_specialOfferPopup != null)
			{
				return;
			}
			_specialOfferPopup = TallenorMainController.ShowPopup<SpecialOfferPopup>(_specialOfferPopupAssetPath);
			_specialOfferPopup.onClose = OnSpecialOfferPopupClose;
		}

		private void OnSpecialOfferPopupClose()
		{
			_specialOfferPopup = null;
			// After the popup closes, the bubble stays available as a way to reopen it. A popup the
			// bubble reopened after the flow ended does not run the flow again.
			ShowSpecialOfferBubble();
			if(!_isEndShowFlowEnded)
			{
				OnSpecialFlowEnded();
			}
		}

		private void ShowSpecialOfferBubble()
		{
			// No bubble is placed unless a cycle is running.
			if(!GLDControl.LifeCycleUnit.IsSpecialOfferCycleInProgress)
			{
				return;
			}
			SpecialOfferBubble bubble = TallenorLoad.Instantiate<SpecialOfferBubble>(_specialOfferBubbleAssetPath, _specialOfferBubbleParent, TallenorLoad.TransStayOption.Local);
			bubble.OnClickEvent += OnBubbleClicked;
		}

		private void OnBubbleClicked(TallenorUINormalButton button)
		{
			// The click hides the bubble before the popup opens; closing the popup places a bubble
			// again.
			SpecialOfferBubble bubble = button as SpecialOfferBubble;
			if(bubble != null)
			{
				bubble.Hide();
			}
			ShowSpecialOfferPopup();
		}
		#endregion
		#region Rate us
		[Inject]
		public IRateUsService RateUsService { get; set; }
		[SerializeField]
		private string _rateUsPopupAssetPath = "Panel_RateUSPop";

		private bool StartRateUs()
		{
			if(!GLDControl.LevelUnit.IsEndShowFlowPending(GLDLevelEndShowFlowType.RateUs))
			{
				return false;
			}
			// The pending rate-us marker is completed before the service check, so it is used up
			// even when no popup shows. Only the concrete RateUsService is queried; any other
			// injected implementation shows nothing.
			GLDControl.LevelUnit.CompleteEndShowFlow(GLDLevelEndShowFlowType.RateUs);
			RateUsService service = RateUsService as RateUsService;
			if(service == null || !service.ShouldShowRateUs())
			{
				return false;
			}
			ShowRateUsPopup();
			return true;
		}

		private void ShowRateUsPopup()
		{
			GameRateUsPopup popup = TallenorMainController.ShowPopup<GameRateUsPopup>(_rateUsPopupAssetPath);
			popup.onClose = OnRateUsPopupClose;
		}

		private void OnRateUsPopupClose()
		{
			// Closing rate-us resumes the end-show flow with a new pass.
			OnSpecialFlowEnded();
		}
		#endregion
	}

	public class MapEndShowStartFlowSignal : Signal { }

	public class MapEndShowFlowEndedSignal : Signal { }

	public class MapEndShowModule : TallenorModuleBase
	{
		#region TallenorModule

		protected override void InitSignals()
		{
			base.InitSignals();
			Bind<MapEndShowStartFlowSignal>();
			Bind<MapEndShowFlowEndedSignal>();
		}

		protected override void CleanSignals()
		{
			Unbind<MapEndShowStartFlowSignal>();
			Unbind<MapEndShowFlowEndedSignal>();
			base.CleanSignals();
		}
		#endregion
	}
}
