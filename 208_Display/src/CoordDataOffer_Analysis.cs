/*
 * Fills the line coordinate data for analysis mode. It stores the current delta, then reads the
 * screen window of the current block into the Y and X arrays. For octave signals that return no Y
 * points, it builds X values with matching zero Y values. For signal type 14 with total display
 * on, it takes a total value from the whole block. Any exception is caught and the line data is
 * reset.
 */
using System;

namespace Display
{
    /// <summary>
    /// 文件名称：CoordDataOffer_Analysis.cs
    /// 覆盖功能：分析模式下的数据提供器
    /// </summary>
    public class CoordDataOffer_Analysis : CoordDataOffer
    {
        // \brief 提供PEL的数据

        /// <summary>
        /// 计算PEL数据
        /// </summary>
        public override void GetCoordData()
        {
            // If any of the four collaborators is missing, the method returns silently and leaves
            // the line data as it was.
            if (m_OriginDataCondition == null) return;

            if (m_LineCoordData == null)
            {
                return;
            }
            if (m_CalDelta == null)
            {
                return;
            }

            if (m_CalCoordDataY == null)
            {
                return;
            }

            try
            {
                m_LineCoordData.m_dbDelta = m_CalDelta.GetDelta();

                // Reads ScreenDataCount points starting at ScreenStartPos of block BlockIndex;
                // both position values are narrowed to int for this call.
                m_CalCoordDataY.GetBlockData(m_OriginDataCondition.m_Position.BlockIndex,
                    (int)m_OriginDataCondition.m_Position.ScreenStartPos,
                    (int)m_OriginDataCondition.m_Position.ScreenDataCount,
                    out m_LineCoordData.m_aYLineCoordData, out m_LineCoordData.m_aXLineCoordData, false);

                // 处理8倍频信号
                if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(m_Condition.m_YSignalType) && m_LineCoordData.m_aYLineCoordData.Length == 0)
                {
                    // When an octave signal yields no Y points, X values for the same window come
                    // from the Y axis condition, and Y gets an equally long zero-filled array so
                    // the two arrays stay aligned.
                    m_OriginDataCondition.m_YAxisDataCondition.CalXData(m_OriginDataCondition.m_Position.ScreenStartPos,
                        (int)m_OriginDataCondition.m_Position.ScreenDataCount, ref m_LineCoordData.m_aXLineCoordData);
                    m_LineCoordData.m_aYLineCoordData = new float[m_LineCoordData.m_aXLineCoordData.Length];
                }

                /// Octave
                if (m_Condition.m_YSignalType == 14 && MiddleData.m_IsShowTotalValue)
                {
                    float[] oct = null;
                    float[] temp = null;
                    // This read is separate from the screen window: it covers the block from 0 to
                    // BlockMaxShowSize, and only the result in oct is used.
                    m_CalCoordDataY.GetBlockData(m_OriginDataCondition.m_Position.BlockIndex,
                        0,
                        (int)m_OriginDataCondition.m_Position.BlockMaxShowSize, out oct, out temp, false);

                    // The total is the second-to-last element, so at least two values are
                    // required; with 32 values, index 30 is taken.
                    if (oct != null && oct.Length >= 2)
                    {
                        m_LineCoordData.m_OctTotalValue = oct[oct.Length - 2];
                    }
                }
            }
            catch (Exception ex)
            {
                m_LineCoordData.ResetData();
            }
        }
    }
}
