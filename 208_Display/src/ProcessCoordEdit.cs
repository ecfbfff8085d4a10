/*
 * Base for the coordinate editors: it holds the data condition, coordinate data and chart
 * references that the subclasses read and write, and supplies default virtual handlers that return
 * false. ResetChartMinMax pulls the yellow marker into a new range and announces that range
 * through the chart.
 */
using Algorithm;
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// 坐标编辑类
    /// </summary>
    public class ProcessCoordEdit
    {
        /// <summary>
        /// 原始数据条件类
        /// </summary>
        public OriginDataCondition m_OriginDataCondition;

        /// <summary>
        /// 坐标数据类
        /// </summary>
        public LineCoordData m_LineCoordData;

        /// <summary>
        /// 图表类
        /// </summary>
        public Chat m_chat;

        /// <summary>
        /// 编辑xCoordMax和XCoordMin,考虑当xCoordMax过大，进行优化
        /// </summary>
        /// <param name="dbMax">X轴最大数值</param>
        /// <param name="dbMin">X轴最小数值</param>
        /// <returns>true:成功 false：失败</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool EditXCoordMaxMin(double dbMax, double dbMin)
        {
            // Subclasses that do not override this report failure and change no state.
            return false;
        }

        /// <summary>
        /// 处理图表产生的MaxMin改变事件
        /// </summary>
        /// <param name="e">MaxMin改变事件参数</param>
        /// <returns>true:处理成功 false：处理失败</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool ProcessEventEditXCoordMaxMin(ChatMaxMinEventArgs e)
        {
            return false;
        }
		
        /// <summary>
        /// 重设图表的最大最小值（主要针对在写采集-设置黄线的问题而做的改动）
        /// </summary>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        protected void ResetChartMinMax(double min, double max)
        {
            // Without either reference the method returns silently, leaving the marker and the
            // chart untouched.
            if (m_OriginDataCondition == null)
            {
                return;
            }
            if (m_chat == null)
            {
                return;
            }

            //只当MaxMin隐藏了x轴的黄线有效	
            if (m_OriginDataCondition.m_Position.YellowMarkPos > max)
            {	
                // A marker above max moves to max, e.g. 12.0 becomes 10.0 for a range of 0 to 10;
                // a marker inside the range keeps its value.
                m_OriginDataCondition.m_Position.YellowMarkPos = max;
            }
            else if (m_OriginDataCondition.m_Position.YellowMarkPos < min)
            {
                m_OriginDataCondition.m_Position.YellowMarkPos = min;
            }

            // The fields set here are the same ones the subclass handlers read from
            // ChatMaxMinEventArgs.m_PreviewInfo; InstantIndex carries the current BlockIndex
            // unchanged.
            PreviewInfo previewInfo = new PreviewInfo();
            previewInfo.InstantIndex = m_OriginDataCondition.m_Position.BlockIndex;
            previewInfo.StartTime = min;
            previewInfo.EndTime = max;
            previewInfo.YellowLinePos = m_OriginDataCondition.m_Position.YellowMarkPos;
            m_chat.FireMaxMinChanged(previewInfo);
        }
    }
}
