/*
 * Controls the perspective drag copy. Each time it is enabled and the tool is not yet complete,
 * one random fracture and its collider are shown. Meanwhile LateUpdate pins bounsPanel to its
 * first captured world position, so the panel holds still while its parent moves. Play releases
 * the pin, loops a scale tween, sounds an alarm three times and after 1.2 seconds opens the popup
 * for the chosen fracture.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using ZenmeNia;
using TabTale;
namespace Game.Clinic
{
	public class PerspectiveDragControl : GameView, IDragItemAnim
	{
		/// <summary>
		/// fractures, colliders and popups are read with the same index, so colliders and popups
		/// need at least as many entries as fractures.
		/// </summary>
		[SerializeField] private GameObject[] fractures;
		[SerializeField] private GameObject[] colliders;
		[SerializeField] private GameObject bounsPanel;
		[SerializeField] private BoneGamePopup[] popups;
        private Vector3 _holdedPos;
        private bool _holdedPosInited = false;
        [Inject]
        public ClinicData clinicData { get; set; }

        public Transform DragTrans
        {
            get
            {
                return this.transform;
            }
        }
        
        private bool m_ResetEnable = true;
        /// <summary>
        /// Index of the fracture now shown; stays -1 until InitBouns picks one.
        /// </summary>
        private int randomIndex = -1;
        
        TallenorTweenScale tweenScale;
		/// <summary>
		/// Unity runs Start after the first OnEnable, so the fracture picked there is hidden here
		/// and a new one is picked.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			foreach (var item in fractures)
			{
				item.SetActive(false);
			}
			foreach (var item in colliders)
			{
				item.SetActive(false);
			}
			InitBouns();
            tweenScale = GetComponent<TallenorTweenScale>();
            tweenScale.enabled = false;
		}
		
		void InitBouns()
		{
			if (clinicData.GetClinicItemState(ClinicItemId.Perspective))
				return;
			randomIndex = Random.Range(0, fractures.Length);
			fractures[randomIndex].SetActive(true);
			colliders[randomIndex].SetActive(true);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			InitHoldedPos();
            // Pinning resumes on every enable, undoing the release done by Play.
            m_ResetEnable = true;
			InitBouns();
		}
		protected override void OnDisable()
		{
			foreach (var item in fractures)
			{
				item.SetActive(false);
			}
			foreach (var item in colliders)
			{
				item.SetActive(false);
			}
            tweenScale.enabled =false;
			base.OnDisable();
		}

        private void LateUpdate()
        {
            if (!m_ResetEnable)
                return;

            // hasChanged is reset after each pin, so the panel is moved back only on frames where
            // its transform changed, for example because the parent moved.
            if (!bounsPanel.transform.hasChanged)
            {
                return;
            }
            bounsPanel.transform.position = _holdedPos;
            bounsPanel.transform.hasChanged = false;
        }

        private void InitHoldedPos()
        {
            // The first captured position is kept for the life of the object.
            if (_holdedPosInited)
                return;

            _holdedPos = bounsPanel.transform.position;
            _holdedPosInited = true;
        }
        
        public void Play()
        {
            StartCoroutine(ShowMechineAnim());
            StartCoroutine(ShowAudio());
        }
        
        private IEnumerator ShowMechineAnim()
        {
            m_ResetEnable = false;
            bounsPanel.transform.position = _holdedPos;
            bounsPanel.transform.hasChanged = false;
            
            tweenScale.enabled = true;
            tweenScale.TweenLoop(true, 6);
            
            yield return new WaitForSeconds(1.2f);
            
            // Opens the popup at the fracture index picked by InitBouns.
            popups[randomIndex].ShowPopup();
            ZenmeNia.TallenorAudio.PlaySound("button_click_16");
        }
                
        private IEnumerator  ShowAudio()
        {
            // The alarm plays at 0.4, 0.8 and 1.2 seconds after Play, the last one together with
            // the popup.
            for (int i = 0; i < 3; i++)
            {
                yield return new WaitForSeconds(0.4f);
                ZenmeNia.TallenorAudio.PlaySound("hospital_07_alarm");
            }
        }
        
        public void Init()
        {
            InitHoldedPos();
        }

    }
}
