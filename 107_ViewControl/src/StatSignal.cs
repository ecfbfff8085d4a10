/*
 * A Signal that also carries the StatType it stands for. The generic factory builds and sets up a
 * new instance, copying the unit and channel IDs from a source signal when there is one.
 */
using System;
using Algorithm;

namespace ViewControl
{
    class StatSignal : Signal 
    {
        private StatType m_StatType;

        public StatType StatType { get { return m_StatType; } }

        /// <summary>
        /// T has to be StatSignal or derive from it and have a public parameterless constructor.
        /// Otherwise the cast gives null and the next line throws. Returns the configured instance
        /// as T.
        /// </summary>
        public static T CreateStatSignal<T>(Signal sourceSignal, StatType statType, string signalName, string xUnit, int color, int bufferSize)
        {
            T t = Activator.CreateInstance<T>();
            StatSignal statSignal = t as StatSignal;

            statSignal.m_StatType = statType;
            statSignal.GetAttri().m_StateValid = (int)StatusType.SIGNALSTATUS_OK;

            // With a null source, the signal keeps its default unit and channel IDs.
            if (sourceSignal != null)
            {
                statSignal.SetUnit(sourceSignal.GetUnit());//要先设置统计量的单位，否则别的地方用到这个值的时候都是默认单位
                statSignal.SetMacAndChnID(sourceSignal.GetChannelGroupID(), sourceSignal.GetChannelID(), sourceSignal.GetMachineID(), sourceSignal.GetMacChnID(), sourceSignal.GetMacCellID());
            }

            statSignal.ChangeSignalName(signalName);
            statSignal.SetXUnit(xUnit);
            statSignal.SetColor(color);
            statSignal.SetMaxMinCoordValue(10000, -10000);//设置显示范围的最小最大值
            statSignal.SetSignalType(17);
            statSignal.SetSampleFreq(1, 1);
            statSignal.SetDataBuffer(new DataBuffer(2));
            statSignal.SetSerialNumber(Guid.Empty.ToString());
            statSignal.SetOnLineStatus(false);
            statSignal.ChangeReadType(true);
            statSignal.Reset();
            statSignal.SetStatBufferSize(bufferSize);

            return t;
        }
    }
}
