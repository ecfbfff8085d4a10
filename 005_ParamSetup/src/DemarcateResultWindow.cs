using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Channel;
using Common;
using ObdeVio;
using FenbeVel;

namespace ParamSetup
{
    /// <summary>
    /// 标校结果（DemarcateChat 输出标校系数反射调用）：列出本次运行各模拟通道的标校多项式、是否使用、标校时间，
    /// 保存把系数写入文件（.ini 由 GroupChannelManage.SaveCalibrateCoief，.txt 由 SaveCalibrateValue）
    /// </summary>
    public class DemarcateResultWindow : BaseInfoWindow
    {
        // 文本编号 62770-62775 为本窗口新定
        private const int TEXT_TITLE = 62770;           //标校系数
        private const int TEXT_FORMULA = 62771;         //标校公式
        private const int TEXT_USE = 62772;             //使用
        private const int TEXT_TIME = 62773;            //标校时间
        private const int TEXT_SAVE = 62774;            //保存
        private const int TEXT_FILTER = 62775;          //系数文件(*.ini)|*.ini|文本文件(*.txt)|*.txt

        private static bool m_bInitCommonColumnMgr = false;
        private static CommonColumnMgr m_CommonColumnMgr = new CommonColumnMgr();

        private GroupChannelManage m_GroupChannelManage;
        /// <summary>
        /// 交给 SaveCalibrateCoief/SaveCalibrateValue：true 时不看通道自身的检定结果，全部写出
        /// </summary>
        private bool m_IsEvsaLinScrew;

        public DemarcateResultWindow()
        {
            this.Title = MultiLanguage.GetText(TEXT_TITLE);
        }

        public void ShowResultWindow(IMainController mainController, IHardWareCtrl hardWareCtrl, GroupChannelManage groupChannelManage, bool isEvsaLinScrew)
        {
            m_GroupChannelManage = groupChannelManage;
            m_IsEvsaLinScrew = isEvsaLinScrew;
            // 与系数文件同一组通道
            List<HardChannel> lstHard = groupChannelManage.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            List<WPFChannel> channels = ChannelSetup.CreateWpfChannels(lstHard, mainController);
            this.SetParam(channels.Select(chn => new Channel_Key_Value(chn.m_HardChannel)).ToList(), channels, hardWareCtrl, mainController);
            this.Owner = Application.Current.MainWindow;
            this.ShowDialog();
        }

        protected override void SetVisibility()
        {
            tbTip.Visibility = Visibility.Collapsed;
        }

        protected override void InitButtonPanel()
        {
            this.buttonPanel.Children.Clear();
            AddButton(7086, btnExport);
            AddButton(TEXT_SAVE, btnSave_Click);
            AddButton(7085, btnSure);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            WpfUtil.SaveFile(TEXT_FILTER, ValteRio.Desktop, fileName =>
            {
                if (fileName.EndsWith(".txt", StringComparison.CurrentCultureIgnoreCase))
                {
                    m_GroupChannelManage.SaveCalibrateValue(fileName, m_IsEvsaLinScrew);
                }
                else
                {
                    m_GroupChannelManage.SaveCalibrateCoief(fileName, m_IsEvsaLinScrew);
                }
            }, TEXT_SAVE, false);
        }

        protected override CommonColumnMgr GetCommonColumnMgr()
        {
            return m_CommonColumnMgr;
        }

        protected override void InitCommonColumnMgr()
        {
            if (m_bInitCommonColumnMgr)
            {
                return;
            }
            m_bInitCommonColumnMgr = true;
            m_CommonColumnMgr.Add(MultiLanguage.GetText(7159), true, true);
            m_CommonColumnMgr.Add(MultiLanguage.GetText(TEXT_FORMULA), true, true);
            m_CommonColumnMgr.Add(MultiLanguage.GetText(TEXT_USE), true, false);
            m_CommonColumnMgr.Add(MultiLanguage.GetText(TEXT_TIME), true, false);
        }

        /// <summary>
        /// 每个通道按列依次一格：信号名、多项式、是否使用(√/×)、标校时间(无则"--")
        /// </summary>
        protected override void InitValue()
        {
            Results.Clear();
            List<CommonColumn> lstColumn = m_CommonColumnMgr.GetUseColumn();
            if (lstColumn.Count <= 0)
            {
                return;
            }
            Dictionary<WPFChannel, Channel_Key_Value> dic = GetSelectChannel();
            foreach (WPFChannel wpfChannel in dic.Keys)
            {
                CalibrateParam param = wpfChannel.m_HardChannel.m_CalibrateParam;
                foreach (CommonColumn column in lstColumn)
                {
                    string name = column.m_ColumnName;
                    string value = "";
                    Brush brush = Brushes.Black;
                    if (name == MultiLanguage.GetText(7159))
                    {
                        value = wpfChannel.ChannelName;
                    }
                    else if (name == MultiLanguage.GetText(TEXT_FORMULA))
                    {
                        value = param.GetMultinomiaFormula(true);
                    }
                    else if (name == MultiLanguage.GetText(TEXT_USE))
                    {
                        value = param.m_bUseResult ? "√" : "×";
                        brush = param.m_bUseResult ? Brushes.Green : Brushes.Red;
                    }
                    else if (name == MultiLanguage.GetText(TEXT_TIME))
                    {
                        value = string.IsNullOrEmpty(param.m_strTime) ? "--" : param.m_strTime;
                    }
                    Results.Add(new WpfColumn(value, brush));
                }
            }
        }
    }
}
