/*
 * Picks the X pixel calculator for an X-Y trace from the condition's X axis type, then gives it
 * the controller's pixel position, a CalDataPos over the same coordinate data, the line area, the
 * information and the scale.
 */
namespace Display
{
    // X-Y轨迹显示 CreateCalXPels_Type_Builder
    public class CreateCalXPels_XY_Builder : ICreateCalXPels_Type_Builder
    {
        public override CalXPels CreateModel(BaseLineController singleline)
        {
            Condition pCon = singleline.GetCondition();

            CalXPels pCalXPels = null;
            // Only a log X axis gets CalXPels_XY_NYQUIST_LOG; every other type gets the linear
            // Nyquist calculator.
            if (pCon.m_nXType == AXIS_X_TYPE.AXIS_XTYPE_LOG)
            {
                // 判断 线性还是 log
                CalXPels_XY_NYQUIST_LOG pLogPels = new CalXPels_XY_NYQUIST_LOG();
                pLogPels.m_PelsPosition = singleline.GetPelsPosition();
                pCalXPels = pLogPels;
            }
            else
            {
                CalXPels_XY_NYQUIST pNyquistPels = new CalXPels_XY_NYQUIST();
                pNyquistPels.m_PelsPosition = singleline.GetPelsPosition();
                pCalXPels = pNyquistPels;
            }

            // The CalDataPos helper is handed the same line coordinate data that the calculator
            // itself receives below.
            CalDataPos pCalData = new CalDataPos();
            pCalData.m_LineCoordData = singleline.GetLineCoordData();
            // Set after the branch, so both calculator kinds get the same data-position helper.
            pCalXPels.m_CalDataPos = pCalData;

            pCalXPels.m_LineArea = singleline.GetLineArea();
            pCalXPels.m_Information = singleline.GetInformation();
            pCalXPels.m_LineCoordData = singleline.GetLineCoordData();
            pCalXPels.m_Scale = singleline.GetCondition().m_Scale;

            return pCalXPels;
        }
    }
}
