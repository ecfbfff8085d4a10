/*
 * Factory for statistics signals. It creates an object of the requested StatSignal type, tags it
 * with a statistics type and copies unit, channel identifiers and colour from an optional source
 * signal. It then sets the signal as offline and state-invalid, with a wide fixed coordinate
 * range, a fixed sample rate and a new data buffer, and resets it last.
 */
using System;
using Algorithm;

namespace CommonReport
{
    class StatSignal:Signal
    {
        public object m_StatType;

        //创建统计信号
        public static T CreateStatSignal<T>(Signal sourceSignal, object statType)
        {
            T newSignal = Activator.CreateInstance<T>();
            // T must be StatSignal or derive from it and have a public parameterless constructor;
            // for any other type the as-cast yields null and the next line throws a
            // NullReferenceException.
            StatSignal newSig=newSignal as StatSignal;
            newSig.m_StatType = statType;

            //统计信号无效化,防止在曲线窗中出现
            newSig.GetAttri().m_StateValid = 0;

            // With a null source, unit, channel identifiers and colour keep the new object's
            // defaults.
            if (sourceSignal != null)
            {
                //设置单位
                newSig.SetUnit(sourceSignal.GetUnit());
                //设置通道关系
                newSig.SetMacAndChnID(
                    sourceSignal.GetChannelGroupID(),
                    sourceSignal.GetChannelID(),
                    sourceSignal.GetMachineID(),
                    sourceSignal.GetMacChnID(),
                    sourceSignal.GetMacCellID());
                //设置颜色
                newSig.SetColor(sourceSignal.GetColor());
            }

            //本信号为局部统计数据,暂设一个大的极值
            newSig.SetMaxMinCoordValue(10000, -10000);
            //设置为统计信号
            newSig.SetSignalType(17);
            //模拟量设置为1000Hz
            newSig.SetSampleFreq(1000, 1);
            //数据缓冲
            newSig.SetDataBuffer(new DataBuffer(2));
            //生成GUID串
            newSig.SetSerialNumber(new Guid().ToString());
            //离线信号
            newSig.SetOnLineStatus(false);
            //设置返回回放值
            newSig.ChangeReadType(true);
            //数据初始化
            newSig.Reset();

            return newSignal;
        }
    }
}
