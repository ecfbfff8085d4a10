/*
 * Sets up an XY create module that draws lines with the scatter builder.
 */
using Display;




namespace ViewControl
{
    class ScatterCreateModule : XYCreateModule
    {
        public ScatterCreateModule()
        {
            m_DrawLineBuilder = new CreateDrawLine_Scatter_Builder();
        }
    }
}
