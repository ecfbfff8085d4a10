using System.Reflection;
using Channel;
using DHHardWare;
using LorveRa;
using Tests.AnalysisManageTests;
using Xunit;

namespace Tests.HardWareUserTests
{
    public class LoadChannelsTests
    {
        // A parameter file loaded (ParamOperator.LoadParam → HardWareUser.DownAndGetAllChannel): the online groups sent
        // to the device, then read back from it as CreateAllSignal reads them (GetAllGroupChannelInfo) for the online
        // AnalysisTime, which Mono cannot load, to build their signals: a used channel's signal is on only in a linked
        // group (TimeSignal.UpdateSignalAttri). The group sent is one the device has not yet reported linked.
        [Fact]
        public void GroupsReadBackFromTheConnectedDeviceAreLinked()
        {
            RenbeToDevice device = new RenbeToDevice();
            int nRet;
            device.Init("", "", out nRet);
            ChannelGroup sent = OnlineChannels.AnalogGroup(1000, 1);
            sent.ChangeLink(false);
            GroupChannelManage online = new GroupChannelManage();
            online.GetAllChannelGroup().Add(sent);
            HardWareUser hardWare = OnlineHardWare.Create(device, online);

            typeof(HardWareUser).GetMethod("GetAllGroupChannelInfo", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(hardWare, null);

            ChannelGroup read = online.GetAllChannelGroup()[0];
            Assert.NotSame(sent, read);
            Assert.True(read.IsLink());
            Assert.True(hardWare.IsConnectMachine());
        }
    }
}
