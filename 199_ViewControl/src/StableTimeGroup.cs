/*
 * Builds one internal Signal in the constructor with fixed settings and keeps it for the object's
 * life. GetStableTimeSignal hands out that same instance, and ResetBuffer and AddTimeData act on
 * its buffer.
 */
using Algorithm;
using ObdeVio;
using System.Drawing;

namespace ViewControl
{
    /// <summary>
    /// 稳定信号组
    /// </summary>
    public class StableTimeGroup
    {
        /// <summary>
        /// 稳定时间信号信号串号
        /// </summary>
        public const string StableTimeSiganlGuid = "62CC2189-C588-4C65-AD2E-3003A3027242";

        /// <summary>
        /// 稳定时间信号
        /// </summary>
        private Signal m_StableTimeSignal;

        public StableTimeGroup()
        {
            m_StableTimeSignal = CreateStableTimeSignal();
        }

        /// <summary>
        /// 创建创建稳定信号
        /// </summary>
        /// <returns></returns>
        private static Signal CreateStableTimeSignal()
        {
            // Each group gets its own Signal, yet all of them share the serial number
            // StableTimeSiganlGuid and the zero ids set through SetMacAndChnID.
            Signal sig = new Signal();
            sig.ChangeSignalName(MultiLanguage.GetText(41769));//稳定信号
            sig.GetAttri().m_StateValid = 0;
            sig.SetMacAndChnID(0, 0, 0, 0, 0);
            sig.SetColor(Color.Red.ToArgb());
            sig.SetMaxMinCoordValue(10000, -10000);
            sig.SetSignalType(17);
            sig.SetSampleFreq(1.0f, 1);
            sig.SetDataBuffer(new DataBuffer(2));//执行持有数据
            sig.SetSerialNumber(StableTimeSiganlGuid);
            sig.SetOnLineStatus(true);

            sig.ChangeReadType(true);
            sig.Reset();

            sig.SetStatBufferSize(1);
            sig.SetUnit("min");
            sig.SetXUnit("s");
            return sig;
        }

        /// <summary>
        /// Returns the same instance on every call, so changes a caller makes affect this group's
        /// signal.
        /// </summary>
        public Signal GetStableTimeSignal()
        {
            return m_StableTimeSignal;
        }

        /// <summary>
        /// 重置稳定时间信号的数据缓存
        /// </summary>
        public void ResetBuffer()
        {
            // Use this to start over before adding new time values through AddTimeData, which
            // passes each time to SaveStatDataToBuffer on the same signal.
            m_StableTimeSignal.ResetBuffer();
        }

        /// <summary>
        /// 添加时间数据
        /// </summary>
        public void AddTimeData(long time)
        {
            //由于是内部信号，所以这里的mac地址和通道号都是0
            m_StableTimeSignal.SaveStatDataToBuffer(0, 0, time, 0, null, false);
        }
    }
}
