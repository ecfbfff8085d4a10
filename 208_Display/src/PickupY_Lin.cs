/*
 * Fills the Y-axis tick list for a linear axis. It clears m_PelsPosition.m_aCoordScaleY and then
 * has DisplayCommon.GetAutoCoordScale_SameAssign fill it from the Y range in m_Scale, passing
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
    public class PickupY_Lin : PickupY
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
            double coordy;

            // The list is emptied before the call, so the helper receives it empty.
            ClearScaleList(m_PelsPosition.m_aCoordScaleY);
            coordy = DisplayCommon.GetAutoCoordScale_SameAssign(m_Scale.m_dbSingleMinY, m_Scale.m_dbSingleMaxY, ViewDefine.Y_SCALE_COUNT, ref m_PelsPosition.m_aCoordScaleY);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ClearScaleList(object e)
        {
            ((List<double>)e).Clear();
        }
    }
}
