/*
 * Carries old and new values, property name and source for state-change handlers.
 */
namespace JalneTec.Wpf3D.Domain
{
    public class StateArgs
    {
        public object NewValue { get; set; }
        public object OldValue { get; set; }
        public string PropertyName { get; set; }
        public object Source { get; set; }
    }
}
