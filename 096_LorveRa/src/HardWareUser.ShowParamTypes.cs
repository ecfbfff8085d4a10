/*
 * Part of HardWareUser: a static helper forwards an XML string to the AxRenbeTo control's
 * SetNIOutDataChannelParam. Two private structs are keyed by instrument, interface and measure
 * type; one holds a single show-parameter's visibility flag, and the other caches a list of
 * ShowParamInfo.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Algorithm;
using Common;
using Channel;

namespace LorveRa
{
    /// <summary>
    /// 硬件控制模块
    /// </summary>
    public partial class HardWareUser : IHardWareCtrl, IMTS, IWriteIO
    {
        /// <summary>
        /// Both arguments are cast directly, so an object of any other type throws
        /// InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallSetNIOutDataChannelParam(object e, object o) => ((AxDHHardWareLib.AxRenbeTo)e).SetNIOutDataChannelParam((string)o);

        /// <summary>
        /// 参数显示状态
        /// </summary>
        private struct PARAM_SHOW_STATUS
        {
            public int nInstrumentType;
            public int nInterfaceType;
            public int nMeasureType;
            public int nShowParamID;
            public bool bShow;
        }

        /// <summary>
        /// 显示参数缓存结构
        /// </summary>
        private struct SHOW_PARAM_BUFFER
        {
            public int nInstrumentType;
            public int nInterfaceType;
            public int nMeasureType;
            public List<ShowParamInfo> lstparam;
        }
    }
}
