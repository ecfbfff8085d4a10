/*
 * Base builder for match-condition models: it holds the shared middle data, and its virtual
 * CreateModel returns null for any line controller.
 */
using System.Runtime.CompilerServices;
using Display;
using DisplayCommon;

namespace Display
{
	public class ICreateMatchConditionBuilder
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICreateMatchConditionBuilder()
        {
        }
        
		public MiddleData m_MiddleData;
    	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual IMatchCondition CreateModel(BaseLineController singleLineController)
        {
            return null;
        }
	}
}
