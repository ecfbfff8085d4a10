
/*
 * Builds the guide-line pixel calculator for a line. The base builder returns null; the common
 * builder returns a CalGuideLinePels_General filled with the line's pixel position, area and
 * information, plus the builder's middle data.
 */
namespace Display
{
    public class ICreateCalGuideLinePels_Type_Builder
    {
        public MiddleData m_MiddleData = null;
        public virtual CalGuideLinePels CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }

    public class CreateCalGuideLinePels_Common_Builder : ICreateCalGuideLinePels_Type_Builder
    {
        public override CalGuideLinePels CreateModel(BaseLineController singleline)
        {
            CalGuideLinePels o = new CalGuideLinePels_General();

            o.m_PelsPosition = singleline.GetPelsPosition();
            o.m_MiddleData = this.m_MiddleData;
            o.m_LineArea = singleline.GetLineArea();
            o.m_Information = singleline.GetInformation();

            return o;
        }
    }
}
