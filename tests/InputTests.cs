using Game.Misc;
using UnityEngine;
using Xunit;
using ZenmeNia;
using ZenmeNia.TouchPriority;

namespace Game.Tests
{
    public class InputTests
    {
        private static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True(expected == actual, expected + " expected, was " + actual);
        }

        [Fact]
        public void TheCameraRigMovesAlongItsOwnAxesAndStopsAtTheEndsOfItsRanges()
        {
            Host.Reset();
            GameObject rig = new GameObject("rig");
            rig.transform.position = new Vector3(2f, 1f, 5f);
            rig.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            ObjectViewportMovement movement = rig.AddComponent<ObjectViewportMovement>();
            movement.XRange = new Vector2(-1f, 1f);
            movement.ZRange = new Vector2(0f, 2.4f);
            movement.Init();

            movement.MoveX(0.5f);
            AssertNear(new Vector3(2f, 1f, 4.5f), rig.transform.position);
            movement.MoveX(5f);
            movement.MoveZ(10f);
            AssertNear(new Vector3(4.4f, 1f, 4f), rig.transform.position);
            movement.MoveZ(-10f);
            AssertNear(new Vector3(2f, 1f, 4f), rig.transform.position);
        }

        /// <summary>The cover page, with a touch-priority control as a scene module adds one.</summary>
        private static TouchPriorityControl BootWithTouchControl()
        {
            Play.BootToCoverPage();
            return new GameObject("touch").AddComponent<TouchPriorityControl>();
        }

        [Fact]
        public void AHostTapOnAWorldObjectIsATapWhoseRayThroughTheMainCameraHitsItsCollider()
        {
            TouchPriorityControl touch = BootWithTouchControl();
            new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
            GameObject npc = new GameObject("npc");
            npc.transform.position = new Vector3(2f, 1f, 0f);
            BoxCollider trigger = npc.AddComponent<BoxCollider>();
            Collider hit = null;
            touch.EnableTouch<TapGesture>(PriorityTouchType.Tap, gesture =>
                hit = TallenorRay.RaycastByScreenPos(Camera.main, gesture.Position, out RaycastHit info, 100f, -5) ? info.collider : null);

            Host.Tap(npc);
            Host.Run(0.25f);
            Assert.Same(trigger, hit);
        }

        [Fact]
        public void AHostPinchSpreadingTheFingersGivesAPositivePinchDelta()
        {
            TouchPriorityControl touch = BootWithTouchControl();
            float spread = 0f;
            touch.EnableTouch<PinchGesture>(PriorityTouchType.Pinch, gesture =>
            {
                if (gesture.Phase == ContinuousGesturePhase.Updated) spread += gesture.Delta;
            });

            Host.Pinch(1.5f);
            Host.Run(0.5f);
            Assert.True(spread > 0f);
        }
    }
}
