
//Common => Fz数据
namespace Display
{
	public class ICreateCalFzListPels_Type_Builder
	{
		public MiddleData m_MiddleData;

		/// <summary>
		/// The default returns no model, so a builder must override this to produce one.
		/// </summary>
		virtual public CalFzListPels CreateModel(BaseLineController singleline)
		{
			return null;
		}
	}
}
