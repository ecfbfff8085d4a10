using System.Collections.Generic;
using Algorithm;
using Channel;
using DHHardWare;
using LorveRa;
using Xunit;

namespace Tests.HardWareUserTests
{
    public class RealTimeOutputTests
    {
        static Signal TimeSignal(string serial, float start)
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.SetSerialNumber(serial);
            signal.GetAttri().SetSignalName(serial);
            signal.SaveSerialDataToBuffer(0, 0, 4, new float[] { start, start + 1, start + 2, start + 3 }, 0, null, 0, true);
            return signal;
        }

        class Lookup : ILookupSignal
        {
            public List<Signal> m_lstSignal = new List<Signal>();
            public Signal FindSignal(string serial) { return m_lstSignal.Find(s => s.GetSerialNumber() == serial); }
            public Signal FindSignal(int type, string serial) { return FindSignal(serial); }
            public void FindSignal(List<int> ids, ref List<Signal> outSignals, bool isIncludePrjSignal = true, bool isFindInside = false)
            {
                foreach (int id in ids)
                    if (id < m_lstSignal.Count) outSignals.Add(m_lstSignal[id]);
            }
        }

        [Fact]
        public void ValrolorOutputSendsSyncedBlocksOnlyWhenDeviceSupportsIt()
        {
            RenbeToDevice device = new RenbeToDevice();
            RealTimeToValrolor output = new RealTimeToValrolor();
            output.m_HardWareControl = device;
            Signal a = TimeSignal("a", 0), b = TimeSignal("b", 10);
            output.ChangeOutSignal(new List<Signal> { a, b });
            output.SetOutTrans(true);

            output.PrePareTrans();
            Assert.False(output.IsStart());

            int nRet;
            device.SetValrolorIOProtocol("<x/>", "", out nRet);
            device.SetOutDataSourceStatusEx(1, 1, "", 0, out nRet);
            output.PrePareTrans();
            Assert.True(output.IsStart());
            Assert.True(device.m_DicOutChnXML.ContainsKey(1));

            a.FireDataChangedEvent(true);
            Assert.Single(device.m_lstOutBlock);
            Assert.Equal(2, device.m_lstOutBlock[0].nChnCount);
            Assert.Equal(new float[] { 0, 1, 2, 3, 10, 11, 12, 13 }, device.m_lstOutBlock[0].data);
            a.FireDataChangedEvent(true);
            Assert.Single(device.m_lstOutBlock);
        }

        [Fact]
        public void StandardOutputSelectsServerChannelsAndSendsPerType()
        {
            RenbeToDevice device = new RenbeToDevice();
            Lookup lookup = new Lookup();
            lookup.m_lstSignal.Add(TimeSignal("s0", 0));
            lookup.m_lstSignal.Add(TimeSignal("s1", 10));
            lookup.m_lstSignal.Add(TimeSignal("s2", 20));
            RealTimeDataOutput output = new RealTimeDataOutput();
            output.m_HardWareControl = device;
            output.m_OnlineQuery = lookup;
            output.SetSupportSignalID("0, 2,x");

            List<Signal> can = output.GetCanOutSignal(0);
            Assert.Equal(new[] { "s0", "s2" }, can.ConvertAll(s => s.GetSerialNumber()));
            Assert.Empty(output.GetCanOutSignal(1));

            Channel_Key_Value chn = new Channel_Key_Value(null);
            chn.m_strPath = can[1].GetName();
            output.SelOutChnInfo(0, new List<Channel_Key_Value> { chn });
            Assert.Equal("s2", Assert.Single(output.GetOutputSignal(0)).GetSerialNumber());

            output.SetStoreStatus(1);
            Assert.True(device.m_DicOutChnXML.ContainsKey(0));
            output.GetOutputSignal(0)[0].FireDataChangedEvent(true);
            Assert.Single(device.m_lstOutBlock);
            Assert.Equal(0, device.m_lstOutBlock[0].nType);
            Assert.Equal(new float[] { 20, 21, 22, 23 }, device.m_lstOutBlock[0].data);

            output.SetEndStoreStatus(1);
            output.ResetReadFromFileStatus();
            output.GetOutputSignal(0)[0].FireDataChangedEvent(true);
            Assert.Single(device.m_lstOutBlock);
        }
    }
}
