/*
 * Chart control that hosts a MainPanel as its content and passes to it the controller, the
 * analysis flag and the selected-channel list. It also forwards the sample start and end, and
 * disposes the panel when the chart closes.
 */
#region using
using Algorithm;
using Common;
using ObdeVio;
using DisplayCommon;
using System.Collections.Generic;
using System.Windows.Controls;
#endregion

namespace ViewControl
{
    /// <summary>
    /// ScaleCliqueControl 的交互逻辑
    /// </summary>
    public class ScaleCliqueControl : WpfControl
    {
        private MainPanel m_MainPanel;

        public ScaleCliqueControl()
        {
            this.Content = m_MainPanel = new MainPanel();
        }

        public void InitParam()
        {
            // InitParam must be called after the base control has its controller and analysis
            // flag, because it only passes those values on.
            m_MainPanel.SetParam(base.m_MainController, m_IsAnalysis, m_SelectChannel);
        }


        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            bool Prepared = base.PrepareSample(sampleinfo);

            // IO write data is passed only during live sampling.
            if (!m_IsAnalysis)
            {
                // The panel gets the IO write data only during live sampling, not in analysis
                // mode.
                m_MainPanel.PrepareSample(sampleinfo.m_WriteIO);
            }
            return Prepared;
        }

        public override bool EndSample()
        {
            // The panel ends its sampling before the base class does.
            m_MainPanel.EndSample();
             return  base.EndSample();
        }

        public override void CloseChat()
        {
            base.CloseChat();

            // The panel is disposed after the base closes the chart.
            if (m_MainPanel != null)
            {
                m_MainPanel.Dispose();
            }


        }

        /// <summary>
        /// The list is static, so every ScaleCliqueControl shares one selected-channel list.
        /// </summary>
        private static List<int> m_SelectChannel = new List<int>();
    }


}
