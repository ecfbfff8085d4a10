/*
 * Provides an extensible signal-conditioning base class whose only behavior is producing a shallow
 * copy of itself.
 */
using System.Runtime.CompilerServices;

namespace Channel
{

    /**********************************************************************
     **信号调理的类（可以扩展出其他许多信号条件，所以不建议密封）*********
     *********************************************************************/
    public class SignalConditon
    {
        //克隆本对象
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SignalConditon Clone()
        {
            // MemberwiseClone keeps the runtime type, so derived conditions clone as themselves
            // and the cast succeeds; reference-type fields stay shared with the original.
            SignalConditon clone = (SignalConditon)this.MemberwiseClone();
            return clone;
        }
    }
}
