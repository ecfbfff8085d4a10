/*
 * Create module whose draw-line builder is the slope-specific one.
 */
using Display;

namespace ViewControl
{
    class SlopeCreateModule : CreateCommonModule
    {
        public SlopeCreateModule()
            : base()
        {
            base.m_DrawLineBuilder = new CreateDrawLine_Slope_Builder();
        }
    }
}
