
/*
 * Base draw line builder whose CreateModel returns null until overridden.
 */
namespace Display
{
	public class ICreateDrawLine_Builder
    {
        public MiddleData m_MiddleData;

		public virtual IDrawLine CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
