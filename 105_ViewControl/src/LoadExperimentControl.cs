/*
 * Hosts a MainPanel as the control's content and relays the host's lifecycle calls to it and to a
 * LoadExpritmentView. Init gives the view the panel, the project, a signal source and the sampling
 * state. PrepareSample and EndSample switch the view's save-data flag and either refresh the panel
 * or write its layout, and CloseChat disposes the panel. Init has to run before PrepareSample or
 * EndSample, which call the stored view.
 */
using FenbeVel;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Windows.Forms;
using Algorithm;
using PreviewControl;
using Display;
using CommonInterface;

namespace ViewControl
{
    public class LoadExperimentControl : WpfControl
    {
        private MainPanel m_MainPanel;
        private LoadExpritmentView m_LoadExpritmentView;

        public LoadExperimentControl()
        {
            m_MainPanel = new MainPanel();
            this.Content = m_MainPanel;
        }

        public void Init(LoadExpritmentView loadExpritmentView)
        {
            m_LoadExpritmentView = loadExpritmentView;

            // In analysis mode signals come from the project's active run; otherwise the online
            // signal query is the source.
            ILookupSignal iLookUpSignal = null;

            if (m_IsAnalysis)
            {
                iLookUpSignal = m_Project.GetActiveIRun();
            }
            else
            {
                iLookUpSignal = m_OnlineSignalQuery;
            }

            bool isSampling = false;

            // Counts as sampling only when a controller exists, is sampling and is not doing a
            // scope sample.
            if (m_MainController != null &&
                m_MainController.IsSampling() &&
                !m_MainController.IsScopeSample())
            {
                isSampling = true;
            }

            loadExpritmentView.SetParam(m_MainPanel, m_Project, iLookUpSignal, m_IsAnalysis, isSampling);
        }

        public void SetSytleParam(StyleParamter styleParamter)
        {
            m_MainPanel.SetStyleParamter(styleParamter);
        }

        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            bool val = base.PrepareSample(sampleinfo);

            bool saveData = false;
            if (sampleinfo.m_IsSampling && sampleinfo.m_IsSaveData)//是采取且需要采数
            {
                saveData = true;
            }

            // RefreshUI rebuilds the panel's table and channels, so value columns from an earlier
            // run are dropped before a saving run starts.
            if(saveData)
            {
                m_MainPanel.RefreshUI();
            }

            m_LoadExpritmentView.SetSaveData(saveData);

            return val;

        }

        public override bool EndSample()
        {
            bool val = base.EndSample();
            
            m_LoadExpritmentView.SetSaveData(false);

            // The panel writes nothing when no run directory can be resolved.
            m_MainPanel.SaveLayOut();//保存布局文件

            return val;
        }

        public override void CloseChat()
        {
            base.CloseChat();

            // Dispose closes the panel's chart and releases its table, timers and channels.
            if (m_MainPanel != null)
            {
                m_MainPanel.Dispose();
            }
        }

        public void CalEnd()
        {
            if (m_MainPanel != null)
            {
                m_MainPanel.RefreshUI();
            }
        }

        public override void SaveLayOut(XmlElement element, int containerHeight, int containerWidth, ReplaceOnlineSignalInfo replaceInfo = null)
        {
            base.SaveLayOut(element, containerHeight, containerWidth, replaceInfo);
            m_MainPanel.SaveLayOut();//保存布局文件
        }
    }
}
