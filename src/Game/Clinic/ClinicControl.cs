/*
 * Runs the clinic scene: it picks a random subset of configured items, instantiates each item's
 * tool view, UI content, head material and scene content, and collects wound markers from that
 * scene content. Signals then drive the role's animations. An item animation disables item
 * dragging, optionally runs scene-content and head-fade effects, and re-enables dragging after the
 * role's clip. A win animation locks out further item animations and resets. Start loads items
 * before wounds because wounds are found inside loaded scene content, and OnDestroy undoes both in
 * reverse.
 */
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using UnityEngine;

namespace Game.Clinic
{
    public class ClinicControl : TabTale.GameView {
        /// <summary>
        /// Everything loaded for one item, kept so it can be animated and destroyed later; any
        /// field except Item may stay null.
        /// </summary>
        private class ItemEntity {
            public ClinicItemView Item;
            public GameObject UIContent;
            public GameObject SceneContent;
            public Material HeadMaterial;
        }

        /// <summary>
        /// Upper bound on how many items are picked; it is clamped to the number of configured
        /// items.
        /// </summary>
        [SerializeField]
        private int _randomItemCount = 4;

        private readonly Dictionary<ClinicItemId, ItemEntity> _itemEntitys = new Dictionary<ClinicItemId, ItemEntity>();
        /// <summary>
        /// Scene content is shared by asset path, so an item whose path is already loaded gets no
        /// SceneContent of its own and contributes no wounds or scene animation.
        /// </summary>
        private readonly HashSet<string> _loadedSceneContentAssetPaths = new HashSet<string>();

        /// <summary>
        /// Full material list of the head renderer: its original materials followed by one
        /// instanced material per item that has one.
        /// </summary>
        private List<Material> _headMaterials;
        private Dictionary<ClinicWoundId, ClinicWoundPosView> _wounds;
        /// <summary>
        /// Set by the win signal and cleared nowhere in this class, so from then on item animations
        /// and animation resets are ignored.
        /// </summary>
        private bool _isWinning;

        /// <summary>
        /// Only the outer item-animation coroutine is tracked, so that a new item can stop the
        /// previous one.
        /// </summary>
        private IEnumerator _itemAnimEnumerator;

        //////////////////////////////////////////////////////////// base

        protected override void Start() {
            base.Start();
            LoadItems();
            InitWounds();
        }

        protected override void OnDestroy() {
            CleanWounds();
            UnloadItems();
            base.OnDestroy();
        }

        //////////////////////////////////////////////////////////// dependency

        [Inject]
        public ClinicConfigData ConfigData { get; set; }

        [Inject]
        public ClinicRoleUnit RoleUnit { get; set; }

        [Inject]
        public ClinicToolUnit ToolUnit { get; set; }

        [Inject]
        public Game.StylingProgress.StylingProgresssCompletedSignal ProgressCompletedSignal { get; set; }

        //////////////////////////////////////////////////////////// function : items

        private void LoadItems() {
            List<ClinicItemData> datas = GetRandomItemDatas(_randomItemCount);
            foreach (var data in datas) {
                LoadItem(data);
            }
        }

        private void UnloadItems() {
            if (_itemEntitys.Count <= 0) {
                return;
            }

            foreach (var itemEntity in _itemEntitys.Values) {
                if (itemEntity.UIContent != null) {
                    Object.Destroy(itemEntity.UIContent);
                }
                
                if (itemEntity.SceneContent != null) {
                    Object.Destroy(itemEntity.SceneContent);
                }
                
                if (itemEntity.HeadMaterial != null) {
                    Object.Destroy(itemEntity.HeadMaterial);
                }
            }

            if (_headMaterials != null) {
                _headMaterials.Clear();
            }
            
            _itemEntitys.Clear();
        }

        private List<ClinicItemData> GetRandomItemDatas(int count) {
            var allDatas = ConfigData.ItemDatas;
            // Example: with _randomItemCount 4 and three configured items, three are picked.
            if (count > allDatas.Count) {
                count = allDatas.Count;
            }

            var randomIdGenerator = new TallenorRandomIdGenerator(allDatas.Count);
            var randomIds = new List<int>(count);
            for (int index = 0; index < count; ++index) {
                randomIds.Add(randomIdGenerator.RandomId);
            }
            // Sorting by index keeps the chosen items in configuration order, whatever order the
            // ids were generated in.
            randomIds.Sort();

            var datas = new List<ClinicItemData>(randomIds.Count);
            foreach (var id in randomIds) {
                datas.Add(allDatas[id]);
            }
            return datas;
        }

        private void LoadItem(ClinicItemData itemData) {
            // An item id that is already loaded is skipped, so the first entry with that id wins.
            if (_itemEntitys.ContainsKey(itemData.ItemId)) {
                return;
            }
            
            var item = TallenorLoad.Instantiate<ClinicItemView>(itemData.ItemAssetPath, ToolUnit.ItemPanel, TallenorLoad.TransStayOption.Local);
            // If the tool view fails to instantiate, nothing else for that item is loaded or
            // recorded.
            if (item == null) {
                return;
            }

            var entity = new ItemEntity() {
                Item = item
            };
            LoadItemContent(entity, itemData);
            LoadItemHeadMaterial(entity, itemData); // must load content first, to start animation.
            LoadItemSceneContent(entity, itemData);
            _itemEntitys.Add(itemData.ItemId, entity);
        }

        private void LoadItemContent(ItemEntity itemEntity, ClinicItemData itemData) {
            var content = TallenorLoad.Instantiate(itemData.ContentAssetPath, ToolUnit.ContentPanel, TallenorLoad.TransStayOption.Local);
            if (content == null) {
                return;
            }

            // The drag animation component may sit on an inactive child, hence includeInactive;
            // its DragTrans becomes the item's drag transform.
            var itemAnim = content.GetComponentInChildren<IDragItemAnim>(true);
            if (itemAnim != null) {
                itemAnim.Init();
                itemEntity.Item.DragTrans = itemAnim.DragTrans;
            }
            
            itemEntity.UIContent = content;
        }

        private void LoadItemHeadMaterial(ItemEntity itemEntity, ClinicItemData itemData) {
            if (string.IsNullOrEmpty(itemData.HeadMaterialAssetPath)) {
                return;
            }

            var originalHeadMaterial = Resources.Load<Material>(itemData.HeadMaterialAssetPath);
            if (originalHeadMaterial == null) {
                return;
            }

            var headRenderer = RoleUnit.Role.Body.GetRenderer(TallenorRoleRendererID.Head) as SkinnedMeshRenderer;
            // The first head material added takes a snapshot of the renderer's current materials,
            // so the originals stay in front of the added ones.
            if (_headMaterials == null) {
                _headMaterials = new List<Material>(headRenderer.materials);
            }
            
            // Each item gets its own copy, so fading its alpha leaves the loaded asset untouched;
            // for example, a head with one material and two such items ends with three.
            var headMaterial = Object.Instantiate(originalHeadMaterial);
            _headMaterials.Add(headMaterial);
            headRenderer.materials = _headMaterials.ToArray();
            itemEntity.HeadMaterial = headMaterial;
        }

        private void LoadItemSceneContent(ItemEntity itemEntity, ClinicItemData itemData) {
            var assetPath = itemData.SceneContentAssetPath;
            if (string.IsNullOrEmpty(assetPath) || _loadedSceneContentAssetPaths.Contains(assetPath)) {
                return;
            }
            
            var content = TallenorLoad.Instantiate(assetPath, RoleUnit.transform, TallenorLoad.TransStayOption.Non);
            _loadedSceneContentAssetPaths.Add(assetPath);
            itemEntity.SceneContent = content;
        }

        //////////////////////////////////////////////////////////// function : wounds

        private void InitWounds() {
            _wounds = new Dictionary<ClinicWoundId, ClinicWoundPosView>();

            foreach (var entity in _itemEntitys.Values) {
                if (entity.SceneContent == null) {
                    continue;
                }
                
                // Markers start hidden and are shown only through ActivateWound; when two contents
                // carry the same wound id, the first one found is kept.
                var woundPoss = entity.SceneContent.GetComponentsInChildren<ClinicWoundPosView>(true);
                foreach (var pos in woundPoss) {
                    pos.gameObject.SetActive(false);
                    if (_wounds.ContainsKey(pos.WoundId)) {
                        continue;
                    }
                    _wounds.Add(pos.WoundId, pos);
                }
            }
        }

        /// <summary>
        /// Runs before UnloadItems in OnDestroy, while the scene content holding the markers still
        /// exists; the null check skips markers already destroyed.
        /// </summary>
        private void CleanWounds() {
            if (_wounds == null) {
                return;
            }

            foreach (var wound in _wounds.Values) {
                if (wound != null) {
                    wound.gameObject.SetActive(false);
                }
            }

            _wounds = null;
        }
        
        public ClinicWoundPosView ActivateWound(ClinicWoundId woundId) {
            // Returns null when the lookup finds no marker for the id; otherwise it shows the
            // marker and binds it to the role's transform.
            var pos = _wounds.GetValue(woundId);
            if (pos == null) {
                return null;
            }

            pos.gameObject.SetActive(true);
            pos.RootBone = RoleUnit.Role.transform;
            return pos;
        }

        //////////////////////////////////////////////////////////// event

        [Inject]
        public ClinicPlayItemAnimSignal PlayItemAnimSignal { get; set; }

        [Inject]
        public ClinicPlayWinAnimSignal PlayWinAnimSignal { get; set; }

        [Inject]
        public ClinicResetAnimSignal ResetAnimSignal { get; set; }

        [Inject]
        public ClinicItemDragSignal ItemDragSignal { get; set; }


        protected override void AddListeners() {
            base.AddListeners();
            PlayItemAnimSignal.AddListener(OnPlayItemAnim);
            PlayWinAnimSignal.AddListener(OnPlayWinAnim);
            ResetAnimSignal.AddListener(OnResetAnim);
            ProgressCompletedSignal.AddListener(OnProgressCompleted);
        }

        protected override void RemoveListeners() {
            PlayItemAnimSignal.RemoveListener(OnPlayItemAnim);
            PlayWinAnimSignal.RemoveListener(OnPlayWinAnim);
            ResetAnimSignal.RemoveListener(OnResetAnim);
            ProgressCompletedSignal.RemoveListener(OnProgressCompleted);
            base.RemoveListeners();
        }

        /// <summary>
        /// Each new item animation stops the previous coroutine before starting, so only one runs
        /// at a time.
        /// </summary>
        private void OnPlayItemAnim(ClinicItemId itemId) {
            if (_isWinning) {
                // do nothing
                return;
            }

            StopItemAnim();
            _itemAnimEnumerator = PlayItemAnim(itemId);
            StartCoroutine(_itemAnimEnumerator);
        }

        private void OnPlayWinAnim() {
            _isWinning = true;
            StopItemAnim();
            RoleUnit.PlayWinAnim();
        }

        private void OnResetAnim(bool idle) {
            if (_isWinning) {
                // do not reset
                return;
            }
            
            RoleUnit.ResetAnim(idle);
        }

        /// <summary>
        /// For every item except Spray and Cotton, dragging is disabled at the start. It is
        /// re-enabled only when the role's clip has a positive length, so a zero length leaves
        /// dragging off.
        /// </summary>
        private IEnumerator PlayItemAnim(ClinicItemId itemId) {
            switch (itemId) {
                case ClinicItemId.Spray:
                case ClinicItemId.Cotton:
                {
                    // do noting
                }
                    break;
                case ClinicItemId.Stethoscope: {
                    ItemDragSignal.Dispatch(false);
                    // The stethoscope waits one second before the role clip starts.
                    yield return new WaitForSeconds(1f);
                }
                    break;
                case ClinicItemId.Pill:
                case ClinicItemId.IceBag:
                {
                    ItemDragSignal.Dispatch(false);
                    var itemEntity = _itemEntitys.GetValue(itemId);
                    // These two coroutines run separately from this one, so StopItemAnim does not
                    // stop them.
                    StartCoroutine(PlayItemSceneContentAnim(itemEntity));
                    StartCoroutine(FadeHeadMaterial(itemEntity));
                }
                    break;
                default: {
                    ItemDragSignal.Dispatch(false);
                }
                    break;
            }
            
            // The role unit returns 0 when the item has no animation data; otherwise the wait
            // below uses this value in seconds.
            var animLength = RoleUnit.PlayItemAnim(itemId);
            if (animLength > 0f) {
                yield return new WaitForSeconds(animLength);
                ItemDragSignal.Dispatch(true);
            }
        }

        private void StopItemAnim() {
            if (_itemAnimEnumerator == null) {
                return;
            }

            StopCoroutine(_itemAnimEnumerator);
            _itemAnimEnumerator = null;
        }

        private IEnumerator PlayItemSceneContentAnim(ItemEntity itemEntity) {
            var sceneContent = itemEntity.SceneContent;
            if (sceneContent == null) {
                yield break;
            }
            var sceneContentAnim = sceneContent.GetComponent<Animation>();
            if (sceneContentAnim == null) {
                yield break;
            }
            sceneContent.SetActive(true);
            // The scene content is visible only while its Animation plays.
            yield return sceneContentAnim.WaitForPlay(null);
            sceneContent.SetActive(false);
        }

        /// <summary>
        /// Fades the item's head material to transparent and briefly shows a particle effect from
        /// the item's UI content near the end of the fade.
        /// </summary>
        private IEnumerator FadeHeadMaterial(ItemEntity itemEntity) {
            var headMaterial = itemEntity.HeadMaterial;
            if (headMaterial == null) {
                yield break;
            }

            ParticleSystem effect = null;
            if (itemEntity.UIContent != null) {
                effect = itemEntity.UIContent.GetComponentInChildren<ParticleSystem>(true);
            }
            var shouldShowEffect = effect != null;
            
            var color = headMaterial.color;
            while (color.a > 0f) {
                // Alpha drops by 0.5 per second, so from 1 the fade takes two seconds and the
                // effect appears after about 1.5 seconds, at alpha 0.25.
                color.a -= Time.deltaTime * 0.5f;
                headMaterial.color = color;
                if (shouldShowEffect && color.a <= 0.25f) {
                    effect.gameObject.SetActive(true);
                    shouldShowEffect = false;
                }
                yield return new WaitForEndOfFrame();
            }

            // The last step can overshoot below zero, so alpha is pinned to exactly 0.
            color.a = 0f;
            headMaterial.color = color;

            if (effect != null) {
                effect.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Only completion of the clinic styling type records the role behavior.
        /// </summary>
        private void OnProgressCompleted(Game.GLD.GLDStylingType type)
        {
            if (type == GLD.GLDStylingType.Clinic)
            {
                GameCenterData.Instance.AddRoleBehavior("key_mediccare");
            }
        }
    }
}
