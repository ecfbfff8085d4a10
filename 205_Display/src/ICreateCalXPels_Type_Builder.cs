namespace Display
{
	/// <summary>
	/// ICreateCalXPels_Type_Builder の概要の説明です。
	/// </summary>
    public class ICreateCalXPels_Type_Builder
    {
		public MiddleData m_MiddleData;
		/// <summary>
		/// 生成
		/// </summary>
		/// <returns></returns>
		public virtual CalXPels CreateModel( BaseLineController singleline )
		{
			// The base returns null; callers must use a derived builder such as the common one.
			return null;
		}
    }
}
