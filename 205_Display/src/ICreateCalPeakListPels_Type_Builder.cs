/*
 * Base builder whose CreateModel returns null unless overridden; also holds a public middle data
 * field.
 */
namespace Display
{
    public class ICreateCalPeakListPels_Type_Builder
    {
        public virtual Display.CalPeakListPels CreateModel(Display.BaseLineController singleline) { return null; }

        public Display.MiddleData m_MiddleData;
    }
}
