/*
 * Static wrappers that forward Pt-sensor and thermocouple conversions to three cdecl functions
 * exported by the native PtAndThermoCalc.dll. One converts a Pt sensor voltage with reference
 * resistance R0 to a temperature, and the other two convert between thermocouple temperature and
 * voltage for an integer thermocouple type. The DLL is located and loaded at the first call, which
 * throws DllNotFoundException or EntryPointNotFoundException if it or the export cannot be found.
 */
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 温度计算类
    /// </summary>
    public class TemperatureCalc
    {
        /// <summary>
        /// The calling convention must match the native export or the stack is corrupted. CharSet
        /// has no effect because no strings are passed.
        /// </summary>
        [DllImport("PtAndThermoCalc.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        protected static extern float PtVoltageToTemperature(float PtR0, float fltVoltage);

        /// <summary>
        /// nThermoType is passed through unchanged, and its meaning is set by the native library.
        /// </summary>
        [DllImport("PtAndThermoCalc.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        protected static extern float ThermoTemperatureToVoltage(int nThermoType, float fltTmpValue);

        [DllImport("PtAndThermoCalc.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        protected static extern float ThermoVoltageToTemperature(int nThermoType, float fltVoltage);

        /// <summary>
        /// 由模拟电压值得到Pt电阻温度值.
        /// </summary>
        /// <param name="PtR0">R0电阻值</param>
        /// <param name="fltVoltage">脉冲电压值</param>
        /// <returns>温度值</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float DH_PtVoltageToTemperature(float PtR0, float fltVoltage)
        {
            // No validation is done here, and whatever float the native code returns is passed
            // back.
            return PtVoltageToTemperature(PtR0, fltVoltage);
        }

        /// <summary>
        /// 由摄氏度值得到热电偶电压值.
        /// </summary>
        /// <param name="nThermoType">热电偶类型</param>
        /// <param name="fltTmpValue">摄氏度值</param>
        /// <returns>电压值</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float DH_ThermoTemperatureToVoltage(int nThermoType, float fltTmpValue)
        {
            return ThermoTemperatureToVoltage(nThermoType, fltTmpValue);
        }

        /// <summary>
        /// 由热电偶电压值得摄氏度值.
        /// </summary>
        /// <param name="nThermoType">热电偶类型</param>
        /// <param name="fltVoltage">电压值</param>
        /// <returns>温度值</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float DH_ThermoVoltageToTemperature(int nThermoType, float fltVoltage)
        {
            // Inverse of DH_ThermoTemperatureToVoltage for the same thermocouple type code.
            return ThermoVoltageToTemperature(nThermoType, fltVoltage);
        }
    }
}
