

/*
 * Base zoom in/out builder with MiddleData and Chat; CreateModel returns null unless overridden.
 */
namespace Display
{
    public class ICreateZoomInOut_Type_Builder
    {
        public MiddleData				m_MiddleData;
		public Chat						m_Chat;

		public virtual IRespond CreateModel(BaseLineController singleline)
        {
            return null;
        }
	}
}
