/*
 * Base for position editors: it holds the data, condition and chat references that subclasses use,
 * and its EditPos does nothing, so a plain instance ignores edits.
 */
using System.Runtime.CompilerServices;

namespace Display
{
    public class ProcessPosEdit
    {
        public OriginDataCondition m_OriginDataCondition;
        public LineCoordData m_LineCoordData;
        public Condition m_Condition;
        public Chat m_chat;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void EditPos(int nIntantIndex, double Pos, bool bFire)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProcessPosEdit()
        {
        }
    }
}
