/*
 * After the base conversion, the first lessCount points, counted by GetlessthanCount for
 * m_Condition.m_fltGezhi, are flattened to the screen height of the smallest Y value among the
 * remaining points.
 */
using System.Linq;

namespace Display
{
    /// <summary>
    /// 计算图线对应点数据类
    /// </summary>
    public class CalCommonLinePels_GeZhi : CalCommonLinePels
    {
        /// <summary>
        /// 计算坐标的图线数据
        /// </summary>
        public override void CalLinePelsData()
        {
            base.CalLinePelsData();

            if (m_CalXPels != null && m_CalYPels != null && m_PelsPosition != null && m_LineCoordData != null)
            {
                int length = m_LineCoordData.Length;
                if (length != 0)
                {
                    // Starting from the maximum lets any later value lower it; if no point lies
                    // past lessCount, the maximum is used.
                    float MinData = m_LineCoordData.m_aYLineCoordData.Max();

                    int lessCount = m_LineCoordData.GetlessthanCount(m_Condition.m_fltGezhi);
                    for (int i = 0; i < length; i++)
                    {
                        if (i >= lessCount && MinData > m_LineCoordData.m_aYLineCoordData[i])
                        {
                            MinData = m_LineCoordData.m_aYLineCoordData[i];
                        }
                    }

                    int zero = m_CalYPels.GetYAxisScreenPosition(MinData);
                    for (int i = 0; i < lessCount; i++)
                    {
                        // Only Y is replaced, so these points keep their X positions.
                        m_PelsPosition.m_aLinePelsData[i].Y = zero;
                    }
                }
            }
        }
    }

}
