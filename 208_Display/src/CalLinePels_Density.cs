/*
 * Maps each sample of the line data to a screen point whose X comes from the sample's index rather
 * than an X value, and whose Y comes from the sample's value; the points replace
 * m_PelsPosition.m_aLinePelsData.
 */
namespace Display
{
    using Algorithm;
    using Display;
    using System.Drawing;

    /// <summary>
    /// 密度
    /// </summary>
    public class CalLinePels_Density : CalCommonLinePels
    {
        /// <summary>
        /// 计算线段在屏幕上的坐标点
        /// </summary>
        public override void CalLinePelsData()
        {
            // Any missing input leaves the previous point array untouched.
            if (m_LineCoordData == null
            || m_CalXPels == null || m_CalYPels == null
            || m_PelsPosition == null)
            {
                return;
            }

            int length = m_LineCoordData.Length;
            // The array is replaced before the empty check, so zero-length data leaves an empty
            // point array rather than stale points.
            m_PelsPosition.m_aLinePelsData = new Point[length];

            if (length == 0)
            {
                return;
            }

            for (int index = 0; index < length; ++index)
            {
                m_PelsPosition.m_aLinePelsData[index].X =
                    m_CalXPels.GetXAxisScreenPosition(index);

                m_PelsPosition.m_aLinePelsData[index].Y =
                    m_CalYPels.GetYAxisScreenPosition(m_LineCoordData.m_aYLineCoordData[index]);
            }
        }
    }
}
