/*
 * Common create module that swaps in the temperature dot drawer builder.
 */
using Display;

namespace ProjectModel
{
    class TemperatureGenCreateModule : CreateCommonModule
    {
        public TemperatureGenCreateModule()
        {
            m_DrawLineBuilder = new CreateDrawLine_TemperatureGen_Builder();
        }
    }
}
