/*
 * Shows the player's chosen photo with its stickers and filter, and fills a progress bar over
 * _time seconds. When the bar completes, the panel dispatches an "uploadingNext" button trigger.
 * Meanwhile the label cycles one to three dots.
 */
using System.Collections;
using ZenmeNia;
using Game.Common;
using Game.GLD;
using Game.Role;
using Game.Map.Styling;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace Game.CoverShoot
{
    public class CSUpLoadingPanel : GameView
    {
        [Inject]
        public TallenorUIButtonTriggerClickSignal ButtonTriggerClickSignal { get; set; }



        [SerializeField] Image _imageContent;

        [SerializeField] Image _barFill;

        [SerializeField] Text _txtLoading;

        float _time = 2f;


        protected override void Start()
        {
            base.Start();
            SetImage();

            Loading(); 
            StartCoroutine(UpdateText());
        }

        void SetImage()
        {
            _imageContent.sprite = CCTool.TextureToSprite(CoverShootData.Instance.PlayerTargetPhoto);

            var data = CoverShootData.Instance;
            data.CreateStickers(_imageContent.transform.parent ,data.PlayerStickerSaveInfos);

            int filterType = data.PlayerFilterType;
            // -1 means no filter. The dictionary lookup throws if the type has no entry.
            if (filterType != -1)
            {
                var filterData = data.FilterDataDic[(GameInstaFilterType)filterType];;
                _imageContent.material = filterData.GenerateFilterMaterial();
                _imageContent.SetMaterialDirty();
            }
        }

        void Loading()
        {
            _barFill.fillAmount = 0;
           
            // The bar tweens from 0 to 1 over 2 seconds. Its completion is the only thing that
            // moves the flow on.
            LeanTween.value(_barFill.gameObject, (value) => { _barFill.fillAmount = value; }, 0, 1, _time)
                .setOnComplete(LoadingFinished);
        }

        void LoadingFinished()
        {
            ButtonTriggerClickSignal.Dispatch(new TallenorUIButtonIDProperty("uploadingNext"));
        }

        IEnumerator UpdateText()
        {
            var txtVal = GameLocalization.Get("txt_photo_uploading" ,null);
            // If the localized lookup returns null, the label falls back to the plain word.
            if (txtVal == null)
            {
                txtVal = "uploading";
            }

            yield return new WaitForEndOfFrame();

            // Each state lasts 0.5 seconds, so a full cycle takes 1.5 seconds. It loops for as
            // long as the panel keeps running coroutines.
            while (true)
            {
                _txtLoading.text = txtVal + " .";
                yield return new WaitForSeconds(0.5f);
                _txtLoading.text = txtVal + " ..";
                yield return new WaitForSeconds(0.5f);
                _txtLoading.text = txtVal + " ...";
                yield return new WaitForSeconds(0.5f);
            }
        }
    }
}
