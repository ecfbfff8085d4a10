extern alias RS485Setup;
using System;
using System.Collections.Generic;
using Channel;
using DHHardWare;
using LorveRa;
using Tests.HardChannelTests;
using Xunit;
using CMD_AUTO_CONTROL_INSTRUMENT = RS485Setup::ParamSetup.CMD_AUTO_CONTROL_INSTRUMENT;

namespace Tests.HardWareUserTests
{
    public class IOAndRS485Tests
    {
        // A button or switch chart writes a port's whole word (IOBaseSignal.WriteIOValue, SwitchClique's
        // WriteIOChnValue) through the program's IWriteIO; the switch chart reads the port back (GetCurIOValue) to
        // show each output's bit.
        [Fact]
        public void AWordWrittenToAnIOPortIsReadBack()
        {
            HardWareUser hardWare = OnlineHardWare.Create(new RenbeToDevice(), new GroupChannelManage());
            Algorithm.IWriteIO writeIO = hardWare;

            Assert.True(writeIO.WriteIOChnOutputValue(0, "127.0.0.1", 3, 0, 0x05));

            int word;
            Assert.True(hardWare.GetCurIOValue(0, "127.0.0.1", 3, out word));
            Assert.Equal(0x05, word);
        }

        // The PWM gear panel sends the chosen gear's duty (SendDutyRatio) and takes the answer as sent or not.
        [Fact]
        public void ADutySentToAPWMChannelIsAcknowledged()
        {
            RenbeToDevice device = new RenbeToDevice();
            HardWareUser hardWare = OnlineHardWare.Create(device, new GroupChannelManage());

            Assert.True(hardWare.WritePWMChnDutyValue(0, "127.0.0.1", 2, 37.5f));
            Assert.Equal(37.5f, device.m_DicPWMDuty[RenbeToDevice.Port(0, "127.0.0.1", 2, 0)]);
        }

        // The CAN output (CANOutProcess) sends each packed frame through SendCANDataEx; a send the device takes is
        // reported sent.
        [Fact]
        public void ACANFrameTheDeviceTakesIsReportedSent()
        {
            RenbeToDevice device = new RenbeToDevice();
            HardWareUser hardWare = OnlineHardWare.Create(device, new GroupChannelManage());
            Channel_Key key = new Channel_Key();
            key.m_strIP = "127.0.0.1";
            key.m_nChannelID = 4;

            Assert.True(hardWare.SendCANDataEx(key, true, 16, new IntPtr(64)));
            Assert.Equal(Tuple.Create(RenbeToDevice.Port(0, "127.0.0.1", 4, 0), 1, 1, 64), Assert.Single(device.m_lstCANSend));
        }

        // The RS485 setup window's OK sends its channel's baud and parity as "channel,baud,parity"; the device
        // answers, reports the command done (status 114), and the channel read back from it (as
        // HardWareUser.GetChannelInfo reads it) holds them. HardWareUser's constructor joins the device's StatusChange
        // to its handler, which passes 114 on as EventRS485AutoControl (the work-flow steps wait for it); that handler
        // also shows WPF message boxes, so Mono cannot compile it: the report is taken here from the event it joins.
        [Fact]
        public void ABaudCommandIsAnsweredReportedAndHeldByTheChannel()
        {
            RenbeToDevice device = new RenbeToDevice();
            GroupChannelManage online = new GroupChannelManage();
            online.GetAllChannelGroup().Add(ChannelGroupTests.MakeGroup("127.0.0.1", 1, CHANNEL_STYLE.RS422_CHANNEL_STYLE));
            HardWareUser hardWare = OnlineHardWare.Create(device, online);
            HardChannel channel = online.GetAllChannelGroup()[0].GetAllChannel()[0];
            List<int> reports = new List<int>();
            device.StatusChange += (s, e) => reports.Add(e.iD);

            string strValue = string.Format("{0},{1},{2}", channel.m_nChannelID, 115200, 3);
            Assert.True(hardWare.RS485AutoControl((int)CMD_AUTO_CONTROL_INSTRUMENT.CMD_AUTO_CTRL_SET_BAUDRATE, new Channel_Key(channel), strValue, IntPtr.Zero));
            Assert.Equal(new[] { 114 }, reports);

            string xml;
            int nRet;
            device.GetChannel(channel.m_nChannelGroupID, channel.m_strMachineIP, channel.m_nChannelStyle, channel.m_nChannelID, channel.m_nCellID, out xml, out nRet);
            HardChannel readBack = new HardChannel();
            Assert.True(readBack.ParseXML(xml));
            RS422Param param = Assert.IsType<RS422Param>(readBack.m_MeasureInfo);
            Assert.Equal(115200, param.m_BaudRate);
            Assert.Equal(3, param.m_VerfyStatus);
        }
    }
}
