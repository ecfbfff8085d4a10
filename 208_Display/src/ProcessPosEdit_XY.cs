/*
 * Sets the anchor block index, then stores the position as the yellow mark when XY data is
 * range-selected or fully loaded, and otherwise as the screen start time.
 */
using System.Runtime.CompilerServices;

namespace Display
{
    public class ProcessPosEdit_XY : ProcessPosEdit
    {
        public MiddleData m_MiddleData;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EditPos(int nIntantIndex, double Pos, bool bFire)
        {
            m_OriginDataCondition.m_Position.BlockIndex = nIntantIndex;
            if (m_MiddleData.m_bXYSelRangeData || m_MiddleData.m_bXYLoadAllData)
                m_OriginDataCondition.m_Position.YellowMarkPos = Pos;
            else
                m_OriginDataCondition.m_Position.ScreenStartTime = Pos;
            // The event carries the raw index and position, whichever field received the position.
            if (bFire)
                m_chat.FireAnchorPointChanged(nIntantIndex, Pos);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProcessPosEdit_XY()
        {
        }
    }
}
