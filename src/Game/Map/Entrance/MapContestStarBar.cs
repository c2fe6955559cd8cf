/*
 * Draws the contest star bar. Start fits the star slots to FinalStarMaxCount and lights the stars
 * already earned, leaving pending styling types dark. When an entrance exits, a coroutine flies
 * one star per pending styling type from that entrance's NPC to the next dark slot and lights it.
 * When an entrance is about to be entered, any running fly-in is stopped and the pending stars are
 * lit at once; when a store popup closes, the bar is redrawn from the current counts. Once stars
 * settle, the pending list is cleared and, if the display is full, a looping light animation
 * starts and the fill-full signal is dispatched.
 */
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using TabTale;
using UnityEngine;
namespace Game.Map.Entrance
{
    using GLD;

    public class MapContestStarBar : GameView
    {
        [Header("Stars")]
        [SerializeField]
        GameObject[] _drakStars;
        [SerializeField]
        GameObject[] _lightStars;

        /// <summary>
        /// Number of slots in use, set by AlignStars.
        /// </summary>
        int _starTotalCount;
        /// <summary>
        /// How many leading slots are lit; it advances as each star lands.
        /// </summary>
        int _starLightCount;

        [Header("Styling Star")]
        [SerializeField]
        GameObject _stylingStarPrefab;
        [SerializeField]
        Transform _stylingStarParent;
        [SerializeField]
        float _stylingStarFlyTime = 1.0f;

        /// <summary>
        /// Handle of the running fly-in coroutine, kept so StopAddStylingStars can stop it; null
        /// when none runs.
        /// </summary>
        IEnumerator _stylingStarEnumerator;
        /// <summary>
        /// The star now in flight, destroyed if the fly-in is stopped mid-flight.
        /// </summary>
        GameObject _stylingStarGo;

        [Header("Light Effect")]
        [SerializeField]
        Renderer _lightRenderer;
        [SerializeField]
        Texture2D[] _lightAnimTextures;
        [SerializeField]
        float _lightAnimInterval = 0.2f;

        protected override void Start()
        {
            base.Start();
            // AlignStars must run first, because InitStars loops over _starTotalCount, which
            // AlignStars sets.
            AlignStars();
            InitStars();
        }

        #region Add Listeners

        protected override void AddListeners()
        {
            base.AddListeners();
            EntranceWillEnterSignal.AddListener(OnEntranceWillEnter);
            EntranceExitedSignal.AddListener(OnEntranceExited);
            PopupClosedSignal.AddListener(OnPopupClosed);
        }

        protected override void RemoveListeners()
        {
            EntranceWillEnterSignal.RemoveListener(OnEntranceWillEnter);
            EntranceExitedSignal.RemoveListener(OnEntranceExited);
            PopupClosedSignal.RemoveListener(OnPopupClosed);
            base.RemoveListeners();
        }

        #endregion

        #region Event Process

        [Inject]
        public MapEntranceWillEnterSignal EntranceWillEnterSignal { get; set; }

        [Inject]
        public MapEntranceExitedSignal EntranceExitedSignal { get; set; }

        [Inject]
        public MapContestStarFillFullSignal ContestStarFillFullSignal { get; set; }

        [Inject]
        public TallenorPopupClosedSignal PopupClosedSignal { get; set; }

        void OnEntranceExited(MapEntranceId entranceId)
        {
            // Any earlier fly-in is stopped first, so only one runs and a single handle is held.
            StopAddStylingStars();
            _stylingStarEnumerator = AddStylingStarsAsync();
            StartCoroutine(_stylingStarEnumerator);
        }

        void OnEntranceWillEnter(MapEntranceId entranceId)
        {
            // An entrance is about to be entered, so the animation is skipped and pending stars
            // are lit at once.
            StopAddStylingStars();
            AddStylingStarsDirectly();
        }

        void OnPopupClosed(string popupKey)
        {
            switch (popupKey)
            {
                case TallenorPopupKeys.MiniStore:
                case TallenorPopupKeys.MainStore:
                    // After a store popup closes, the bar is redrawn from the current counts
                    // without animation.
                    StopAddStylingStars();
                    InitStars();
                    break;
            }
        }

        void CheckStarFull()
        {
            // Both the light effect and the signal follow every call made while the display is
            // full.
            if (!GLDControl.StylingUnit.IsFinalStarDisplayFull) return;

            ShowLightEffect();
            ContestStarFillFullSignal.Dispatch();
        }

        #endregion

        [Inject]
        public GLDControl GLDControl { get; set; }

        void InitStars()
        {
            int finalStarCount;
            int addedStylingTypeCount;

            finalStarCount = GLDControl.StylingUnit.FinalStarCount;
            addedStylingTypeCount = GLDControl.StylingUnit.WillAddStylingTypes.Count;

            // Pending styling types stay dark because the fly-in lights them; e.g. 5 final stars
            // with 2 pending lights 3 slots, while 1 star with 2 pending clamps to 0.
            _starLightCount = Mathf.Max(finalStarCount - addedStylingTypeCount, 0);

            // Every slot in use is set, so slots above the count are turned dark again.
            for (int i = 0; i < _starTotalCount; i++)
            {
                LightenStar(i, i < _starLightCount);
            }

            CheckStarFull();
        }

        void LightenStar(int starIndex, bool toLight)
        {
            // The index guards let the two arrays differ in length; a slot missing from one array
            // only changes the other.
            if (starIndex < _drakStars.Length)
            {
                _drakStars[starIndex].SetActive(!toLight);
            }

            if (starIndex < _lightStars.Length)
            {
                _lightStars[starIndex].SetActive(toLight);
            }
        }

        /// <summary>
        /// Fits the serialized rows to FinalStarMaxCount. With enough objects the count is capped
        /// at the longer array and positions are kept. With fewer slots, the used ones are
        /// re-centred on the midpoint of the original row and the rest are hidden.
        /// </summary>
        void AlignStars()
        {
            _starTotalCount = GLDControl.StylingUnit.FinalStarMaxCount;
            int maxStarCount = Mathf.Max(_drakStars.Length, _lightStars.Length);
            if (_starTotalCount >= maxStarCount)
            {
                _starTotalCount = maxStarCount;
                return;
            }

            // The longer array sets the row's span, and both arrays share its positions.
            GameObject[] stars = _lightStars.Length >= _drakStars.Length ? _lightStars : _drakStars;

            Vector3 firstStarPos = stars[0].transform.position;
            Vector3 lastStarPos = stars[stars.Length - 1].transform.position;
            // Spacing divides the first-to-last distance by the count, not the count minus one, so
            // it is tighter than the original; e.g. 5 stars from x=0 to x=8 step 1.6 instead of 2.
            Vector3 offset = (lastStarPos - firstStarPos) / stars.Length;

            // The row starts half the used span before the midpoint, which centres it; with 3
            // slots in the example, 4 minus 1.6 gives 2.4, then 4.0 and 5.6.
            Vector3 newFirstStarPos = (firstStarPos + lastStarPos) / 2 - offset * (_starTotalCount - 1) / 2;

            for (int i = 0; i < maxStarCount; i++)
            {
                if (i < _lightStars.Length)
                {
                    if (i < _starTotalCount)
                    {
                        _lightStars[i].transform.position = newFirstStarPos;
                    }
                    else
                    {
                        _lightStars[i].SetActive(false);
                    }
                }

                if (i < _drakStars.Length)
                {
                    if (i < _starTotalCount)
                    {
                        _drakStars[i].transform.position = newFirstStarPos;
                    }
                    else
                    {
                        _drakStars[i].SetActive(false);
                    }
                }

                // The position advances for every index, but hidden slots never receive it.
                newFirstStarPos += offset;
            }
        }
        
        [Inject]
        public TallenorSceneModuleBase SceneModuleBase { get; set; }
        
        [Inject]
        public MapEntranceControlModule EntranceControlModule { get; set; }

        IEnumerator AddStylingStarsAsync()
        {
            List<GLDStylingType> willAddedStylingTypes = GLDControl.StylingUnit.WillAddStylingTypes;
            // A missing map scene manager or canvas leaves the matching camera null, which is
            // passed on to ConvertCameraPos.
            MapSceneManager sceneManager = SceneModuleBase.SceneManager as MapSceneManager;
            UnityEngine.Camera mainCamera = sceneManager != null ? sceneManager.CameraEntity.OutputCamera : null;
            Canvas uiCanvas = _stylingStarParent.GetComponentInParent<Canvas>();
            UnityEngine.Camera uiCamera = uiCanvas != null ? uiCanvas.worldCamera : null;

            foreach (GLDStylingType stylingType in willAddedStylingTypes)
            {
                MapEntranceBase entrance = EntranceControlModule.Control.GetStylingEntrance(stylingType);
                // A pending type with no registered entrance ends the coroutine here, skipping
                // OnStylingStarAdded, so the pending list is kept, no full check runs and
                // _stylingStarEnumerator stays set.
                if (entrance == null)
                {
                    yield break;
                }

                // The target is the next unlit slot, clamped to the last usable one; e.g. with 3
                // lit, 5 slots and 5 light stars it is index 3, and once 5 are lit it stays at 4.
                int targetStarIndex = Mathf.Min(new int[]{_starLightCount, _starTotalCount - 1, _lightStars.Length - 1});
                _stylingStarGo = TallenorLoad.Instantiate(_stylingStarPrefab, _stylingStarParent, TallenorLoad.TransStayOption.Local);
                Vector3 startPos = entrance.NPC.CenterPos;
                Vector3 endPos = _lightStars[targetStarIndex].transform.position;

                TallenorAudio.PlaySound("button_click_06");

                // The star lands before the slot is lit and the count advances, so stopping
                // mid-flight leaves the slot dark.
                yield return FlyStylingStar(_stylingStarGo, startPos, endPos, mainCamera, uiCamera);
                Destroy(_stylingStarGo);
                _stylingStarGo = null;
                LightenStar(targetStarIndex, true);

                TallenorAudio.PlaySound("button_click_07");

                TallenorLoad.Instantiate("map/particle_mapstar", _lightStars[targetStarIndex].transform, TallenorLoad.TransStayOption.Local);

                _starLightCount++;
            }

            // Reached only when every pending type had an entrance.
            OnStylingStarAdded();
            _stylingStarEnumerator = null;
        }

        IEnumerator FlyStylingStar(GameObject stylingStarGo, Vector3 startWorldPos, Vector3 endWorldPos, UnityEngine.Camera mainCamera, UnityEngine.Camera uiCamera)
        {
            Transform starTrans = stylingStarGo.transform;
            // The star keeps its own z, so the converted positions do not move it in depth.
            float posZ = starTrans.position.z;

            Vector3 startUIPos = TallenorRay.ConvertCameraPos(startWorldPos, mainCamera, uiCamera);
            startUIPos.z = posZ;

            Vector3 startScale = new Vector3(1.5f, 1.5f, 1);
            Vector3 endScale = new Vector3(0.5f, 0.5f, 1);
            
            starTrans.position = startUIPos;
            starTrans.localScale = startScale;

            bool isFlying = true;

            LeanTween.value(stylingStarGo, (float val) =>
            {
                // Both end points are recomputed on each tween update, so the flight follows any
                // camera movement during it.
                startUIPos = TallenorRay.ConvertCameraPos(startWorldPos, mainCamera, uiCamera);
                startUIPos.z = posZ;

                Vector3 endUIPos = TallenorRay.ConvertCameraPos(endWorldPos, mainCamera, uiCamera);
                endUIPos.z = posZ;

                // The value runs 0 to 1 over _stylingStarFlyTime with ease-in-quart, so the star
                // starts slowly at scale 1.5 and speeds up as it shrinks to 0.5.
                starTrans.position = Vector3.LerpUnclamped(startUIPos, endUIPos, val);
                starTrans.localScale = Vector3.LerpUnclamped(startScale, endScale, val);
            }
            , 0, 1, _stylingStarFlyTime).setEaseInQuart().setOnComplete(() =>
            {
                isFlying = false;
            });

            // Resumes when the tween's completion callback clears the flag.
            yield return new WaitWhile(() => isFlying);
        }

        void StopAddStylingStars()
        {
            // Acts only while a fly-in is tracked; the in-flight star is destroyed here because
            // the stopped coroutine's own Destroy will not run.
            if (_stylingStarEnumerator != null)
            {
                if (_stylingStarGo != null)
                {
                    Destroy(_stylingStarGo);
                }

                StopCoroutine(_stylingStarEnumerator);
                _stylingStarEnumerator = null;
            }
        }

        void AddStylingStarsDirectly()
        {
            int addedStylingTypeCount = GLDControl.StylingUnit.WillAddStylingTypes.Count;
            // With nothing pending, the stars, the pending list and the full check are all left
            // alone.
            if (addedStylingTypeCount <= 0) return;

            // Lights up to the count a finished fly-in reaches (the stars lit before the pending
            // ones, plus those), capped at the slot count; stars a stopped fly-in already landed
            // are not counted twice.
            int lightCount = Mathf.Max(GLDControl.StylingUnit.FinalStarCount - addedStylingTypeCount, 0) + addedStylingTypeCount;
            // E.g. 5 final stars, 2 pending, 5 slots and 1 star already landed (_starLightCount
            // 4): lightCount is 5, so only index 4 is lit.
            int endStarIndex = Mathf.Min(lightCount, _starTotalCount);
            for (int i = _starLightCount; i < endStarIndex; i++)
            {
                LightenStar(i, true);
            }
            // This count is not capped by _starTotalCount, unlike the fly-in, whose target index
            // is clamped.
            _starLightCount = lightCount;

            OnStylingStarAdded();
        }

        void OnStylingStarAdded()
        {
            // Clearing the pending list keeps InitStars from subtracting these types again later.
            GLDControl.StylingUnit.CleanWillAddStylingTypes();
            CheckStarFull();
        }

        void ShowLightEffect()
        {
            StartCoroutine(ShowLightEffectAsync());
        }

        IEnumerator ShowLightEffectAsync()
        {
            // Without a renderer or textures there is nothing to animate.
            if (_lightRenderer == null || _lightAnimTextures.Length <= 0) yield break;
            
            // Renderer.material gives this renderer its own material instance, so the texture swap
            // affects only it.
            Material lightMaterial = _lightRenderer.material;
            int animIndex = 0;

            // Cycles textures every _lightAnimInterval seconds until the coroutine is stopped or
            // the object is deactivated or destroyed.
            while (true)
            {
                lightMaterial.mainTexture = _lightAnimTextures[animIndex];

                yield return new WaitForSeconds(_lightAnimInterval);

                animIndex = (animIndex + 1) % _lightAnimTextures.Length;
            }
        }
    }
}
