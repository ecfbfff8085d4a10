using Algorithm;

namespace ModalAnalysis
{
    /// <summary>
    /// Signal types of the modal channels (Tunnel.SignalType, Signal.GetSignalType()); numbers from SIGNAL_TYPE where it
    /// names the same kind. The two drawing types are named nowhere in the tree: chosen values (967, 968).
    /// </summary>
    internal enum SignalType
    {
        FRF = SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER,     //传递函数(26, 幅相谱 as Tunnel reads it)
        Order = SIGNAL_TYPE.SIGNAL_TYPE_ORDER_FFT,  //阶次谱
        Drawing = 967,                              //chosen value
        Drawing_MIMO = 968,                         //chosen value
    }

    /// <summary>
    /// Data kinds of a signal (Signal.GetDataType()) and of a channel (Tunnel.DataType: 0 plain values, 1 spectrum blocks).
    /// </summary>
    internal enum DataType
    {
        EU = DataBuffer.TIME_SERIAL_DATA,
        Serial = DataBuffer.TIME_SERIAL_DATA,
        YWave = DataBuffer.BLOCK_DATA,
    }

    /// <summary>
    /// The same data kinds under the names the display code uses.
    /// </summary>
    internal enum DisplaySignalType
    {
        TIMEDATA = DataBuffer.TIME_SERIAL_DATA,
        ORDERDATA = DataBuffer.BLOCK_DATA,
    }

    internal static class EDataType
    {
        public const int BLOCK_DATATYPE = DataBuffer.BLOCK_DATA;
    }

    internal static class SIGNAL_TEST_TYPE
    {
        /// <summary>Operational (OMA) signal: the cross power spectra; SIGNAL_TYPE_CPSD chosen, no file records it.</summary>
        public const int STT_OPERAT_SIGNAL = SIGNAL_TYPE.SIGNAL_TYPE_CPSD;
    }
}
