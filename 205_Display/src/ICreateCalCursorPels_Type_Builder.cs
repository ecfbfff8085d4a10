using Algorithm;
using DisplayCommon.Model;

namespace Display
{
    public partial class ICreateCalCursorPels_Type_Builder
    {
        /// <summary>
        /// Shared chart and middle data that subclasses hand to the cursor models they build.
        /// </summary>
        public Chat m_Chat;
        public MiddleData m_MiddleData;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual CalCursorPels CreateModel(BaseLineController singleline)
        {
            // The base builder builds nothing; subclasses override this to return a cursor model.
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ICreateCalCursorPels_Type_Builder()
        {
            InitializeBuilder(this);
        }
    }
}
