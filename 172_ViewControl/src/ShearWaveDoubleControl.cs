/*
 * Hosts the shear-wave double panel inside a WpfControl. It builds a model, shares it with the
 * view, the chat and the main panel, and finds or creates the algorithm that processes the model's
 * source signals. Init must run after the inherited main controller, project, analysis flag and
 * online query are set, because it copies them into the model before the model resolves its
 * signals. InitAnalysis picks group 1 of an analysis, taken from the active run in analysis mode
 * or from the main controller online, and algorithms in that group are matched to channel 0's
 * signal by serial number. The sampling overrides lock and unlock the view's panels and drive the
 * main panel before handing over to the chat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Algorithm;
using Common;

namespace ViewControl
{
    public class ShearWaveDoubleControl : WpfControl
    {
        public MainPanel MainPanel;

        public ShearWaveDoubleModel m_ShearWaveDoubleModel;
        /// <summary>
        /// Group 1 of the analysis. It stays null when no analysis was found, which makes
        /// FindChatAlgorithm return null and RefreshMainPanel skip rebuilding the panel.
        /// </summary>
        private Group m_ShearWaveSpeedGroup; //剪切波谐波算法组
        private ShearWaveDoubleView m_ShearWaveDoubleView;

        public ShearWaveDoubleControl()
        {
            m_ShearWaveDoubleModel = new ShearWaveDoubleModel();
            Content = MainPanel = new MainPanel();
        }

        public void Init(ShearWaveDoubleView view)
        {
            // These must be set before the model's Init, since Init reads the analysis flag,
            // project and online query to resolve signals and choose which change event to
            // subscribe to.
            m_ShearWaveDoubleModel.m_MainController = m_MainController;
            m_ShearWaveDoubleModel.m_Project = m_Project;
            m_ShearWaveDoubleModel.m_IsAnalysis = this.m_IsAnalysis;
            m_ShearWaveDoubleModel.m_OnlineSignalQuery = m_OnlineSignalQuery;
            m_ShearWaveDoubleModel.Init();

            this.m_NodesName.Add(ShearWaveDoubleModel.XML_SHEARWAVEDoubleMODEL);

            // Runs after the model's Init so the source and trigger signals it links to the
            // algorithm are already resolved.
            InitAnalysis();

            this.m_ShearWaveDoubleView = view;
            this.m_ShearWaveDoubleView.m_ShearWaveDoubleModel = m_ShearWaveDoubleModel;

            Display.Chat chat = GetChat();
            if (chat is ShearWaveDoubleChat)
            {
                (chat as ShearWaveDoubleChat).m_ShearWaveDoubleModel = this.m_ShearWaveDoubleModel;
            }

            // With no signal found, or none on channel 0, there is no key for the algorithm.
            if (m_ShearWaveDoubleModel.m_lstSourceSignal.Count == 0 || m_ShearWaveDoubleModel.m_lstSourceSignal[0] == null)
            {
                return;
            }
            // Looked up again rather than taken from InitAnalysis; when no group or match exists,
            // the panel never gets parameters and no resize handler is hooked.
            DHAlgorithm alg = FindChatAlgorithm(m_ShearWaveDoubleModel.m_lstSourceSignal[0].GetSerialNumber());

            if (alg == null)
            {
                return;
            }

            this.m_ShearWaveDoubleView.m_ShearWaveAlgorithm = alg;
            m_ShearWaveDoubleModel.m_ShearWaveAlgorithm = alg;

            // The width at this moment sets the panel's first size; later sizes arrive through
            // SizeChanged.
            this.MainPanel.SetParam(m_ShearWaveDoubleModel, m_MainController, m_MainController.GetIProject(), this.Width);

            this.SizeChanged += ShearWaveDoubleControl_SizeChanged;
        }

        void ShearWaveDoubleControl_SizeChanged(object sender, EventArgs e)
        {
            MainPanel.ResetSize(this.Width);
        }

        public override void InitControl(bool bLoadLayOut)
        {
            base.InitControl(bLoadLayOut);

            // Only analysis mode restores saved state from the run directory and rebuilds the
            // panel from it.
            if (m_IsAnalysis)
            {
                m_ShearWaveDoubleModel.LoadXml();
                RefreshMainPanel();
            }
        }

        private void RefreshMainPanel()
        {
            // The panel is rebuilt only when the group holds at least one algorithm, but the
            // view's parameters are reset in every case.
            if (m_ShearWaveSpeedGroup != null && m_ShearWaveSpeedGroup.Algorithms.Count > 0)
            {
                MainPanel.Init();
                MainPanel.RefreshRowChartView();
            }

            m_ShearWaveDoubleView.ResetParam();
        }

        private void InitAnalysis()
        {
            Analysis shearWaveAnalysis = null;
            if (m_IsAnalysis)
            {
                IRun run = m_Project.GetActiveIRun();
                if (run != null)
                {
                    shearWaveAnalysis = run.GetAnalysis("33514174-BFB3-4789-BE29-5EBE519FB08D");
                }
            }
            else
            {
                shearWaveAnalysis = m_MainController.GetOnlineAnalysis("33514174-BFB3-4789-BE29-5EBE519FB08D");
                m_MainController.GetOnlineQuery();
            }

            if (shearWaveAnalysis != null)
            {
                // An existing group 1 is reused, so reopening the control does not add another
                // group to the analysis.
                List<Group> grps = shearWaveAnalysis.FindGroup(1);
                if (grps.Count == 0)
                {
                    this.m_ShearWaveSpeedGroup = shearWaveAnalysis.CreateGroup(1);
                }
                else
                {
                    this.m_ShearWaveSpeedGroup = grps[0];
                }

                // The trigger signal is the model's channel-3 signal, which is null when no signal
                // on channel 3 was found.
                DHAlgorithm alg = CreateAlogrithm(m_ShearWaveDoubleModel.m_lstSourceSignal);

                alg.SetParamValue("SetTrigSignal", m_ShearWaveDoubleModel.m_TrigSignal);
            }
        }

        /// <summary>
        /// Reuses the algorithm whose first source signal has the same serial number as signal[0].
        /// Only when none matches does it create a type-1 algorithm in the group and link every
        /// given signal to it, in list order.
        /// </summary>
        private DHAlgorithm CreateAlogrithm(List<Signal> signal)
        {
            DHAlgorithm alg = FindChatAlgorithm(signal[0].GetSerialNumber());

            if (alg != null)
            {
                return alg;
            }
            else
            {
                alg = m_ShearWaveSpeedGroup.CreateDHAlgorithm(1);

                alg.LinkSignal(signal.ToArray());
                return alg;
            }
        }

        protected override void DealClose()
        {
            // Closing is refused with a message while sampling runs, unless it is scope sampling.
            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(53706));
                return;
            }
            base.DealClose();
        }

        public override void CloseChat()
        {
            // Unhooks the resize handler before disposing; disposing the model also drops its
            // run-change or hardware-link subscription.
            this.SizeChanged -= ShearWaveDoubleControl_SizeChanged;

            MainPanel.Dispose();
            
            m_ShearWaveDoubleModel.Dispose();
            
            base.CloseChat();
        }

        /// <summary>
        /// For a recalculation, the panel is prepared again only when the model's recal flag is
        /// set, but the cursor is always refreshed. For a new sample, false is returned unless data
        /// is being saved; otherwise the view's panels stay disabled until EndSample.
        /// </summary>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            if (sampleinfo.m_IsReCalData)
            {
                if (m_ShearWaveDoubleModel.m_bRecal)
                {
                    MainPanel.PrepareSample();
                }
                MainPanel.RefreshCursor();
            }
            else
            {
                if (!sampleinfo.m_IsSaveData)
                {
                    return false;
                }

                m_ShearWaveDoubleView.SetStackPannelsIsEnabled(false);

                MainPanel.PrepareSample();
            }

            return m_Chat.PrepareSample(sampleinfo);
        }

        public override bool EndSample()
        {
            // Runs the re-enable through the application dispatcher, so it executes on the UI
            // thread whatever thread calls EndSample.
            Application.Current.Dispatcher.Invoke(new Action(() => { m_ShearWaveDoubleView.SetStackPannelsIsEnabled(true); }));
            this.MainPanel.StopSample();

            return base.EndSample();
        }

        /// <summary>
        /// Linear search of the group. Algorithms with no source signals are skipped, and the first
        /// one whose first source has this serial number is returned.
        /// </summary>
        public DHAlgorithm FindChatAlgorithm(string singalSerial)
        {
            if (m_ShearWaveSpeedGroup == null)
            {
                return null;
            }
            foreach (DHAlgorithm alg in m_ShearWaveSpeedGroup.Algorithms)
            {
                if (alg.SourceSignals.Count > 0 && alg.SourceSignals[0].GetSerialNumber() == singalSerial)
                {
                    return alg;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the recalculation flag both in the model and in the algorithm's parameter, then
        /// resets the view.
        /// </summary>
        public void ResetParam()
        {
            this.m_ShearWaveDoubleModel.SetRecal(false);
            this.m_ShearWaveDoubleView.ResetParam();
        }
    }
}
