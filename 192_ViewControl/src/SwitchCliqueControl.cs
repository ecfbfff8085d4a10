/*
 * Hosts MainPanel as the view's content and fills the shared SwitchCliqueModel with output IO
 * signals found on the online IO hardware channels. InitParam fills the model and then hands the
 * controller and model to the panel. PrepareSample refills the model and switches the panel into
 * sampling. EndSample switches the panel back before the base class ends sampling. CloseChat
 * empties the model and disposes the panel.
 */
namespace ViewControl
{
    #region 引用命名空间
    using System.Collections.Generic;
    using System.Windows;
    using Common;
    using Algorithm;
    using Channel;
    #endregion

    public class SwitchCliqueControl : WpfControl
    {
        #region 成员
        /// <summary>
        /// 主面板
        /// </summary>
        private MainPanel m_MainPanel;
        /// <summary>
        /// ViewModel
        /// </summary>
        private SwitchCliqueModel m_SwitchCliqueModel;
        #endregion
        #region 构造函数
        /// <summary>
        /// Constructs a SwitchCliqueControl.
        /// </summary>
        public SwitchCliqueControl()
        {
            //初始化成员
            m_SwitchCliqueModel = new SwitchCliqueModel();
            
            //初始化UI
            m_MainPanel = new MainPanel();
            this.Content = m_MainPanel;
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 设置参数
        /// </summary>
        public void InitParam()
        {
            //刷新聊天窗口数据
            SetIOParam();
            // The model must be filled first, because the panel's timer and write button read its
            // channel list.
            m_MainPanel.SetParam(this.m_MainController, m_SwitchCliqueModel);
        }

        #region 重载
        /// <summary>
        /// 准备采集
        /// </summary>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            bool bRet= base.PrepareSample(sampleinfo);

            // When m_IsAnalysis is set, only the base preparation runs and the model and panel are
            // left as they were.
            if (!m_IsAnalysis)
            {
                //刷新聊天窗口数据
                SetIOParam();
                // The sample info's output sink replaces the one the panel got in SetParam.
                m_MainPanel.PrepareSample(sampleinfo.m_WriteIO);
            }
            return bRet;
        }
        
        /// <summary>
        /// 设置触发输出通道
        /// </summary>
        private void SetIOParam()
        {
            #region
            List<HardChannel> chnList = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.IO_CHANNEL_STYLE);
            AnalysisTime pTime = m_MainController.GetOnlineAnalysisTime() as AnalysisTime;
            // With no IO hardware channels, the model keeps its previous contents.
            if (chnList == null || chnList.Count == 0)
            {
                // 没有对象 返回
                return; //没有IO通讯硬件不能用该功能
            }
            List<WpfChannel> channelItems = new List<WpfChannel>();
            foreach (HardChannel hardChannel in chnList)
            {
                if (hardChannel.IsIOChannel())
                {
                    List<Signal> signals = pTime.GetSignalsBaseHardChannel(hardChannel);
                    if (signals != null)
                    {
                        foreach (Signal signal in signals)
                        {
                            // Unlike the panel's selectable list, a signal here must also belong
                            // to a group found by its type and serial number.
                            Group group = pTime.FindGroup(signal.GetSignalType(), signal.GetSerialNumber());
                            if (group != null)
                            {
                                IOBaseSignal _signal = signal as IOBaseSignal;
                                if (_signal != null && _signal.IsOutSignal())
                                {
                                    WpfChannel channel = WpfChannel.CreateWPFChannel(m_MainController, hardChannel, signal);
                                    channelItems.Add(channel);
                                }
                            }
                        }
                    }
                }
            }
            //设置绑定值
            m_SwitchCliqueModel.SetIOParam(channelItems);
            #endregion

        }
        /// <summary>
        /// 结束采集
        /// </summary> 
        public override bool EndSample()
        {
            // The panel stops its event refresh and restarts polling before the base class ends
            // sampling.
            m_MainPanel.EndSample();
            return base.EndSample();
        }

        /// <summary>
        /// 关闭视图
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();

            // Clearing the shared list also empties what the panel reads. Dispose then stops the
            // panel's timer and clears its rows.
            m_SwitchCliqueModel.Clear();
            if (m_MainPanel!=null)
            {
                m_MainPanel.Dispose();
            }

        }
        #endregion
        #endregion
    }
}
