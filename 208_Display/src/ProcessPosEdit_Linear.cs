/*
 * Sets the anchor block index and yellow mark position straight from the arguments, then raises
 * the chat's anchor-changed event only when bFire is true.
 */
using System.Runtime.CompilerServices;

namespace Display
{
    public class ProcessPosEdit_Linear : ProcessPosEdit
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EditPos(int nIntantIndex, double Pos, bool bFire)
        {
            m_OriginDataCondition.m_Position.BlockIndex = nIntantIndex;
            m_OriginDataCondition.m_Position.YellowMarkPos = Pos;
            if (bFire)
                m_chat.FireAnchorPointChanged(nIntantIndex, Pos);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProcessPosEdit_Linear()
        {
        }
    }
}
