/*
 * Builds a log-X precision calculator only when the line's X axis type is AXIS_XTYPE_LOG, copying
 * in the line's information, coordinate data and condition scale. For any other axis type
 * CreateModel returns null, so callers must cope with having no calculator.
 */
namespace Display
{
    public class CreateCalPrecisionLogX_XY_Builder : ICreateCalPrecisionLogX_Type_Builder
    {
        public override CalPrecisionLogX CreateModel(BaseLineController singleline)
        {
            Condition condition = singleline.GetCondition();
            CalPrecisionLogX calPrecision = null;
            if (condition.m_nXType == AXIS_X_TYPE.AXIS_XTYPE_LOG)
            {
                calPrecision = new CalPrecisionLogX();
                calPrecision.m_Information = singleline.GetInformation();
                calPrecision.m_LineCoordData = singleline.GetLineCoordData();
                calPrecision.m_Scale = singleline.GetCondition().m_Scale;
            }
            else
            {
                calPrecision = null;
            }
            return calPrecision;
        }
    }
}
