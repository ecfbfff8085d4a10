/*
 * After the base zoom sets the new window, moves the selection point to the "Pos" parameter value
 * looked up at the new ScreenStartTime.
 */
namespace Display
{
    using Algorithm;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using ViewControl;

    public class ProcessZoom_Continue_VA : ProcessZoom_Continue
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProcessZoom_Continue_VA()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool LocalZoom(int nBeginPos, int nEndPos)
        {
            long num;
            object obj2;
            bool flag = base.LocalZoom(nBeginPos, nEndPos);
            // This runs even when the base zoom failed, using the unchanged start time. The value
            // is unboxed as long, so any other boxed type throws InvalidCastException.
            if (this.m_OriginDataCondition.m_YAxisDataCondition.GetParamValue("Pos", this.m_OriginDataCondition.m_Position.ScreenStartTime, out obj2))
            {
                num = (long) obj2;
                this.m_OriginDataCondition.m_YAxisDataCondition.ChangeSelPoint(new List<DATAPOS>(), num);
            }
            return flag;
        }
    }
}
