using ViewController;
using AnalysisInterface;

namespace Display
{
    public class ICreateLineAreaMove_Builder
    {
        public MiddleData				m_MiddleData;
		public Chat						m_Chat;

		/// <summary>
		/// Base yields no line-area move responder; subclasses override to supply one.
		/// </summary>
		public virtual IRespond CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
