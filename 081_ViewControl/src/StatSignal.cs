/*
 * Builds a statistics signal from an existing signal. It copies the name with a suffix from text
 * 38827, and also the unit, the channel and machine ids and the colour. The other settings are
 * fixed: the signal type is stat, the signal is offline and it gets a fresh time-series buffer.
 */
using System;
using Algorithm;
using CommonInterface;
using ObdeVio;

namespace ViewControl
{
    public class StatSignal : Signal
    {
        public static StatSignal CreateStatSignal(Signal sourceSignal)
        {
            StatSignal statSignal = new StatSignal();

            statSignal.ChangeSignalName(sourceSignal.GetName() + "_" + MultiLanguage.GetText(38827));
            statSignal.SetUnit(sourceSignal.GetUnit());
            statSignal.GetAttri().m_StateValid = 0;
            statSignal.SetMacAndChnID(sourceSignal.GetChannelGroupID(), sourceSignal.GetChannelID(), sourceSignal.GetMachineID(),
                 sourceSignal.GetMacChnID(),sourceSignal.GetMacCellID());
            statSignal.SetColor(sourceSignal.GetColor());
            statSignal.SetMaxMinCoordValue(10000, -10000);        //传入的是系统信号的最大最小值，不应该是MAXDOUBLE
            statSignal.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_STAT);
            // Fixed sample frequency of 1.0 with a new, empty time-series buffer.
            statSignal.SetSampleFreq(1.0f, 1);
            statSignal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            statSignal.SetSerialNumber(new Guid().ToString());
            statSignal.SetOnLineStatus(false);
            statSignal.ChangeReadType(true);
            // Reset runs only after every setting has been applied.
            statSignal.Reset();
            statSignal.SetXUnit(MultiLanguage.GetText(32907));
            return statSignal;
        }
    }
}
