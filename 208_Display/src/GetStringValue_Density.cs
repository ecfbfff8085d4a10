/*
 * Formats a density value as an interval label: the value, a separator, and the value plus one
 * screen step of the line data's spread.
 */
namespace Display
{
    public class GetStringValue_Density : GetStringValue
    {
        //显示的Y坐标起始点
        public LineCoordData m_LineCoordData = null;
        public Scale m_Scale = null;

        public override string GetValue(double dbValue, int nDigits, long pos)
        {
            string strInfo = "";
            float fTopY = 0;
            float fBottomY = 0;
            float fValueRange;

            //Y坐标最大值、最小值
            ObdeVio.ExtFun.GetMax(m_LineCoordData.m_aXLineCoordData, out fTopY);
            ObdeVio.ExtFun.GetMin(m_LineCoordData.m_aXLineCoordData, out fBottomY);

            //获取Y坐标的值范围
            fValueRange = fTopY - fBottomY;
            // Divides the spread by the on-screen data count to get one step's width. For example,
            // max 10, min 0 and count 5 give 2, so a value of 3 is labelled from 3 to 5.
            fValueRange = fValueRange / m_LineCoordData.m_Position.ScreenDataCount;

            strInfo += ObdeVio.ExtFun.ToStringEx(dbValue, nDigits, "f");
            strInfo += " ━ ";
            strInfo += ObdeVio.ExtFun.ToStringEx(dbValue + fValueRange, nDigits, "f");

            return strInfo;
        }
    }
}
