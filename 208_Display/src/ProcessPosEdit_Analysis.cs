/*
 * Moves the anchor to the block that the Y-axis data condition finds for the given index and
 * position; only the block index changes, never the yellow mark position.
 */
using System;
using System.Runtime.CompilerServices;

namespace Display
{
    public class ProcessPosEdit_Analysis : ProcessPosEdit
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void EditPos(int nIntantIndex, double Pos, bool bFire)
        {
            if (m_OriginDataCondition == null)
                return;
            int e = m_OriginDataCondition.m_YAxisDataCondition.GetBlockDataIndex(nIntantIndex, Pos);
            Console.WriteLine("ProcessPosEdit_Analysis " + e.ToString());
            // A result of -1 means no block matched, so the current block index is kept.
            if (e != -1)
                m_OriginDataCondition.m_Position.BlockIndex = e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProcessPosEdit_Analysis()
        {
        }
    }
}
