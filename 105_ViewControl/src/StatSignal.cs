/*
 * Builds an offline signal that mirrors a source signal for showing captured values. Its name is
 * the source name with a fixed suffix, and the unit, channel and machine identifiers and colour
 * are copied from the source. The remaining settings are fixed: coordinate range ±10000, the YSZ
 * signal type, sample frequency arguments 1000 and 1, and a DataBuffer built with 2, after which
 * Reset is called.
 */
using System;
using System.Runtime.InteropServices;
using Algorithm;

namespace ViewControl
{
    public class StatSignal : Signal
    {
        public static StatSignal CreateStatSignal(Signal sourceSignal)
        {
            StatSignal statSignal = new StatSignal();
            statSignal.ChangeSignalName(sourceSignal.GetName() + "_SampeleValue");
            statSignal.SetUnit(sourceSignal.GetUnit());
            statSignal.GetAttri().m_StateValid = 0;
            statSignal.SetMacAndChnID(sourceSignal.GetChannelGroupID(), sourceSignal.GetChannelID(), sourceSignal.GetMachineID(),
                                      sourceSignal.GetMacChnID(), sourceSignal.GetMacCellID());
            statSignal.SetColor(sourceSignal.GetColor());
            statSignal.SetMaxMinCoordValue(10000, -10000);
            statSignal.SetSignalType((int)ENUMStateSignalType.SIGNALTYPE_YSZ);
            statSignal.SetSampleFreq(1000, 1);
            statSignal.SetDataBuffer(new DataBuffer(2));
            statSignal.SetSerialNumber(new Guid().ToString());
            statSignal.SetOnLineStatus(false);
            statSignal.ChangeReadType(true);
            statSignal.Reset();

            return statSignal;
        }
    }
}
