/*
 * Creates the output signals of the octave statistic, one per center frequency. Each is named
 * after its frequency and has its own buffer and serial number. When a source signal is given, it
 * copies the channel identity, color and sample rate from it. WpfSignal creates one of these per
 * selected center frequency and later appends dB values to it.
 */
using System;
using Algorithm;

namespace ViewControl
{
    //新建信号时的属性信息
    public class StatSignal : Signal
    {
        public const string SignalNameSuffix = "Hz";

        private double m_CenterFreq;

        public double GetCenterFreq()
        {
            return m_CenterFreq;
        }

        /// <summary>
        /// T must be StatSignal or a subclass: the new instance is set up through a StatSignal cast
        /// and then returned as the same object.
        /// </summary>
        public static T CreateStatSignal<T>(Signal sourceSignal, double centerFreq)
        {
            var p = Activator.CreateInstance<T>();
            var item = p as StatSignal;
            item.m_CenterFreq = centerFreq;
            item.GetAttri().m_StateValid = SignalAttri.SIGNAL_VALID_ERROR;
            // For example, a center frequency of 1000 gives the name 1000Hz.
            item.ChangeSignalName(centerFreq.ToString() + SignalNameSuffix);
            item.SetXUnit("s");
            item.SetUnit("DB");
            if (sourceSignal != null)
            {
                item.SetMacAndChnID(sourceSignal.GetChannelGroupID(), sourceSignal.GetChannelID(),
                                    sourceSignal.GetMachineID(), sourceSignal.GetMacChnID(),
                                    sourceSignal.GetMacCellID());
                item.SetColor(sourceSignal.GetColor());
                item.SetSampleFreq(sourceSignal.GetSampleFreq(), 1);
            }

            item.SetMaxMinCoordValue(10000, -10000);
            item.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE);
            item.SetDataBuffer(new DataBuffer(2));
            // A new GUID keeps serial numbers distinct, even for the same frequency and source.
            item.SetSerialNumber(Guid.NewGuid().ToString());
            item.SetOnLineStatus(false);
            item.ChangeReadType(true);
            item.Reset();
            return p;
        }
    }
}
