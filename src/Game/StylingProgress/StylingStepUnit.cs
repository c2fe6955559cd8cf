/*
 * Runs one progress step by spawning batches of StylingStepStar objects at random spots under
 * StarPoint, each carrying a share of its batch's progress and aimed at the bar's icon. When a
 * star's flight ends, its progress goes to the bar and the star is destroyed, and the bar's
 * completion raises OnCompleted. Init must come before GenerateStars. Clean stops pending spawns,
 * destroys live stars and detaches from the bar. A drag over any star makes every live star fly at
 * once.
 */
using ZenmeNia;
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace Game.StylingProgress
{
    public class StylingStepUnit : MonoBehaviour
    {
        #region Variables
        #endregion

        #region Properties & Events

        public Action OnCompleted;
        #endregion

        #region Public

        public void Init(int barFullValue)
        {
            InitBar(barFullValue);
            InitStars();
        }

        public void Clean()
        {
            CleanBar();
            CleanStars();
        }

        void Complete()
        {
            if (OnCompleted != null)
                OnCompleted();
        }

        #endregion

        #region Bar 

        [SerializeField]
        private StylingProgressBar _bar;

        private int _barFullValue;
        private int _barProgress = 0;

        public Vector3 BarIconPos { get { return _bar.Icon.transform.position; } }

        private void InitBar(int fullValue)
        {
            _barProgress = 0;
            _barFullValue = fullValue;
            _bar.InitProgress(_barFullValue, _barProgress);
            // Plain assignment replaces any earlier handler, so only this unit hears the bar's
            // completion until CleanBar clears it.
            _bar.OnCompleted = OnBarCompleted;
        }

        private void CleanBar()
        {
            _bar.OnCompleted = null;
        }

        private void UpdateBar(int progress)
        {
            // Progress accumulates per arriving star, and the bar receives the running total
            // rather than the increment.
            _barProgress += progress;
            _bar.UpdateProgress(_barProgress);
        }

        void OnBarCompleted()
        {
            Complete();
        }

        #endregion

        #region Star Generation

        [Header("Star")]
        [SerializeField]
        private StylingStepStar _starPrefab;
        [SerializeField]
        private RectTransform _starPoint;

        [Header("Star Generation")]
        [SerializeField]
        private Vector2 _generateIntervalRange = new Vector2(0.4f, 0.61f);
        [SerializeField]
        private Vector2 _starPosMin = new Vector2(-200, -50);
        [SerializeField]
        private Vector2 _starPosMax = new Vector2(200, -50);

        private int _starTotalProgress;

        private HashSet<StylingStepStar> _stars = new HashSet<StylingStepStar>();

        public RectTransform StarPoint
        {
            get
            {
                return _starPoint;
            }
            set
            {
                _starPoint = value;
            }
        }

        /// <summary>
        /// pos.First is the local position under StarPoint. pos.Second marks stars on the left
        /// half, which are mirrored by a negative x scale.
        /// </summary>
        StylingStepStar GenerateStar(int progress, Pair<Vector3, bool> pos)
        {
            var star = ZenmeNia.TallenorLoad.Instantiate<StylingStepStar>(_starPrefab.gameObject, StarPoint, TallenorLoad.TransStayOption.Local);

            star.transform.localPosition = pos.First;

            if (pos.Second)
                star.transform.localScale = new Vector3(-1, 1, 1);

            star.Progress = progress;

            star.FlyTarget = _bar.Icon.rectTransform;

            star.OnFlyEnded = OnStarFlyEnded;

            star.OnPassed = OnStarPassed;

            return star;
        }

        void OnStarFlyEnded(StylingStepStar star)
        {
            UpdateBar(star.Progress);
            ZenmeNia.TallenorAudio.PlaySound("button_click_07", false);
            DestroyStar(star);
        }

        void OnStarPassed(StylingStepStar star)
        {
            PickAllStars();
        }

        void InitStars()
        {
            _starTotalProgress = 0;
            _stars = new HashSet<StylingStepStar>();
        }
        void CleanStars()
        {
            // Stopping the coroutines first means no batch can add a star after the set is emptied
            // or while it is null.
            StopAllCoroutines();

            if (_stars == null)
                return;

            foreach (var star in _stars)
            {
                Destroy(star.gameObject);
            }

            _stars = null;
        }
        public void GenerateStars(int starCount, int totalProgress)
        {
            // _starTotalProgress counts progress already handed out to stars, whether collected or
            // not, and further batches are refused once it reaches full. The check runs before
            // adding, so with full 100 and 90 handed out a batch of 30 still spawns. A starCount
            // of zero or less is also refused, which keeps the division in GenerateStarsAsync safe
            // from zero.
            if (starCount <= 0 || _starTotalProgress >= _barFullValue)
                return;

            _starTotalProgress += totalProgress;
            StartCoroutine(GenerateStarsAsync(starCount, totalProgress));
        }

        IEnumerator GenerateStarsAsync(int starCount, int totalProgress)
        {
            // Each star gets the integer share and the last one takes the remainder, so the shares
            // sum to totalProgress: 10 over 3 stars gives 3, 3 and 4.
            int progress = totalProgress / starCount;
            int lastProgress = totalProgress - progress * (starCount - 1);

            var poses = GenerateStarRandomPositions(starCount);

            for (int i = 0; i < starCount; i++)
            {
                var star = GenerateStar(i < starCount - 1 ? progress : lastProgress, poses[i]);

                star.name = "step_star_" + i;

                _stars.Add(star);

                float interval = UnityEngine.Random.Range(_generateIntervalRange.x, _generateIntervalRange.y);

                // Stars appear one at a time, with a random pause between them.
                yield return new WaitForSeconds(interval);
            }
        }

        List<Pair<Vector3, bool>> GenerateStarRandomPositions(int starCount)
        {
            // The range is split into starCount slots for the vertical position and as many across,
            // each half of the width holding half the stars. With -200 to 200 and 4 stars the slots
            // are 100 wide.
            float width = (_starPosMax.x - _starPosMin.x) / starCount;
            float height = (_starPosMax.y - _starPosMin.y) / starCount;

            var randomGenerator = new TallenorRandomIdGenerator(starCount);
            var heightGenerator = new TallenorRandomIdGenerator(starCount);

            var poses = new List<Pair<Vector3, bool>>(starCount);

            for (int i = 0; i < starCount; i++)
            {
                var heightId = heightGenerator.RandomId;

                // With the default min and max y both at -50, height is 0 and every star sits at y
                // -50.
                var pos_y = _starPosMin.y + height * heightId + UnityEngine.Random.Range(0f, height);

                var pick = randomGenerator.RandomId;

                // Picks in the lower half are counted from _starPosMin.x and the rest are counted
                // back from _starPosMax.x. With the defaults and 4 stars, picks 0 to 3 give x in
                // -200..-100, -100..0, 0..100 and 100..200.
                if (pick < starCount / 2)
                {
                    var pos_x = _starPosMin.x + width * pick + UnityEngine.Random.Range(0f, width);
                    poses.Add(new Pair<Vector3, bool>(new Vector3(pos_x, pos_y), true));
                }
                else
                {
                    var pos_x = _starPosMax.x - width * (starCount - pick) + UnityEngine.Random.Range(0f, width);
                    poses.Add(new Pair<Vector3, bool>(new Vector3(pos_x, pos_y), false));
                }
            }

            return poses;
        }

        void DestroyStar(StylingStepStar star)
        {
            // The set may already be null after Clean, and the star's object is destroyed either
            // way.
            if (_stars != null)
                _stars.Remove(star);

            Destroy(star.gameObject);
        }

        void PickAllStars()
        {
            if (_stars == null)
                return;

            // Fly ignores stars already flying and only starts a tween, so no star leaves the set
            // during this loop.
            foreach (var star in _stars)
            {
                star.Fly();
            }
        }

        #endregion
    }
}
