/*
 * Base for coordinate editor builders: CreateModel returns null unless overridden.
 */
namespace Display
{
	public class ICreateProcessCoordEdit_Builder
	{
		public ICreateProcessCoordEdit_Builder()
		{
		}

		public virtual ProcessCoordEdit CreateModel(BaseLineController singleline)
		{
			return null;
		}

		public MiddleData m_MiddleData;
		public Chat m_chat;
	}
}
