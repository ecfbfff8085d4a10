/*
 * Event data for the display control: one class reports an anchor index, its new position and
 * whether to redraw at once. The other forwards an Algorithm.PreviewInfo when the chart's limits
 * change.
 */
using System;

namespace Display
{
    /// <summary>
    /// 锚点改变事件参数类
    /// </summary>
    public class AnchorPointEventArgs : EventArgs
    {
        /// <summary>
        /// 表示显示控件中前锚点或后锚点
        /// </summary>
        public int m_nIntantIndex;

        /// <summary>
        /// 前锚点或者后锚点的显示位置
        /// </summary>
        public double m_pos;

        /// <summary>
        /// 是否立刻刷新显示控件
        /// </summary>
        public bool m_bFire;         

        /// <summary>
        /// Leaves the index at 0, the position at 0.0 and the redraw flag false until the public
        /// fields are set directly.
        /// </summary>
        public AnchorPointEventArgs()
        {
        }

        public AnchorPointEventArgs(int nIntantIndex, double pos, bool bFire)
        {
            m_nIntantIndex = nIntantIndex;
            m_pos = pos;
            m_bFire = bFire;
        }
    }

    /// <summary>
    /// chart最大最小值改变事件参数类
    /// </summary>
    public class ChatMaxMinEventArgs : EventArgs
    {
        public Algorithm.PreviewInfo m_PreviewInfo;
        public ChatMaxMinEventArgs(Algorithm.PreviewInfo info)
        {
            this.m_PreviewInfo = info;
        }
    }
}
