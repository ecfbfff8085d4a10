/*
 * For a fixed scale, divides the stored X coordinate bounds by the X zoom factor, normalizes the
 * resulting min and max with DisplayCommon.CheckCoordMinMax, and passes the scale to the middle
 * data as its default X range; without a scale nothing happens.
 */
using DisplayCommon = Display.DisplayCommon;

namespace Display
{
    public class CalXCoordMinMax_Fixed : CalXCoordMinMax
    {
        /// <summary>
        /// 计算坐标参数
        /// </summary>
        public override void CalCoordMinMax()
        {
            if (m_Scale == null)
            {
                return;
            }

            // Example: a coordinate max of 100 with zoom 2 becomes a displayed X max of 50, and
            // the min is scaled the same way.
            m_Scale.m_dbSingleMaxX = m_Scale.m_dbSingleCoordMaxX / m_Scale.m_fltSingleZoomX;
            m_Scale.m_dbSingleMinX = m_Scale.m_dbSingleCoordMinX / m_Scale.m_fltSingleZoomX;

            DisplayCommon.CheckCoordMinMax(ref m_Scale.m_dbSingleMinX, ref m_Scale.m_dbSingleMaxX);

            m_MiddleData.SetDefaultScaleDataXMinMax(m_Scale);
        }
    }
}
