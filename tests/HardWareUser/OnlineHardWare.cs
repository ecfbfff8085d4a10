using System.Reflection;
using System.Runtime.Serialization;
using Channel;
using DHHardWare;
using LorveRa;

namespace Tests.HardWareUserTests
{
    /// <summary>
    /// HardWareUser over the device stand-in as MainControl and HardWareUser.Init leave it (its constructor opens the
    /// device's host form and a WPF tip window): control type 1, as MainControl sets it without multi-client, and the
    /// main controller's online groups, which the device holds as DownAndGetAllChannel sends them. The online
    /// AnalysisTime carries WPF members Mono cannot load, so there is none here: a change of a channel the program
    /// holds stops where HardWareUser hands the channel, read back from the device, to it (UpdateChn).
    /// </summary>
    internal static class OnlineHardWare
    {
        public static HardWareUser Create(RenbeToDevice device, GroupChannelManage online)
        {
            HardWareUser hardWare = (HardWareUser)FormatterServices.GetUninitializedObject(typeof(HardWareUser));
            hardWare.m_CSControlType = 1;
            typeof(HardWareUser).GetField("m_HardWareControl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hardWare, device);
            typeof(HardWareUser).GetField("m_OnlineGroupChannelManage", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hardWare, online);
            int nRet;
            device.SetAllGroupChannel(online.ConvertAllChannelGroupToXML(), out nRet);
            return hardWare;
        }
    }
}
