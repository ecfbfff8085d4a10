/*
 * Picks a CalRatioX implementation from the line's X axis type, then gives it the line's
 * information, line area and pels position before returning it.
 */
using Display;
using System.Runtime.CompilerServices;

namespace Display
{
    public class CreateCalRatioX_XY_Builder : ICreateCalRatioX_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CalRatioX CreateModel(BaseLineController singleline)
        {
            CalRatioX calRatioX = null;
            AXIS_X_TYPE xType = singleline.GetCondition().m_nXType;
            // Only AXIS_XTYPE_LOG selects CalLogRatioX, and every other axis type falls to
            // CalCommonRatioX, so calRatioX is never null when the fields below are set.
            if (xType != AXIS_X_TYPE.AXIS_XTYPE_LOG)
            {
                calRatioX = new CalCommonRatioX();
            }
            else
            {
                calRatioX = new CalLogRatioX();
            }
            calRatioX.m_Information = singleline.GetInformation();
            calRatioX.m_LineArea = singleline.GetLineArea();
            calRatioX.m_PelsPosition = singleline.GetPelsPosition();
            return calRatioX;
        }
    }
}
