namespace ZenmeNia
{
    using strange.extensions.signal.impl;

    /// <summary>A UI button was clicked.</summary>
    public class TallenorUIButtonClickSignal : Signal<TallenorUINormalButton>
    {
    }

    /// <summary>Acts as a click on the named button, for flows that go on without a tap.</summary>
    public class TallenorUIButtonTriggerClickSignal : Signal<TallenorUIButtonIDProperty>
    {
    }

    /// <summary>A popup closed; carries the path it was opened with.</summary>
    public class TallenorPopupClosedSignal : Signal<string>
    {
    }

    /// <summary>A scene has been entered and its transition has finished.</summary>
    public class TallenorSceneLoadingFinishSignal : Signal
    {
    }

    /// <summary>What the player owns in the store has changed.</summary>
    public class TallenorStoreUpdateStateSignal : Signal
    {
    }

    /// <summary>Reward-video unlocks have changed, so lockable items look again.</summary>
    public class UpdateRvStatusSignal : Signal
    {
    }
}
