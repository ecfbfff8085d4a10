/*
 * Base for Y-range builders: CreateModel returns null unless overridden; the polar builder copies
 * m_MiddleData.
 */
namespace Display
{
    public class ICreateCalYCoordMinMax_Type_Builder
    {
        public virtual Display.GetCoordMinMax CreateModel(Display.BaseLineController singleline) { return null; }

        public Display.MiddleData m_MiddleData;
    }
}
