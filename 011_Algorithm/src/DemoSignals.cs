using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// FFT demo signal attributes: the algorithm's parameters when the signal was made.
    /// </summary>
    public class FFTDemoAttri : SignalAttri
    {
        public FFTParam m_FFTAlgParam = new FFTParam();

        public override SignalAttri Clone()
        {
            FFTDemoAttri attri = (FFTDemoAttri)base.Clone();
            attri.m_FFTAlgParam = m_FFTAlgParam.Clone();
            return attri;
        }
    }

    /// <summary>
    /// FFT demo signal file header: the window the spectrum was taken with.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class FFTDemoHeader : SignalHeader
    {
        public WindowParam m_WindowParam = new WindowParam();
    }

    /// <summary>
    /// The amplitude spectrum of FFTDemoAlgorithm (signal type DemoMathDefine.FFT_SIGNAL_TYPE).
    /// </summary>
    public class FFTDemoSignal : Signal
    {
        public FFTDemoSignal()
        {
            m_SignalAttri = new FFTDemoAttri();
            m_Header = new FFTDemoHeader();
            m_DataBuffer = new DataBuffer(DataBuffer.BLOCK_DATA);
            m_SignalAttri.m_SignalType = DemoMathDefine.FFT_SIGNAL_TYPE;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public FFTDemoAttri GetFFTAttri()
        {
            return (FFTDemoAttri)m_SignalAttri;
        }

        public SignalHeader GetFFTHeader()
        {
            return m_Header;
        }
    }

    /// <summary>
    /// A maximum or minimum of StatAlgorithm (signal type DemoMathDefine.STAT_SIGNAL_TYPE); the
    /// attribute's m_nDataType says which (0 maximum, 1 minimum).
    /// </summary>
    public class StatDemoSignal : StatSignal
    {
        public StatDemoSignal()
        {
            m_SignalAttri = new StatAttri();
            m_Header = new StatHeader();
            m_DataBuffer = new DataBuffer(DataBuffer.STAT_DATA);
            m_SignalAttri.m_SignalType = DemoMathDefine.STAT_SIGNAL_TYPE;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }
    }

    /// <summary>
    /// Torque demo signal attributes: the shaft parameters when the signal was made.
    /// </summary>
    public class TorqueDemoAttri : SignalAttri
    {
        public TorqueDemoParam m_TorqueParam = new TorqueDemoParam();

        public override SignalAttri Clone()
        {
            TorqueDemoAttri attri = (TorqueDemoAttri)base.Clone();
            attri.m_TorqueParam = m_TorqueParam.Clone();
            return attri;
        }
    }

    /// <summary>
    /// Torque demo signal file header: the shaft parameters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class TorqueDemoHeader : SignalHeader
    {
        public float m_Elasticity;
        public float m_InsideDia;
        public float m_OutsideDia;
        public float m_Posion;
    }

    /// <summary>
    /// The torque of TorqueDemoAlgorithm (signal type DemoMathDefine.TORQUE_SIGNAL_TYPE).
    /// </summary>
    public class TorqueDemoSignal : Signal
    {
        public TorqueDemoSignal()
        {
            m_SignalAttri = new TorqueDemoAttri();
            m_Header = new TorqueDemoHeader();
            m_DataBuffer = new DataBuffer(DataBuffer.TIME_SERIAL_DATA);
            m_SignalAttri.m_SignalType = DemoMathDefine.TORQUE_SIGNAL_TYPE;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public TorqueDemoAttri GetDistortionAttri()
        {
            return (TorqueDemoAttri)m_SignalAttri;
        }

        public TorqueDemoHeader GetDistortionHeader()
        {
            return (TorqueDemoHeader)m_Header;
        }
    }
}
