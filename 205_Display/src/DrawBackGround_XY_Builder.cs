/*
 * Creates the background drawer for an XY line. When lines are detached, each line gets its own
 * DrawBackGround_Common. When lines are attached, only the line at index 0 gets one, and every
 * later line receives null.
 */
namespace Display
{
    public class DrawBackGround_XY_Builder : IDrawBackGround_Builder
    {
        public override IDrawBackGround CreateModel(BaseLineController singleline)
        {
            DrawBackGround_Base drawBackGround_Base;
            bool bLineDetach = m_MiddleData.m_bLineDetach;

            switch (bLineDetach)
            {
                case true:
                    drawBackGround_Base = new DrawBackGround_Common();
                    break;

                default:
                    // Example: with attached lines at indexes 0, 1 and 2, only index 0 gets a
                    // background object, and indexes 1 and 2 get null.
                    switch (singleline.GetLineArea().GetLineIndex())
                    {
                        case 0:
                            drawBackGround_Base = new DrawBackGround_Common();
                            break;

                        default:
                            drawBackGround_Base = null;
                            break;
                    }
                    break;
            }
            // Only a created background is wired to the line's area and graph attributes, and a
            // null result is returned as is.
            if (drawBackGround_Base != null)
            {
                drawBackGround_Base.m_SingleLineArea = singleline.GetLineArea();
                drawBackGround_Base.m_Graph = singleline.GetGraphAttribute();
            }

            return drawBackGround_Base;
        }
    }
}
