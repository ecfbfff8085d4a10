/*
 * Computes the same fixed-scale X range as CalXCoordMinMax_Fixed by dividing the stored coordinate
 * bounds by the X zoom. It checks the bounds in locals and writes them to the scale only
 * afterwards.
 */
using DisplayCommon = Display.DisplayCommon;

namespace Display
{
    /// <summary>
    /// 文件名称：CalXCoordMinMax_VA.cs
    /// 覆盖功能：固定Scale 时的X轴参数，用于波形图和标量图参数修改
    /// </summary>
    public class CalXCoordMinMax_Fixed_VA : CalXCoordMinMax
    {
        /// <summary>
        /// 计算参数值
        /// </summary>
        public override void CalCoordMinMax()
        {
            if (m_Scale == null)
            {
                return;
            }

            double dbMaxY = m_Scale.m_dbSingleCoordMaxX / m_Scale.m_fltSingleZoomX;
            double dbMinY = m_Scale.m_dbSingleCoordMinX / m_Scale.m_fltSingleZoomX;

            // Both values are normalized before either scale field is assigned, so the scale holds
            // only the pair that comes out of CheckCoordMinMax.
            DisplayCommon.CheckCoordMinMax(ref dbMinY, ref dbMaxY);
            m_Scale.m_dbSingleMaxX = dbMaxY;
            m_Scale.m_dbSingleMinX = dbMinY;

            m_MiddleData.SetDefaultScaleDataXMinMax(m_Scale);
        }
    }
}
