namespace Display
{
	public partial class ICreateCursorRespond_Type_Builder
	{
		#region 构造方法
		public ICreateCursorRespond_Type_Builder()
		{
			// Every builder, including derived ones, runs InitializeBuilder during construction,
			// before the derived constructor body runs.
			InitializeBuilder(this);
		}
		#endregion

		public virtual IRespond CreateModel(BaseLineController singleline)
		{
			return null;
		}

		public MiddleData m_MiddleData;
		public Chat m_Chat;
	}
}
