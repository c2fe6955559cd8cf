/*
 * Arbitrates between gesture and finger signals so that a touch type configured as higher priority
 * suppresses lower ones. Callers declare priorities with SetTouchPriorities and subscribe with
 * EnableTouch and DisableTouch. The first listener of a type hooks its injected signal and the
 * last one unhooks it. An incoming event is dropped if it lands on UI in the type's layer mask, or
 * if a higher type is active or ended within EndingFrameSpan frames. Otherwise the type is marked
 * processing, lower types in progress are cancelled and the event goes to the listeners. The state
 * lives in three PriorityTouchType flag masks: processing, active and recently ended.
 */
using System;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZenmeNia.TouchPriority
{
    public class TouchPriorityControl : GameView
    {
        //Private Fields
        private readonly Dictionary<PriorityTouchType, TouchPriorityConfigData> _priorityConfigDataDic
            = new Dictionary<PriorityTouchType, TouchPriorityConfigData>();

        /// <summary>
        /// Holds one listener container per touch type. An entry is added together with hooking the
        /// type's signal and removed together with unhooking it in RemoveEmptyEventData.
        /// </summary>
        private readonly Dictionary<PriorityTouchType, TouchPriorityEventData> _eventDataDic
            = new Dictionary<PriorityTouchType, TouchPriorityEventData>();

        /// <summary>
        /// Number of frames a just-ended higher-priority touch keeps blocking lower ones: a touch
        /// ended at frame 100 with span 3 blocks through frame 102 and is cleared on frame 103.
        /// </summary>
        private int _endingFrameSpan = 3;

        /// <summary>
        /// Types whose current touch passed the priority check and is forwarded to listeners.
        /// </summary>
        private PriorityTouchType _processingTouchTypes;
        /// <summary>
        /// Continuous gestures between Started and Ended. The flag is set even when the gesture is
        /// ignored or blocked, so the gesture still blocks lower types.
        /// </summary>
        private PriorityTouchType _activingTouchTypes;
        /// <summary>
        /// Recently ended types. They all share the single _endingFrameCount timestamp, so a new
        /// ending restarts the window for every flag.
        /// </summary>
        private PriorityTouchType _endingTouchTypes;
        private int _endingFrameCount;

        /// <summary>
        /// Input.multiTouchEnabled as it was before the first multi-finger type registered,
        /// restored after the last one unregisters.
        /// </summary>
        private bool _originMultiTouchEnabled;

        /// <summary>
        /// Multi-finger types currently listened to; multi-touch stays forced on while this mask is
        /// non-zero.
        /// </summary>
        private PriorityTouchType _registeredMultiTouchTouchTypeFlags;

        /// <summary>
        /// When false, Input.multiTouchEnabled is never changed by this view.
        /// </summary>
        [SerializeField] private bool _isOriginMultiTouchRecorded = true;

        /// <summary>
        /// Per-type UI layers that make a touch be ignored; a type without an entry uses
        /// Physics.DefaultRaycastLayers.
        /// </summary>
        private readonly Dictionary<PriorityTouchType, LayerMask> _ignoreTouchUILayerMasks
            = new Dictionary<PriorityTouchType, LayerMask>();

        protected override void RemoveListeners()
        {
            // Teardown unhooks every signal; the entries in _eventDataDic stay.
            UnListenAllEvents();

            base.RemoveListeners();
        }

        public void SetTouchPriorities(PriorityTouchType touchType, params PriorityTouchType[] lowPriorityTouchTypes)
        {
            TouchPriorityConfigData data = GetOrAddPriorityConfigData(touchType);
            // Replaces this type's list of lower types; an explicit null leaves it with none.
            data.LowPriorityTouchTypes = lowPriorityTouchTypes;

            if (lowPriorityTouchTypes == null)
            {
                return;
            }

            lowPriorityTouchTypes.ForEach((lowPriorityTouchType) =>
            {
                TouchPriorityConfigData lowData = GetOrAddPriorityConfigData(lowPriorityTouchType);

                if (lowData == null)
                {
                    return;
                }

                // This reverse link lets a lower type read, as one mask, every type that can block
                // it.
                lowData.HighPriorityTouchTypes |= touchType;
            });
        }

        private TouchPriorityConfigData GetOrAddPriorityConfigData(PriorityTouchType touchType)
        {
            // Entries are created lazily, so asking about an unconfigured type adds an empty entry
            // with no priorities.
            if (_priorityConfigDataDic.ContainsKey(touchType))
            {
                return _priorityConfigDataDic[touchType];
            }

            var data = new TouchPriorityConfigData(touchType);
            _priorityConfigDataDic.Add(touchType, data);

            return data;
        }

        private void CancelLowPriorityTouchProcess(PriorityTouchType touchType)
        {
            TouchPriorityConfigData data = GetOrAddPriorityConfigData(touchType);

            if (data.LowPriorityTouchTypes != null)
            {
                // CancelEventDataProcess recurses into each lower type's own list, so cancelling
                // cascades: with Pinch over Drag over Tap, starting Pinch cancels Drag and then
                // Tap. The priority links must form no cycle, or this recursion does not end.
                data.LowPriorityTouchTypes.ForEach(CancelEventDataProcess);
            }
        }

        private TouchPriorityGenericEventData<T> GetOrAddEventData<T>(PriorityTouchType touchType) where T : class, new()
        {
            TouchPriorityGenericEventData<T> eventData;

            if (_eventDataDic.ContainsKey(touchType))
            {
                // All listeners of one type must use the same T. A different T logs an error and
                // returns null, and EnableTouch then adds nothing.
                eventData = _eventDataDic[touchType] as TouchPriorityGenericEventData<T>;

                if (eventData == null)
                {
                    Debug.LogErrorFormat("{0}->GetOrAddEventData: can NOT convert touch [{1}] to type [{2}].",
                        GetType().Name, touchType, typeof(T).Name);
                }

                return eventData;
            }

            eventData = new TouchPriorityGenericEventData<T>(touchType);
            _eventDataDic.Add(touchType, eventData);

            // The signal is hooked only here, once per type, when the type's first container is
            // created.
            ListenTouch(touchType);

            return eventData;
        }

        /// <summary>
        /// Unsubscribes from the signal only once the last listener is gone. A gesture of the type
        /// in progress then never hears its Ended, so its processing and active flags are cleared
        /// here.
        /// </summary>
        private void RemoveEmptyEventData(PriorityTouchType touchType)
        {
            if (!_eventDataDic.ContainsKey(touchType))
            {
                return;
            }

            TouchPriorityEventData eventData = _eventDataDic[touchType];

            if (eventData.HasListener)
            {
                return;
            }

            EndTouchProcess(touchType);
            // The active flag is cleared directly, not through EndTouchActiving, so no ending
            // window is recorded.
            _activingTouchTypes &= ~touchType;
            UnListenTouch(touchType);
            // With the entry gone, the next EnableTouch for this type creates a new container and
            // hooks the signal again.
            _eventDataDic.Remove(touchType);
        }

        private bool ProcessEventData(PriorityTouchType touchType, object touchData)
        {
            // Listeners hear a touch only while its type is processing. The result tells OnGesture
            // whether there is a process to end.
            if (!IsTouchProcessing(touchType))
            {
                return false;
            }

            TouchPriorityEventData eventData = _eventDataDic.GetValue(touchType);

            if (eventData == null)
            {
                return false;
            }

            eventData.ProcessTouch(touchData);

            return true;
        }

        private void CancelEventDataProcess(PriorityTouchType touchType)
        {
            if (IsTouchProcessing(touchType))
            {
                // The flag is cleared before the synthetic end is sent, so the real gesture's
                // later Updated and Ended events are no longer forwarded. Its active flag stays
                // set until the real Ended arrives.
                EndTouchProcess(touchType);

                TouchPriorityEventData eventData = _eventDataDic.GetValue(touchType);

                if (eventData != null)
                {
                    // CancelTouchProcess calls the listeners directly, bypassing the processing
                    // check that was just cleared.
                    eventData.CancelTouchProcess();
                }
            }

            // This runs even when this type was idle, so cancelling still continues down the
            // chain.
            CancelLowPriorityTouchProcess(touchType);
        }

        private void UnListenAllEvents()
        {
            // Each unhook also unregisters multi-touch, so the original setting returns once no
            // multi-finger type remains.
            _eventDataDic.Keys.ForEach(UnListenTouch);
        }

        public void EnableTouch<T>(PriorityTouchType touchType, Action<T> onTouchAction) where T : class, new()
        {
            // A null callback is ignored. Adding the same callback twice subscribes it twice, as
            // with any C# event.
            if (onTouchAction == null)
            {
                return;
            }

            TouchPriorityGenericEventData<T> eventData = GetOrAddEventData<T>(touchType);

            if (eventData != null)
            {
                eventData.OnTouch += onTouchAction;
            }
        }

        public void DisableTouch<T>(PriorityTouchType touchType, Action<T> onTouchAction) where T : class, new()
        {
            if (onTouchAction == null)
            {
                return;
            }

            // An unknown type, or a T that differs from the container's, is ignored.
            if (!_eventDataDic.ContainsKey(touchType))
            {
                return;
            }

            TouchPriorityGenericEventData<T> eventData
                = _eventDataDic[touchType] as TouchPriorityGenericEventData<T>;

            if (eventData == null)
            {
                return;
            }

            eventData.OnTouch -= onTouchAction;
            // The container is dropped and the signal unhooked only if this was the last listener.
            RemoveEmptyEventData(touchType);
        }

        public int EndingFrameSpan
        {
            get { return _endingFrameSpan; }
            set { _endingFrameSpan = value; }
        }

        private bool IsTouchProcessing(PriorityTouchType touchType)
        {
            // With a combined mask, this is true when any of its types is processing.
            return (_processingTouchTypes & touchType) != 0;
        }

        private bool StartTouchProcess(PriorityTouchType touchType)
        {
            // The type is blocked while any higher type is active or inside its ending window, and
            // it is then not processed for this touch at all.
            if (IsHighPriorityTouchActivingOrEnding(touchType))
            {
                return false;
            }

            _processingTouchTypes |= touchType;

            // Taking over cancels lower types already in progress, so only the highest started
            // type keeps receiving events.
            CancelLowPriorityTouchProcess(touchType);

            return true;
        }

        private void EndTouchProcess(PriorityTouchType touchType)
        {
            _processingTouchTypes &= ~touchType;
        }

        private bool IsTouchActiving(PriorityTouchType touchType)
        {
            return (_activingTouchTypes & touchType) != 0;
        }

        private void StartTouchActiving(PriorityTouchType touchType)
        {
            _activingTouchTypes |= touchType;
        }

        private void EndTouchActiving(PriorityTouchType touchType)
        {
            _activingTouchTypes &= ~touchType;

            // The ending is recorded after the active flag clears, so the type keeps blocking
            // lower ones for EndingFrameSpan more frames.
            RecordTouchEnding(touchType);
        }

        private bool IsTouchEnding(PriorityTouchType touchType)
        {
            return (_endingTouchTypes & touchType) != 0;
        }

        private void RegisterTouchEnding(PriorityTouchType touchType)
        {
            _endingTouchTypes |= touchType;
            // One timestamp serves all ending flags, and each registration moves it to the current
            // frame.
            _endingFrameCount = Time.frameCount;
        }

        private void UnRegisterTouchEnding(PriorityTouchType touchType)
        {
            _endingTouchTypes &= ~touchType;
            // Clearing a type's ending also clears the endings of every type below it,
            // recursively.
            UnRegisterLowPriorityTouchEnding(touchType);

            if ((int)_endingTouchTypes == 0)
            {
                // Zero marks that no ending window is open.
                _endingFrameCount = 0;
            }
        }

        private void CleanExpiredTouchEnding()
        {
            // The window stays open while fewer than EndingFrameSpan frames have passed since the
            // last registration. After that, every ending flag is cleared at once.
            if (Time.frameCount < _endingFrameCount + EndingFrameSpan)
            {
                return;
            }

            _endingTouchTypes = PriorityTouchType.None;
            _endingFrameCount = 0;
        }

        private void RecordTouchEnding(PriorityTouchType touchType)
        {
            // A higher type that is still active or ending already blocks everything this type
            // would block, so this type's end is not recorded.
            if (IsHighPriorityTouchActivingOrEnding(touchType))
            {
                return;
            }

            RegisterTouchEnding(touchType);

            // Only this type is ending, so there are no lower endings to clear.
            if (_endingTouchTypes == touchType)
            {
                return;
            }

            // Example: with Drag already ending and Pinch, which is above it, now ending, Drag's
            // flag is cleared and only Pinch's remains.
            UnRegisterLowPriorityTouchEnding(touchType);
        }

        private bool IsHighPriorityTouchActivingOrEnding(PriorityTouchType touchType)
        {
            // This reads the reverse mask built by SetTouchPriorities. A type with no higher types
            // has mask None and is never blocked.
            TouchPriorityConfigData data = GetOrAddPriorityConfigData(touchType);

            if (IsTouchActiving(data.HighPriorityTouchTypes))
            {
                return true;
            }

            // Stale endings are expired here, just before they are read, because nothing else
            // clears them each frame.
            CleanExpiredTouchEnding();

            return IsTouchEnding(data.HighPriorityTouchTypes);
        }

        private void UnRegisterLowPriorityTouchEnding(PriorityTouchType touchType)
        {
            TouchPriorityConfigData data = GetOrAddPriorityConfigData(touchType);

            if (data.LowPriorityTouchTypes == null)
            {
                return;
            }

            data.LowPriorityTouchTypes.ForEach(UnRegisterTouchEnding);
        }


        /// <summary>
        /// Injected signals; ListenTouch and UnListenTouch hook each one to the handler for its
        /// type.
        /// </summary>
        [Inject] public TapGestureSignal TapGestureSignal { get; set; }
        [Inject] public DragGestureSignal DragGestureSignal { get; set; }
        [Inject] public SwipeGestureSignal SwipeGestureSignal { get; set; }
        [Inject] public PinchGestureSignal PinchGestureSignal { get; set; }
        [Inject] public TwoFingerDragGestureSignal TwoFingerDragGestureSignal { get; set; }
        [Inject] public TwistGestureSignal TwistGestureSignal { get; set; }

        [Inject] public DownEventSignal DownEventSignal { get; set; }
        [Inject] public UpEventSignal UpEventSignal { get; set; }

        private void ListenTouch(PriorityTouchType touchType)
        {
            // Only single-flag values have a signal; a combined mask falls to the default case and
            // is not hooked.
            switch (touchType)
            {
                case PriorityTouchType.Tap:
                    TapGestureSignal.AddListener(OnSceneTap);
                    break;
                case PriorityTouchType.Drag:
                    DragGestureSignal.AddListener(OnSceneDrag);
                    break;
                case PriorityTouchType.Swipe:
                    SwipeGestureSignal.AddListener(OnSceneSwipe);
                    break;
                case PriorityTouchType.Pinch:
                    PinchGestureSignal.AddListener(OnScenePinch);
                    break;
                case PriorityTouchType.TwoFingerDrag:
                    // TwoFingerDrag uses the DragGesture payload type, as Drag does, but comes
                    // from its own signal.
                    TwoFingerDragGestureSignal.AddListener(OnSceneTwoFingerDrag);
                    break;
                case PriorityTouchType.Twist:
                    TwistGestureSignal.AddListener(OnSceneTwist);
                    break;
                case PriorityTouchType.FingerDown:
                    DownEventSignal.AddListener(OnSceneFingerDown);
                    break;
                case PriorityTouchType.FingerUp:
                    UpEventSignal.AddListener(OnSceneFingerUp);
                    break;
                default:
                    Debug.LogErrorFormat("{0}->ListenTouch: touch type [{1}] NOT be supported now.",
                        GetType().Name, touchType);
                    break;
            }

            // This runs even for unsupported types; RegisterMultiTouch itself skips types outside
            // All_MultiGesture.
            RegisterMultiTouch(touchType);
        }

        private void UnListenTouch(PriorityTouchType touchType)
        {
            switch (touchType)
            {
                case PriorityTouchType.Tap:
                    TapGestureSignal.RemoveListener(OnSceneTap);
                    break;
                case PriorityTouchType.Drag:
                    DragGestureSignal.RemoveListener(OnSceneDrag);
                    break;
                case PriorityTouchType.Swipe:
                    SwipeGestureSignal.RemoveListener(OnSceneSwipe);
                    break;
                case PriorityTouchType.Pinch:
                    PinchGestureSignal.RemoveListener(OnScenePinch);
                    break;
                case PriorityTouchType.TwoFingerDrag:
                    TwoFingerDragGestureSignal.RemoveListener(OnSceneTwoFingerDrag);
                    break;
                case PriorityTouchType.Twist:
                    TwistGestureSignal.RemoveListener(OnSceneTwist);
                    break;
                case PriorityTouchType.FingerDown:
                    DownEventSignal.RemoveListener(OnSceneFingerDown);
                    break;
                case PriorityTouchType.FingerUp:
                    UpEventSignal.RemoveListener(OnSceneFingerUp);
                    break;
                default:
                    Debug.LogErrorFormat("{0}->UnListenTouch: touch type [{1}] NOT be supported now.",
                        GetType().Name, touchType);
                    break;
            }

            UnRegisterMultiTouch(touchType);
        }

        /// <summary>
        /// Which OnGesture overload runs depends on the gesture's static type, continuous or
        /// discrete.
        /// </summary>
        private void OnSceneTap(TapGesture tapGesture)
        {
            OnGesture(PriorityTouchType.Tap, tapGesture);
        }

        private void OnSceneDrag(DragGesture dragGesture)
        {
            OnGesture(PriorityTouchType.Drag, dragGesture);
        }

        private void OnSceneSwipe(SwipeGesture swipeGesture)
        {
            OnGesture(PriorityTouchType.Swipe, swipeGesture);
        }

        private void OnScenePinch(PinchGesture pinchGesture)
        {
            OnGesture(PriorityTouchType.Pinch, pinchGesture);
        }

        private void OnSceneTwoFingerDrag(DragGesture dragGesture)
        {
            OnGesture(PriorityTouchType.TwoFingerDrag, dragGesture);
        }

        private void OnSceneTwist(TwistGesture twistGesture)
        {
            OnGesture(PriorityTouchType.Twist, twistGesture);
        }

        private void OnSceneFingerDown(FingerDownEvent fingerDownEvent)
        {
            OnFingerEvent(PriorityTouchType.FingerDown, fingerDownEvent);
        }

        private void OnSceneFingerUp(FingerUpEvent fingerUpEvent)
        {
            OnFingerEvent(PriorityTouchType.FingerUp, fingerUpEvent);
        }

        private void OnGesture(PriorityTouchType touchType, ContinuousGesture gesture)
        {
            switch (gesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    // The gesture is marked active before the UI and priority checks, so even an
                    // ignored or blocked gesture blocks lower types until it ends.
                    StartTouchActiving(touchType);

                    if (ShouldIgnoreTouch(touchType, gesture.StartPosition))
                    {
                        break;
                    }

                    if (!StartTouchProcess(touchType))
                    {
                        break;
                    }

                    ProcessEventData(touchType, gesture);
                    break;

                case ContinuousGesturePhase.Updated:
                    // An update is forwarded only while this type is still processing, so a
                    // blocked or cancelled gesture sends nothing further.
                    ProcessEventData(touchType, gesture);
                    break;

                case ContinuousGesturePhase.Ended:
                    // The final event reaches listeners before the process ends; if the type was
                    // not processing, nothing is sent.
                    if (ProcessEventData(touchType, gesture))
                    {
                        EndTouchProcess(touchType);
                    }

                    // This always runs and starts the ending window that blocks lower types for a
                    // few frames.
                    EndTouchActiving(touchType);
                    break;
            }
        }

        /// <summary>
        /// Discrete gestures finish in one call: they are processed and ended at once and never set
        /// the active or ending flags, so they block nothing afterwards.
        /// </summary>
        private void OnGesture(PriorityTouchType touchType, DiscreteGesture gesture)
        {
            if (ShouldIgnoreTouch(touchType, gesture.Position))
            {
                return;
            }

            if (!StartTouchProcess(touchType))
            {
                return;
            }

            ProcessEventData(touchType, gesture);
            EndTouchProcess(touchType);
        }

        /// <summary>
        /// Finger events follow the same single-shot flow as discrete gestures.
        /// </summary>
        private void OnFingerEvent(PriorityTouchType touchType, FingerEvent fingerEvent)
        {
            if (ShouldIgnoreTouch(touchType, fingerEvent.Position))
            {
                return;
            }

            if (!StartTouchProcess(touchType))
            {
                return;
            }

            ProcessEventData(touchType, fingerEvent);
            EndTouchProcess(touchType);
        }

        public bool IsOriginMultiTouchRecorded
        {
            get { return _isOriginMultiTouchRecorded; }
            set { _isOriginMultiTouchRecorded = value; }
        }

        private void RegisterMultiTouch(PriorityTouchType touchType)
        {
            // Each type is counted once, so a repeat registration changes nothing.
            if ((touchType & _registeredMultiTouchTouchTypeFlags) != 0)
            {
                return;
            }

            if ((touchType & PriorityTouchType.All_MultiGesture) == 0)
            {
                return;
            }

            // The first multi-finger registration saves the current setting and forces multi-touch
            // on, and later ones only add their flag. With Pinch and then Twist, only Pinch saves
            // the setting.
            if (_isOriginMultiTouchRecorded && _registeredMultiTouchTouchTypeFlags == 0)
            {
                _originMultiTouchEnabled = Input.multiTouchEnabled;
                Input.multiTouchEnabled = true;
            }

            _registeredMultiTouchTouchTypeFlags |= touchType;
        }

        private void UnRegisterMultiTouch(PriorityTouchType touchType)
        {
            if ((touchType & _registeredMultiTouchTouchTypeFlags) == 0)
            {
                return;
            }

            _registeredMultiTouchTouchTypeFlags &= ~touchType;

            // The saved value returns after the last multi-finger type leaves.
            if (_isOriginMultiTouchRecorded && _registeredMultiTouchTouchTypeFlags == 0)
            {
                Input.multiTouchEnabled = _originMultiTouchEnabled;
            }
        }

        public void SetIgnoreTouchUILayers(PriorityTouchType touchType, LayerMask uiLayerMask)
        {
            // A later call for the same type replaces its mask.
            if (_ignoreTouchUILayerMasks.ContainsKey(touchType))
            {
                _ignoreTouchUILayerMasks[touchType] = uiLayerMask;
                return;
            }

            _ignoreTouchUILayerMasks.Add(touchType, uiLayerMask);
        }

        private bool ShouldIgnoreTouch(PriorityTouchType touchType, Vector2 screenPosition)
        {
            // Without a mask of its own, a type's touch is ignored on a UI hit on any layer except
            // Ignore Raycast.
            LayerMask uiLayerMask = _ignoreTouchUILayerMasks.ContainsKey(touchType)
                ? _ignoreTouchUILayerMasks[touchType]
                : (LayerMask)Physics.DefaultRaycastLayers;

            return PointOverGui(screenPosition, uiLayerMask);
        }


#region Raycast UI

        /// <summary>
        /// Every call shares this list, and RaycastGui returns it directly. Its contents change on
        /// the next call, so callers must copy it to keep them.
        /// </summary>
        private static readonly List<RaycastResult> _tempRaycastResults = new List<RaycastResult>(10);

        public static bool PointOverGui(Vector2 screenPosition)
        {
            LayerMask uiLayerMask = Physics.DefaultRaycastLayers;

            return PointOverGui(screenPosition, uiLayerMask);
        }

        public static bool PointOverGui(Vector2 screenPosition, LayerMask layerMask)
        {
            return RaycastGui(screenPosition, layerMask).Count > 0;
        }

        public static List<RaycastResult> RaycastGui(Vector2 screenPosition)
        {
            LayerMask uiLayerMask = Physics.DefaultRaycastLayers;

            return RaycastGui(screenPosition, uiLayerMask);
        }

        public static List<RaycastResult> RaycastGui(Vector2 screenPosition, LayerMask layerMask)
        {
            _tempRaycastResults.Clear();

            // With no current EventSystem the cleared list is returned, so PointOverGui reports
            // false.
            var eventSystem = EventSystem.current;

            if (eventSystem != null)
            {
                // The pointer data is reused and is only created or reset when EventSystem.current
                // changes.
                if (eventSystem != _tempEventSystem)
                {
                    _tempEventSystem = eventSystem;

                    if (_tempPointerEventData == null)
                    {
                        _tempPointerEventData = new PointerEventData(_tempEventSystem);
                    }
                    else
                    {
                        _tempPointerEventData.Reset();
                    }
                }

                _tempPointerEventData.position = screenPosition;

                eventSystem.RaycastAll(_tempPointerEventData, _tempRaycastResults);

                if (_tempRaycastResults.Count > 0)
                {
                    // The loop walks backwards so RemoveAt does not shift entries still to be
                    // visited. A hit on layer 5 gives mask 32 and is kept only if bit 5 is set in
                    // layerMask.
                    for (int index = _tempRaycastResults.Count - 1; index >= 0; index--)
                    {
                        RaycastResult raycastResult = _tempRaycastResults[index];
                        int uiRaycastMask = 1 << raycastResult.gameObject.layer;

                        if ((uiRaycastMask & layerMask) == 0)
                        {
                            _tempRaycastResults.RemoveAt(index);
                            continue;
                        }
                    }
                }
            }

            return _tempRaycastResults;
        }

        // Cached for temporary raycasting.
        private static PointerEventData _tempPointerEventData;
        /// <summary>
        /// The EventSystem that the cached pointer data was last prepared for.
        /// </summary>
        private static EventSystem _tempEventSystem;

        #endregion
    }
}
