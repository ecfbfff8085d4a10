/*
 * Base line area move builder holding MiddleData, a LineAreaMove.EventGetMaxMinHandler and Chat;
 * CreateModel returns null unless overridden.
 */
using AnalysisInterface;

namespace Display
{
    public class ICreateLineAreaMove_Builder
    {
        public MiddleData				m_MiddleData;
        public LineAreaMove.EventGetMaxMinHandler m_Min;
		public Chat						m_Chat;

		public virtual IRespond CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
