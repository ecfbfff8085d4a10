/*
 * Builds a spectrum signal from an existing signal. It copies the source's color, unit, channel
 * and machine identifiers and sample frequency, sets the X unit to Hz, appends _FFT to the name
 * and marks the type as FFT. It then attaches a new one-slot DataBuffer and sets the signal
 * offline.
 */
using System;
using Algorithm;
using ObdeVio;

namespace MilaRix
{
    internal class BlockSignal : Signal
    {
        public const string FFTName = "_FFT";

        /// <summary>
        /// 对于一个信号创建对应的频谱信号
        /// </summary>
        public static BlockSignal CreateBlockSignal(Signal sourceSignal)
        {
            BlockSignal bSignal = new BlockSignal();

            bSignal.GetAttri().m_StateValid = 0;

            bSignal.SetColor(sourceSignal.GetColor());
            bSignal.SetUnit(sourceSignal.GetUnit());
            bSignal.SetMacAndChnID(sourceSignal.GetChannelGroupID(),
                sourceSignal.GetChannelID(), //新版通道ID
                sourceSignal.GetMachineID(), //新版台位号
                sourceSignal.GetMacChnID(), //从0开始，老版本通道ID
                sourceSignal.GetMacCellID());

            // 频谱的X坐标是：频率，而不是时间！！
            bSignal.SetXUnit("Hz");
            // For a source named "P1" the spectrum signal is named "P1_FFT".
            bSignal.ChangeSignalName(sourceSignal.GetName() + FFTName);


            bSignal.SetMaxMinCoordValue(10000, -10000);
            bSignal.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_FFT);
            bSignal.SetSampleFreq(sourceSignal.GetSampleFreq(), 1);

            bSignal.SetDataBuffer(new DataBuffer(1));

            bSignal.SetSerialNumber(new Guid().ToString());
            bSignal.SetOnLineStatus(false);

            bSignal.ChangeReadType(true);
            bSignal.Reset();

            return bSignal;
        }
    }
}
