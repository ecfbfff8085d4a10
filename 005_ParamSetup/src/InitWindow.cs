using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Algorithm;
using Channel;
using Common;

namespace ParamSetup
{
    /// <summary>
    /// 图表与导航树的通道编辑（OverloadChat、treecontrol 反射调用）：按信号找到在线模拟通道，
    /// 同 ChannelSetup 的编辑打开 EditChannalWindow；lstSignal 为可前后切换的通道
    /// </summary>
    public class InitWindow
    {
        public static void InitEditChannalWindow(IMainController mainController, IHardWareCtrl hardWareCtrl, IProcessChatEvent processChatEvent, List<Signal> lstSignal, Signal signal)
        {
            GroupChannelManage manage = mainController.GetOnLineGroupChannelManage();
            AnalysisTime analysisTime = mainController.GetOnlineAnalysisTime() as AnalysisTime;
            if (manage == null || analysisTime == null)
            {
                return;
            }
            List<HardChannel> lstHard = manage.GetShowAnalogChannels().Where(hard => lstSignal.Contains(analysisTime.GetSignalBaseHardChannel(hard))).ToList();
            List<WPFChannel> channels = ChannelSetup.CreateWpfChannels(lstHard, mainController);
            WPFChannel channel = channels.FirstOrDefault(chn => analysisTime.GetSignalBaseHardChannel(chn.m_HardChannel) == signal);
            if (channel == null)
            {
                return;
            }
            ListCollectionView view = new ListCollectionView(channels);
            view.MoveCurrentTo(channel);

            EditChannalWindow window = new EditChannalWindow();
            EditChannalView edit = new EditChannalView();
            edit.EditChannalWindow = window;
            edit.ListCollectionView = view;
            edit.SetChannel(channel, mainController, hardWareCtrl, processChatEvent);
            window.SetChannelView(edit);
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
        }
    }
}
