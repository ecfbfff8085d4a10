/*
 * Fills the Y-axis tick list through Capulation.GetAutoCoordScale_VAList, which PickupX_VA_Lin
 * uses for the X axis. The cycle-number flag comes from PickupX_VA_Lin.IsCycleNumberSignal on the
 * Y-axis condition.
 */
using System.Collections.Generic;
using Algorithm;

namespace Display
{
    public class PickupY_VA_Lin : PickupY
    {
        public Capulation m_cap;
        public OriginDataCondition m_OriginDataCondition;

        public PickupY_VA_Lin()
            : base()
        {
            // Only m_cap is created here. m_OriginDataCondition must be assigned before PickY,
            // which uses it without a null check.
            m_cap = new Capulation();
        }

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
            bool flag;

            flag = PickupX_VA_Lin.IsCycleNumberSignal(m_OriginDataCondition.m_YAxisDataCondition);
            ClearScaleList(m_PelsPosition.m_aCoordScaleY);
            // The Y range is passed without padding, and both trailing flags are false, unlike the
            // X call.
            m_cap.GetAutoCoordScale_VAList(flag, m_Scale.m_dbSingleMinY, m_Scale.m_dbSingleMaxY, false, false, ref m_PelsPosition.m_aCoordScaleY);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ClearScaleList(object e)
        {
            ((List<double>)e).Clear();
        }
    }
}
