/*
 * Extension methods on a list of ChannelCursorInfo. SetOuterCoiefToSignal copies each entry's
 * calculated values from m_CalResult into its m_Signal parameters by key. ResetAlgResult clears
 * results only for entries whose m_bTime flag is false.
 */
using System.Collections.Generic;


namespace HeatFlowAnalysis
{
    internal static class ChannelCursorExtension
    {
        public static void SetOuterCoiefToSignal(this List<ChannelCursorInfo> lstChange)
        {
            foreach (var _info in lstChange)
            {
                Algorithm.Signal _signal = _info.m_Signal;
                MSOffice.CalcResult _result = _info.m_CalResult;
                // The flag is set on each signal before the calculated values, in the same pass
                // through the list.
                _signal.SetParamValue("UseOutCoief", true);
                _signal.SetParamValue("InitalVlt", _result.InitPressure);
                _signal.SetParamValue("InitalResistance", _result.InitResis);
                _signal.SetParamValue("Slope", _result.SensorSlope);
                _signal.SetParamValue("Intercept", _result.SensorInter);
                _signal.SetParamValue("Rlead", _result.LeadResis);
                _signal.SetParamValue("YUnit", _result.PressUnit);

                if (!string.IsNullOrEmpty(_result.PFIChannelName) && _result.Pluse > 0f)
                {
                    float _initPluse = _result.Pluse;
                }
            }
        }

        public static void ResetAlgResult(this List<ChannelCursorInfo> lstChange)
        {
            foreach (var _info in lstChange)
            {
                // Entries with m_bTime true keep their results untouched.
                if (_info.m_CalResult.m_bTime == false)
                    _info.ResetResult();
            }
        }
    }
}
