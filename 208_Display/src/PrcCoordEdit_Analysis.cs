/*
 * Turns an x-axis value range into a window of sample positions inside one data block, and maps a
 * chart range-change event onto a block index. EditXCoordMaxMin divides both bounds by
 * m_LineCoordData.m_dbDelta to set ScreenStartPos and ScreenDataCount on
 * m_OriginDataCondition.m_Position, then clamps them to BlockMaxShowSize.
 * ProcessEventEditXCoordMaxMin only updates BlockIndex and leaves the window as it is.
 */
using System;
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// 分析图表坐标编辑类
    /// </summary>
    public class PrcCoordEdit_Analysis:ProcessCoordEdit  
    {
        #region ProcessCoordEdit成员
        /// <summary>
        /// 编辑xCoordMax和XCoordMin,考虑当xCoordMax过大，进行优化
        /// </summary>
        /// <param name="dbMax">X轴最大数值</param>
        /// <param name="dbMin">X轴最小数值</param>
        /// <returns>true:成功 false：失败</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public override bool EditXCoordMaxMin(double dbMax, double dbMin)
        {
            // This is the only path that returns false; reversed bounds below are swapped rather
            // than rejected.
            if (m_LineCoordData == null || m_OriginDataCondition == null)
            {
                return false;
            }

            if (dbMax < dbMin)
            {
                double dbTemp = dbMax;
                dbMax = dbMin;
                dbMin = dbTemp;
            }

            long lBlockMaxShowSize = m_OriginDataCondition.m_Position.BlockMaxShowSize;

            m_OriginDataCondition.m_Position.ScreenStartPos = (int)(dbMin / m_LineCoordData.m_dbDelta);
            int nLoopIndex = (int)(dbMax / m_LineCoordData.m_dbDelta);

            double dbInterval = (lBlockMaxShowSize - 1L) * m_LineCoordData.m_dbDelta;
            // When dbMax is the last sample value, (BlockMaxShowSize-1)*delta, the end is forced
            // to BlockMaxShowSize so that a quotient like 98.9999 is not truncated to 98; the
            // clamp below trims the extra sample.
            if (Math.Abs(dbMax - dbInterval) < 0.0000000001)
            {
                nLoopIndex = (int)lBlockMaxShowSize;
            }

            // The count includes both ends: delta 0.5, dbMin 2.0 and dbMax 10.2 give start 4, end
            // 20 and count 17.
            m_OriginDataCondition.m_Position.ScreenDataCount = (int)(nLoopIndex - m_OriginDataCondition.m_Position.ScreenStartPos) + 1;
            int nLoopEnd = (int)(m_OriginDataCondition.m_Position.ScreenStartPos + m_OriginDataCondition.m_Position.ScreenDataCount);
            if (nLoopEnd * m_LineCoordData.m_dbDelta < dbMax)
            {
                m_OriginDataCondition.m_Position.ScreenDataCount = m_OriginDataCondition.m_Position.ScreenDataCount + 1;
            }

            if (m_OriginDataCondition.m_Position.ScreenStartPos >= lBlockMaxShowSize)
            {
                m_OriginDataCondition.m_Position.ScreenStartPos = 0;
            }

            nLoopEnd = (int)(m_OriginDataCondition.m_Position.ScreenStartPos + m_OriginDataCondition.m_Position.ScreenDataCount);
            // Keeps start+count within the block, e.g. start 90 in a 100-sample block caps the
            // count at 10; a start past the block was already reset to 0 above.
            if (nLoopEnd > lBlockMaxShowSize)
            {
                m_OriginDataCondition.m_Position.ScreenDataCount = lBlockMaxShowSize - m_OriginDataCondition.m_Position.ScreenStartPos;
            }
            return true;
        }

        /// <summary>
        /// 处理图表产生的MaxMin改变事件
        /// </summary>
        /// <param name="e">MaxMin改变事件参数</param>
        /// <returns>true:处理成功 false：处理失败</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ProcessEventEditXCoordMaxMin(ChatMaxMinEventArgs e)
        {
            // A result of -1 means no block matches the event's index and yellow-line position,
            // and BlockIndex is left unchanged.
            int iStartPos = m_OriginDataCondition.m_YAxisDataCondition.GetBlockDataIndex(e.m_PreviewInfo.InstantIndex, e.m_PreviewInfo.YellowLinePos);
            if (-1 == iStartPos)
            {
                return false;
            }
            System.Console.WriteLine("ProcessEventEditXCoordMaxMin " + iStartPos.ToString());
            m_OriginDataCondition.m_Position.BlockIndex = iStartPos;
            return true;
        }
        #endregion
    }
}
