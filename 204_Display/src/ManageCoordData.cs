/*
 * Holds the Condition and MiddleData used for coordinate data. ProcessCoordData returns false in
 * this class.
 */
using System.Runtime.CompilerServices;
using Display;

namespace Display
{
    public class ManageCoordData
    {
        // 在Plot中也用到了Condition，所以这里将其单独定义
        public Condition m_Condition;
        // 坐标转换，Data---->Middle
        public MiddleData m_MiddleData;

        [MethodImpl(MethodImplOptions.NoInlining)]
public virtual bool ProcessCoordData(ref float[] pGetData)
        {
            return false;
        }
    }
}
