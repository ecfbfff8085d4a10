using System;
using System.Windows.Forms;

namespace Display
{
    /// <summary>
    /// 计算 BaseLine 类
    /// </summary>
    public class CalBaseLine {
        /// <summary>
        /// 声明 Information 数据类对象， 存储坐标相对于数据的比例变量
        /// </summary>
        public Information m_Information;
        /// <summary>
        /// Information 绘图显示区域
        /// </summary>
        public SingleLineArea m_LineArea;
        /// <summary>
        /// PelsPosition 坐标描点类对象
        /// </summary>
        public PelsPosition m_PelsPosition;
        /// <summary>
        /// GetBaseLine
        /// 计算BaseLine
        /// </summary>
        public virtual void GetBaseLine() { }
    }
    /// <summary>
    /// 计算 BaseLineX 类
    /// </summary>
    public class CalXBaseLine : CalBaseLine {
        /// <summary>
        /// GetBaseLine
        /// 计算 BaseLine
        /// </summary>
        public override void GetBaseLine() {
            int iLength;
            /// o 变量， 保存 x 计算辅助变量
            /// u 变量， 保存 x 计算辅助变量
            /// v 变量， 保存 x 计算辅助变量
            double o, u, v;
            // Without an area, a scale list or at least one scale value the baseline is left at
            // its previous value.
            if (m_LineArea != null && m_PelsPosition != null) {
                if (m_PelsPosition.m_aCoordScaleX != null)
                {
                    iLength = m_PelsPosition.m_aCoordScaleX.Count;
                    if (iLength > 0) {
                        o = m_PelsPosition.m_aCoordScaleX[0];
                        u = m_PelsPosition.m_aCoordScaleX[iLength - 1];
                        v = u - o;
                        // A zero span (all scale values equal) would divide by zero, so it is
                        // clamped to a tiny positive value; a very small span can push the result
                        // far outside the plot and beyond long range.
                        if (Math.Abs(v) < 0.000000000000001) {
                            v = 0.000000000000001;
                        }
                        if (m_Information != null) {
                            // Linear map of value 0 onto the plot width: first scale value sits at
                            // the left edge, last at the right. E.g. scale -5..5, left 40, width
                            // 200 gives 40 - (-5)*200/10 = 140. The cast truncates toward zero.
                            m_Information.m_lGraphBaseLineX = (long)(m_LineArea.GetFGraphLeft() - o * m_LineArea.GetGraphWidth() / v);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 计算 BaseLineY 类
    /// </summary>
    public class CalYBaseLine : CalBaseLine {
        /// <summary>
        /// GetBaseLine
        /// 计算 BaseLine 
        /// </summary>
        public override void GetBaseLine() {
            int iLength;
            /// o 变量， 保存 y 计算辅助变量
            /// u 变量， 保存 y 计算辅助变量
            /// v 变量， 保存 y 计算辅助变量
            double o, u, v;
            if (m_LineArea != null && m_PelsPosition != null) {
                if (m_PelsPosition.m_aCoordScaleY != null) {
                    iLength = m_PelsPosition.m_aCoordScaleY.Count;
                    if (iLength > 0) {
                        o = m_PelsPosition.m_aCoordScaleY[0];
                        u = m_PelsPosition.m_aCoordScaleY[iLength - 1];
                        v = u - o;
                        // Same zero-span clamp as the horizontal axis.
                        if (Math.Abs(v) < 0.000000000000001) {
                            v = 0.000000000000001;
                        }
                        if (m_Information != null) {
                            // Same mapping upward from the bottom edge: subtracting -o moves the
                            // line down for negative o. E.g. scale -5..5, bottom 300, height 200
                            // gives 300 + (-5)*200/10 = 200.
                            m_Information.m_lGraphBaseLineY = (long)(m_LineArea.GetFGraphBottom() - -o * m_LineArea.GetGraphHeight() / v);
                        }
                    }
                }
            }
        }
    }
}
