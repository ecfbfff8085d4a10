/*
 * Base for cursor-pels builders. It holds the chat and middle data that subclasses pass into the
 * models they create, and its default CreateModel returns null.
 */
using Algorithm;

namespace Display
{
    public partial class ICreateCalCursorPels_Type_Builder
    {
        //构造时的附加初始化：由另一部分类实现，未实现时调用被省略
        partial void InitializeBuilder(ICreateCalCursorPels_Type_Builder builder);

        public Chat m_Chat;
        public MiddleData m_MiddleData;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual CalCursorPels CreateModel(BaseLineController singleline)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ICreateCalCursorPels_Type_Builder()
        {
            // This runs in the base constructor, before any derived constructor body, so fields a
            // subclass sets in its own constructor are not yet assigned here.
            InitializeBuilder(this);
        }
    }
}
