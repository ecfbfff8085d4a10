/*
 * Event-argument types that pass either a single SampleEvent or a list of SampleEvents to event
 * handlers.
 */
namespace Algorithm
{
    public class SampleEventMessageArgs : System.EventArgs
    {
        public SampleEvent SampleEvent;
    }

    public class SampleListEventMessageArgs : System.EventArgs
    {
        public System.Collections.Generic.List<SampleEvent> SampleEvents;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SampleListEventMessageArgs(System.Collections.Generic.List<SampleEvent> sampleEvents)
        {
            // Stores the caller's list reference rather than a copy, so later changes to that list
            // are visible through SampleEvents.
            this.SampleEvents = sampleEvents;
        }
    }
}
