/*
 * Base for X grid builders: CreateModel returns null unless a subclass overrides it.
 */
namespace Display
{
	public class ICreateCalXGridPels_Type_Builder
	{
		public ICreateCalXGridPels_Type_Builder()
		{
		}

		public virtual CalXGridPels CreateModel(BaseLineController singleline)
		{
			return null;
		}

		public MiddleData m_MiddleData;
	}
}
