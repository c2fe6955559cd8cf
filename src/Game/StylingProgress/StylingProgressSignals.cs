/*
 * Signal types for styling progress. Init and completed carry a styling type, add-step carries the
 * RV flag, clean carries nothing, and reach carries a type and a star position.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using Game.GLD;

namespace Game.StylingProgress
{
	public class StylingProgressInitSignal : Signal<GLDStylingType> { }

	public class StylingProgressAddStepSignal : Signal<bool> { }

	public class StylingProgresssCompletedSignal : Signal<GLDStylingType> { }

	public class StylingProgresssCleanSignal : Signal { }

	public class StylingProgresssReachSignal : Signal<GLDStylingType, Vector3> { }
}
