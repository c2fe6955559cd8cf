/*
 * Sets up the styling scene by binding its loaded config data, a touch priority control on the
 * module's game object, and a styling progress submodule. Each Init step runs its base first,
 * while each Clean step undoes its own work before calling the base, so teardown runs in reverse
 * of setup.
 */
using ZenmeNia;
using ZenmeNia.TouchPriority;
using Game.StylingProgress;
using UnityEngine;

namespace Game.StylingScene
{
    public class StylingSceneModule : TallenorSceneModuleBase
    {
        public StylingSceneModule()
        {
        }

        #region IModule

        protected override void InitDatas()
        {
            base.InitDatas();
            BindValue(StylingSceneConfigData.Load());
        }

        protected override void CleanDatas()
        {
            Unbind<StylingSceneConfigData>();
            base.CleanDatas();
        }

        protected override void InitObjects()
        {
            base.InitObjects();
            InitTouch();
        }

        protected override void CleanObjects()
        {
            CleanTouch();
            base.CleanObjects();
        }

        protected override void InitSubModules()
        {
            base.InitSubModules();

            BindSubModule<StylingProgressModule>();
        }

        protected override void CleanSubModules()
        {
            UnbindSubModule<StylingProgressModule>();
            base.CleanSubModules();
        }

        #endregion

        private void InitTouch()
        {
            // GetOrAdd reuses a control already on the game object instead of adding a second one.
            TouchPriorityControl touchPriorityControl = TallenorLoad.GetOrAddComponent<TouchPriorityControl>(gameObject);

            // Touch priority
            touchPriorityControl.SetTouchPriorities(PriorityTouchType.Pinch,           PriorityTouchType.Drag, PriorityTouchType.Tap);
            // Pinch is listed ahead of Drag and Tap, and Drag ahead of Tap, so together the calls
            // order all three gestures.
            touchPriorityControl.SetTouchPriorities(PriorityTouchType.Drag,            PriorityTouchType.Tap);

            BindValue(touchPriorityControl);
        }

        private void CleanTouch()
        {
            Unbind<TouchPriorityControl>();
        }
    }
}
