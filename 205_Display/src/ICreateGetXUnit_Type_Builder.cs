
/*
 * Base X unit builder; CreateModel yields null unless a subclass overrides it.
 */
namespace Display
{
	public class ICreateGetXUnit_Type_Builder
	{
		public MiddleData m_MiddleData;

        public virtual GetUnit CreateModel(BaseLineController singleline)
        {
            return null;
        }
	}
}
