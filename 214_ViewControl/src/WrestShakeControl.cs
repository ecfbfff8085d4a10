/*
 * Hosts the wrest-shake MainPanel as the WPF content of the chart control and relays lifecycle
 * calls to it. Init picks the signal source, and the style, sampling preparation, time area and
 * closing are each passed on to the panel.
 */
using ObdeVio;
using Algorithm;
using Display;
using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    /// <summary>
    /// 扭角试验 - 测量系统
    /// </summary>
    public class WrestShakeControl : WpfControl
    {
        MainPanel m_MainPanel;
        public WrestShakeControl()
            : base()
        {
            m_MainPanel = new MainPanel();
            Content = m_MainPanel;
        }

        #region 控件提供函数
        public void Init()
        {
            ILookupSignal query = null;
            // Analysis mode looks up signals in the project's active run, and otherwise the online
            // signal query is used.
            if (m_IsAnalysis)
            {
                query = m_Project.GetActiveIRun();
            }
            else
            {
                query = m_OnlineSignalQuery;
            }
            // GetPreviewInfo is passed as a delegate, so the panel reads m_DataPreView's current
            // time area each time it asks.
            m_MainPanel.SetParam(query, GetPreviewInfo, m_IsAnalysis);           
        }
        private PreviewInfo GetPreviewInfo()
        {  
            return m_DataPreView.GetTimeArea();
        }

        public void SetSytleParam(Display.StyleParamter styleParamter)
        {
            m_MainPanel.SetStyleParam(styleParamter);
        }


        public override void CloseChat()
        {
            base.CloseChat();
            if (m_MainPanel != null)
            {
                m_MainPanel.Dispose();
            }
        }

        #endregion

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // The base result is returned unchanged, and the panel is only notified.
            bool result = base.PrepareSample(sampleinfo);

            if (m_MainPanel != null)
            {
                m_MainPanel.PrepareSample();
            }

            return result;
        }

        public override void SetTimeArea(Algorithm.PreviewInfo info)
        {
            base.SetTimeArea(info);
            m_MainPanel.SetTimeArea(info);
        }
    }
}
