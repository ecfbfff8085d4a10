/*
 * Shifts both requested x-axis bounds by (BlockSize-1) sample intervals before the analysis window
 * is worked out, so the window starts that many samples later; e.g. BlockSize 10 and delta 0.5
 * move dbMin 2.0 to 6.5.
 */
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// 写采集交叉页坐标编辑类
    /// </summary>
    public class PrcCoordEdit_Cross:PrcCoordEdit_Analysis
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
            dbMax += (this.m_LineCoordData.m_Position.BlockSize - 1) * m_LineCoordData.m_dbDelta;
            dbMin += (this.m_LineCoordData.m_Position.BlockSize - 1) * m_LineCoordData.m_dbDelta;
            return base.EditXCoordMaxMin(dbMax, dbMin);
        }
        #endregion
    }
}
