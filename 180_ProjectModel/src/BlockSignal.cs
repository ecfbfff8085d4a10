/*
 * Builds a ready black block signal through one static factory. It sets empty units, a ±10000
 * coordinate range, signal type 11, SetSampleFreq(1000, 1) and a one-slot data buffer, and turns
 * online status off. It then switches the read type and resets the signal last.
 */
using System;
using Algorithm;
using ObdeVio;

namespace ProjectModel
{
    class BlockSignal : Signal
    {
        public static BlockSignal CreateBlockSignal()
        {
            Random rand = new Random();
            BlockSignal signal = new BlockSignal();
            signal.GetAttri().m_StateValid = 0;
            signal.SetColor(System.Drawing.Color.Black.ToArgb());
            signal.SetUnit("");
            signal.SetXUnit("");
            signal.SetMaxMinCoordValue(10000.0, -10000.0);
            signal.SetSignalType(11);
            signal.SetSampleFreq(1000, 1);
            signal.SetDataBuffer(new DataBuffer(1));
            signal.SetSerialNumber(new Guid().ToString());
            signal.SetOnLineStatus(false); // 暂时不用触发
            signal.ChangeReadType(true);
            signal.Reset();
            return signal;
        }
    }
}
