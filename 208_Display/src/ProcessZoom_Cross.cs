/*
 * Overrides the X-range lookup for the cross plot. The pixel ends are put in order first, so a
 * right-to-left drag works, and the resulting X values go into a ChatMaxMinEventArgs together with
 * the current BlockIndex.
 */
using System;
using Algorithm;

namespace Display
{
    /// <summary>
    /// 叉图处理缩放操作.
    /// </summary>
    public class ProcessZoom_Cross : ProcessZoom_Analysis
    {
        /// <summary>
        /// 获取X轴最大最小值.
        /// </summary>
        /// <returns>事件参数.</returns>
        public override ChatMaxMinEventArgs GetXZoomMinMax(int nBeginPos, int nEndPos)
        {
            if (nBeginPos > nEndPos)
            {
                int nTemp = nBeginPos;
                nBeginPos = nEndPos;
                nEndPos = nTemp;
            }
            double dbStartTime = 0;
            bool bStartRet = m_CalXPels.GetXValueFromPels(nBeginPos, out dbStartTime);
            double dbEndTime = 0;
            bool bEndRet = m_CalXPels.GetXValueFromPels(nEndPos, out dbEndTime);
            PreviewInfo previewInfo = null;

            // Equal ends or a failed conversion give null; unlike the waveform version, negative X
            // values are accepted.
            if (Math.Abs(dbEndTime - dbStartTime) < 1e-10)
            {
                return null;
            }
            if (dbEndTime < dbStartTime || !bStartRet)
            {
                return null;
            }
            if (!bEndRet)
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
