/*
 * Turns a horizontal pixel range picked on the waveform into a zoom. LocalZoom converts both ends
 * to data indices through m_CalXPels, and Zoom writes the new start and count into
 * m_OriginDataCondition.m_Position. GetXZoomMinMax instead converts the ends to X values and wraps
 * them, with the current BlockIndex, in a ChatMaxMinEventArgs. Both public methods need m_CalXPels
 * and m_OriginDataCondition to be set, and otherwise return false or null.
 */
using System;
using Algorithm;

namespace Display
{
    /// <summary>
    /// 波形图处理缩放操作.
    /// </summary>
    public class ProcessZoom_Analysis : ProcessZoom
    {
        /// <summary>
        /// 本地缩放.
        /// </summary>
        /// <param name="nBeginPos">缩放开始位置.</param>
        /// <param name="nEndPos">缩放结束位置.</param>
        /// <returns>成功与否.</returns>
        public override bool LocalZoom(int nBeginPos, int nEndPos)
        {
            if (m_CalXPels == null || m_OriginDataCondition == null)
            {
                return false;
            }

            long nDownDataPos = m_CalXPels.GetDataPositionFromPels(nBeginPos, 0);
            long nUpDataPos = m_CalXPels.GetDataPositionFromPels(nEndPos, 0);

            return Zoom((int)nDownDataPos, (int)nUpDataPos);
        }

        /// <summary>
        /// 缩放显示数量.
        /// </summary>
        /// <param name="nDownDataPos">起始索引.</param>
        /// <param name="nUpDataPos">结束索引.</param>
        /// <returns>成功与否.</returns>
        private bool Zoom(long nDownDataPos, long nUpDataPos)
        {
            // Swapping the ends lets the selection be dragged in either direction.
            if (nDownDataPos > nUpDataPos)
            {
                long nTemp = nDownDataPos;
                nDownDataPos = nUpDataPos;
                nUpDataPos = nTemp;
            }
            // The count includes both ends, so indices 10 to 19 give 10.
            long length = nUpDataPos - nDownDataPos + 1;
            // A selection wider than what is on screen resets to offset 0 and keeps the current
            // count.
            if (length > m_OriginDataCondition.m_Position.ScreenDataCount)
            {
                nDownDataPos = 0;
                length = m_OriginDataCondition.m_Position.ScreenDataCount;
            }
            // This is reached only when ScreenDataCount is zero or negative; at least one point is
            // kept.
            if (length <= 0)
            {
                length = 1;
            }
            // The offset is wrapped into one block and the count is cut at the block's end: with
            // BlockMaxShowSize 800, indices 790 to 820 give offset 790 and count 31, which is
            // trimmed to 10.
            nDownDataPos = nDownDataPos % m_OriginDataCondition.m_Position.BlockMaxShowSize;
            if (nDownDataPos + length > m_OriginDataCondition.m_Position.BlockMaxShowSize)
            {
                length = m_OriginDataCondition.m_Position.BlockMaxShowSize - nDownDataPos;
            }
            Position mm = m_OriginDataCondition.m_Position;
            mm.ScreenStartPos = mm.ScreenStartPos + nDownDataPos;
            m_OriginDataCondition.m_Position.ScreenDataCount = length;
            return true;
        }

        /// <summary>
        /// 获取X轴最大最小值.
        /// </summary>
        /// <returns>事件参数.</returns>
        public override ChatMaxMinEventArgs GetXZoomMinMax(int nBeginPos, int nEndPos)
        {
            if (m_CalXPels == null || m_OriginDataCondition == null)
            {
                return null;
            }

            PreviewInfo previewInfo = null;
            double dbStartTime = 0;
            bool bStartRet = m_CalXPels.GetXValueFromPels(nBeginPos, out dbStartTime);
            double dbEndTime = 0;
            bool bEndRet = m_CalXPels.GetXValueFromPels(nEndPos, out dbEndTime);

            // A selection with equal ends, reversed order, negative X values or a failed
            // conversion produces no event.
            if (Math.Abs(dbEndTime - dbStartTime) < 1e-10)
            {
                return null;
            }
            if (dbEndTime < dbStartTime || dbEndTime < 0 || dbStartTime < 0)
            {
                return null;
            }
            if (!bStartRet || !bEndRet)
            {
                return null;
            }

            previewInfo = new PreviewInfo();
            previewInfo.InstantIndex = m_OriginDataCondition.m_Position.BlockIndex;
            previewInfo.StartTime = dbStartTime;
            previewInfo.EndTime = dbEndTime;
            ChatMaxMinEventArgs e = new ChatMaxMinEventArgs(previewInfo);
            return e;
        }
    }
}
