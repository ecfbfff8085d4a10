/*
 * Base for cursor responder builders: CreateModel returns null unless a subclass overrides it, and
 * m_Chat supplies the responder's parent.
 */
namespace Display
{
	public partial class ICreateCursorRespond_Type_Builder
	{
	    //构造时的附加初始化：由另一部分类实现，未实现时调用被省略
	    partial void InitializeBuilder(ICreateCursorRespond_Type_Builder builder);

		#region 构造方法
		public ICreateCursorRespond_Type_Builder()
		{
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
