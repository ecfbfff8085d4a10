namespace FlowDesigner
{
    /// <summary>
    /// Resize breakpoint.
    /// </summary>
    public class ResizeBreakpoint : ResizePoint
    {
        /// <summary>
        /// Initializes a new instance of the ResizeBreakpoint class.
        /// </summary>
        public ResizeBreakpoint()
        {
        }
    }
}
