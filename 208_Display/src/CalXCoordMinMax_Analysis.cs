/*
 * Sets the X-axis range on the shared scale. When the line data holds more than two points, the
 * range comes from the stored X extremes. Otherwise it comes from X values computed for the
 * visible screen window, falling back to 0..1 when fewer than two values come back. The chosen
 * minimum then sets m_dbXFirstData, and the range is passed to the coordinate and middle data.
 */
namespace Display
{
    public class CalXCoordMinMax_Analysis : CalXCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            if (m_Scale == null || m_LineCoordData == null)
            {
                return;
            }

            long nScreenDataCount = m_LineCoordData.m_Position.ScreenDataCount;
            long m_nScreenStartPos = m_LineCoordData.m_Position.ScreenStartPos;
            float[] XDatas = null;
            // With three or more points the stored X data gives the range directly, while two or
            // fewer use X values computed from the screen start and count.
            if (m_LineCoordData.Length > 2)
            {
                m_LineCoordData.GetXDataMaxMin(out m_Scale.m_dbSingleMaxX, out m_Scale.m_dbSingleMinX);
            }
            else
            {
                m_OriginDataCondition.m_YAxisDataCondition.CalXData(
                    m_nScreenStartPos, (int)nScreenDataCount, ref XDatas);

                // The first and last computed entries become min and max, so a single value or an
                // empty result falls back to 0..1.
                if (XDatas.Length > 1)
                {
                    m_Scale.m_dbSingleMinX = XDatas[0];
                    m_Scale.m_dbSingleMaxX = XDatas[XDatas.Length - 1];
                }
                else
                {
                    m_Scale.m_dbSingleMinX = 0.0;
                    m_Scale.m_dbSingleMaxX = 1.0;
                }
            }

            // m_dbXFirstData is derived from the final minimum, so it has to come after the branch
            // above has settled the range.
            m_LineCoordData.m_dbXFirstData = m_LineCoordData.ProcessOffset(m_Scale.m_dbSingleMinX);
            SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);
            m_MiddleData.SetScaleDataXMinMax(m_Scale);
        }
    }
}
