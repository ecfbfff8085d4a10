using System.Collections.Generic;
using Algorithm;
using Channel;
using DHHardWare;
using LorveRa;
using Tests.AnalysisManageTests;
using Xunit;

namespace Tests.HardWareUserTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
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

        // Three live time channels of one instrument, the middle one not in use, held as the program holds them:
        // time group and algorithms in AnalysisTime of the main controller's online AnalysisManage, which its
        // DHOnLineController queries.
        [Fact]
        public void StandardOutputSelectsServerChannelsAndSendsPerType()
        {
            RenbeToDevice device = new RenbeToDevice();
            ChannelGroup hard = OnlineChannels.AnalogGroup(1000, 3);
            hard.GetAllChannel()[1].m_bChanUsedFlag = false;
            OnlineChannels channels = new OnlineChannels(hard, "s0", "s1", "s2");
            channels.Start();
            RealTimeDataOutput output = new RealTimeDataOutput();
            output.m_HardWareControl = device;
            output.m_OnlineQuery = channels.Manage.m_OnlineSignalQuery;
            output.SetSupportSignalID("1,x");

            List<Signal> can = output.GetCanOutSignal(0);
            Assert.Equal(new[] { "s0", "s2" }, can.ConvertAll(s => s.GetSerialNumber()));
            Assert.Empty(output.GetCanOutSignal(1));

            Channel_Key_Value chn = new Channel_Key_Value(null);
            chn.m_strPath = can[1].GetName();
            output.SelOutChnInfo(0, new List<Channel_Key_Value> { chn });
            Assert.Equal("s2", Assert.Single(output.GetOutputSignal(0)).GetSerialNumber());

            output.SetStoreStatus(1);
            Assert.True(device.m_DicOutChnXML.ContainsKey(0));
            channels.Signals[2].SaveSerialDataToBuffer(0, 0, 4, new float[] { 20, 21, 22, 23 }, 0, null, 0, true);
            channels.Signals[2].FireDataChangedEvent(true);
            Assert.Single(device.m_lstOutBlock);
            Assert.Equal(0, device.m_lstOutBlock[0].nType);
            Assert.Equal(new float[] { 20, 21, 22, 23 }, device.m_lstOutBlock[0].data);

            output.SetEndStoreStatus(1);
            output.ResetReadFromFileStatus();
            channels.Signals[2].FireDataChangedEvent(true);
            Assert.Single(device.m_lstOutBlock);
        }
    }
}
