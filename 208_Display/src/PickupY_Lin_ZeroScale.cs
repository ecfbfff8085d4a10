/*
 * Fills the Y-axis tick list for a linear axis through DisplayCommon.GetAutoCoordScale_ZeroScale.
 * It empties m_PelsPosition.m_aCoordScaleY first and passes the Y range from m_Scale together with
 * ViewDefine.Y_SCALE_COUNT.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Display
{
    /**
     * @ingroup Pickup
     * @brief 用于获取显示在Y坐标上的刻度
     *
     */
    public class PickupY_Lin_ZeroScale : PickupY
    {
        /** 
         * @brief 获取Y Scale
         *
         * @param nothing
         * @return nothing
         *
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void PickY()
        {
            double interval;
            // The list is emptied first, so the helper receives it empty.
            ClearScaleList(m_PelsPosition.m_aCoordScaleY);
            interval = DisplayCommon.GetAutoCoordScale_ZeroScale(m_Scale.m_dbSingleMinY, m_Scale.m_dbSingleMaxY, ViewDefine.Y_SCALE_COUNT, ref m_PelsPosition.m_aCoordScaleY);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ClearScaleList(object e)
        {
            ((List<double>)e).Clear();
        }
    }
}
