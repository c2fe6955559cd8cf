/*
 * Static signals, so every listener in the scene shares the same instances: drawing views report
 * strokes, recognized gestures and misses here, and prompts, enabling and interrupts are broadcast
 * through them.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Game.Contest
{
	public class DrawSignals
	{
		public static Signal DrawMissSignal = new Signal ();
		public static Signal<Vector3,bool> DrawSuccessSignal = new Signal<Vector3,bool> ();
		public static Signal<int> PlayDrawSingal=new Signal<int> ();
		public static Signal<PointCloudGesture> DrawGestureSignal = new Signal<PointCloudGesture> ();
		public static Signal<bool> DrawEnableSignal=new Signal<bool>();
		public static Signal InterruptDrawSignal = new Signal ();
	}

}
