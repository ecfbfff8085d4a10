/*
 * Base builder for coordinate-data models. It holds shared middle data and chat, and its
 * CreateModel returns null unless overridden.
 */
using Algorithm;

namespace Display
{
    public class ICreateCalCoordData_YType_Builder
    {
        public MiddleData m_MiddleData;
        public Chat m_Chat;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual CalCoordData CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
