/*
 * Base builder whose default CreateModel yields null; subclasses override it.
 */
namespace Display
{
	public class ICreateSingleLineDP_Builder
	{
		public MiddleData m_MiddleData;

		public virtual SingleLineDP_Impl CreateModel(BaseLineController singleline)
		{
			return null;
		}
	}
}
