/*
 * Four static checks decide, from a signal's type, whether a given parameter is shown; none hold
 * state, so they can be called in any order. Each starts from true and returns false only for the
 * type constants it lists. Three take a bare type value, while IsUnitVisible takes a Signal so it
 * can also read a GPS parameter.
 */
namespace Algorithm
{
    /// <summary>
    /// 运行参数上下文控制类
    /// </summary>
    public class ParamVisiblity
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsMeterageVisible(int siganlType)
        {
            // Any type not listed, including an unknown value, leaves the result true.
            bool result = true;
            if (siganlType == SIGNAL_TYPE.SIGNAL_TYPE_AUDIO || siganlType == SIGNAL_TYPE.SIGNAL_TYPE_VIDEO || siganlType == SIGNAL_TYPE.SIGNAL_TYPE_IO || siganlType == SIGNAL_TYPE.SIGNAL_TYPE_GPS || siganlType == SIGNAL_TYPE.SIGNAL_TYPE_OUTDATA)
            {
                result = false;
            }
            return result;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsUnitVisible(Signal signal)
        {
            int signalType = signal.GetSignalType();
            bool isVisible = true;
            if (signalType == SIGNAL_TYPE.SIGNAL_TYPE_AUDIO || signalType == SIGNAL_TYPE.SIGNAL_TYPE_VIDEO || signalType == SIGNAL_TYPE.SIGNAL_TYPE_IO || signalType == SIGNAL_TYPE.SIGNAL_TYPE_OUTDATA)
            {
                // GPS is left out of this list on purpose, so the branch below can decide it from
                // the signal's own parameter.
                isVisible = false;
            }
            else if (signalType == SIGNAL_TYPE.SIGNAL_TYPE_GPS)
            {
                object unit;
                // GPS hides the unit only when the lookup succeeds and yields boolean false; a
                // failed lookup, a non-bool value or true keeps it visible.
                if (signal.GetParamValue("IsGpsSpeed", null, out unit) && unit is bool && !(bool)unit)
                {
                    isVisible = false;
                }
            }
            return isVisible;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsColorVisible(int siganlType)
        {
            bool result = true;
            // Only audio and video hide this, so IO, GPS and OUTDATA stay true here.
            if (siganlType == SIGNAL_TYPE.SIGNAL_TYPE_AUDIO || siganlType == SIGNAL_TYPE.SIGNAL_TYPE_VIDEO)
            {
                result = false;
            }
            return result;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsPianYiVisible(int siganlType)
        {
            bool result = true;
            // This list adds signal source, original rotate speed and CAN but omits OUTDATA, so
            // OUTDATA returns true.
            if (siganlType == SIGNAL_TYPE.SIGNAL_TYPE_SIGNAL_SOURCE || siganlType == SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE || siganlType == SIGNAL_TYPE.SIGNAL_TYPE_GPS || siganlType == SIGNAL_TYPE.SIGNAL_TYPE_CAN
                || siganlType == SIGNAL_TYPE.SIGNAL_TYPE_IO || siganlType == SIGNAL_TYPE.SIGNAL_TYPE_AUDIO || siganlType == SIGNAL_TYPE.SIGNAL_TYPE_VIDEO)
            {
                result = false;
            }
            return result;
        }
    }
}
