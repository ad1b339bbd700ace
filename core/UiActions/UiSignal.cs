namespace Eonevpn.Core.UiActions
{
    /// <summary>
    /// An outcome that a view model raises for its view to show.
    /// </summary>
    public class UiSignal<TEvent, TPayload>
    {
        public TEvent Event { get; set; }
        public TPayload Payload { get; set; }
    }
}
