/*
 * Base for coordinate-range calculators, holding shared data references and virtual hooks for
 * range calculation and command handling that subclasses override.
 */
using System.Runtime.CompilerServices;
namespace Display
{
    public class GetCoordMinMax
    {
        public LineCoordData m_LineCoordData;
        public Scale m_Scale;
        public MiddleData m_MiddleData;
        public Condition m_Condition;
        public OriginDataCondition m_OriginDataCondition;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void CalCoordMinMax()
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsNeedAutoScaleCoief()
		{
            bool bIsNeedCalYMinMax;
            // Only a Y signal type of exactly 1 requests automatic scaling, so 0 or 2 give false.
            // m_Condition is read without a null check and must be set first.
            int nORVType = m_Condition.m_YSignalType;
            if (nORVType != 1)
                bIsNeedCalYMinMax = false;
            else
            {
                bIsNeedCalYMinMax = true;
            }
            return bIsNeedCalYMinMax;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool ReceiveOperate(Command cmd)
        {
            // Unless overridden, every command is reported as not handled.
            return false;
        }

     
    }
}
