/*
 * Applies a chart range-change event to an XY view: the event's time range becomes the screen
 * start time, duration and sample count, and the line coordinate data is reset. m_MiddleData and
 * m_Condition, together with the base's m_chat, decide whether the range is applied at all.
 */
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// 写采集坐标编辑类
    /// </summary>
    public class PrcCoordEdit_XY : ProcessCoordEdit
    {
        /// <summary>
        /// 中间数据类
        /// </summary>
        public MiddleData m_MiddleData;

        /// <summary>
        /// 图表显示条件类
        /// </summary>
        public Condition m_Condition;

        #region ProcessCoordEdit成员
        /// <summary>
        /// 处理图表产生的MaxMin改变事件
        /// </summary>
        /// <param name="e">MaxMin改变事件参数</param>
        /// <returns>true:处理成功 false：处理失败</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ProcessEventEditXCoordMaxMin(ChatMaxMinEventArgs e)
        {
            // An event whose start, end and block all equal the current position changes nothing
            // and is reported as not handled.
            if (e.m_PreviewInfo.StartTime == m_OriginDataCondition.m_Position.ScreenStartTime
                && m_OriginDataCondition.m_Position.ScreenStartTime + m_OriginDataCondition.m_Position.ScreenTime == e.m_PreviewInfo.EndTime
                && m_OriginDataCondition.m_Position.BlockIndex == e.m_PreviewInfo.InstantIndex)
            {
                return false;
            }

            // BlockIndex is stored before the checks below, so it is updated even when the method
            // then returns false.
            m_OriginDataCondition.m_Position.BlockIndex = e.m_PreviewInfo.InstantIndex;
            if (m_Condition.m_YSignalType != 33 && m_chat.m_isAnalysisChat)
            {
                if (m_MiddleData.m_bXYLoadAllData == false && m_MiddleData.m_bXYSelRangeData == true)
                {
                    m_OriginDataCondition.m_Position.ScreenStartTime = e.m_PreviewInfo.StartTime;
                    m_OriginDataCondition.m_Position.ScreenTime = e.m_PreviewInfo.EndTime - e.m_PreviewInfo.StartTime;

                    // The sample count is duration times sample rate, capped at
                    // MiddleData.m_nXYAllMaxCount with the duration shortened to match: 2 s at
                    // 1000 Hz gives 2000, and a cap of 1000 leaves 1000 samples over 1 s.
                    long lEndIndex = (long)(m_OriginDataCondition.m_Position.ScreenTime * m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq);
                    if (lEndIndex > MiddleData.m_nXYAllMaxCount)
                    {
                        lEndIndex = MiddleData.m_nXYAllMaxCount;
                        m_OriginDataCondition.m_Position.ScreenTime = lEndIndex / m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
                    }
                    m_OriginDataCondition.m_Position.ScreenDataCount = lEndIndex;

                    m_LineCoordData.ResetData();
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
