/*
 * Binds a multi-run analysis object to a project's lifecycle through the handlers registered in
 * Init. A new project points the analysis at the project directory and deletes any analysis files
 * already there. Opening a project loads the saved analysis and then replaces source signals using
 * the project, while closing saves first and then closes files and the analysis. Switching the
 * active run hands that run's sample and event collections to the analysis, and removing the last
 * run closes all files and deletes all groups.
 */
using System;
using System.IO;
using Algorithm;

namespace Project
{
    public class MultiRunAnalysisManage
    {
        private AnalysisMultiRun m_MultiRunAnalysis;
        public AnalysisMultiRun MultiRunAnalysis { get { return m_MultiRunAnalysis; } }
        protected DHProject m_Project;

        /// <summary>
        /// Must run before any project event fires, because every handler reads the two fields set
        /// here; it also stores the project as the analysis's m_CreateGroup.
        /// </summary>
        public void Init(DHProject project,AnalysisMultiRun analysismultiRun)
        {
            m_MultiRunAnalysis = analysismultiRun;
            MultiRunAnalysis.m_CreateGroup = project;
            m_Project = project;
            project.EventProjectNew += new EventHandler<EventArgs>(project_EventProjectNew);
            project.EventProjectOpen += new EventHandler<EventArgs>(project_EventProjectOpen);
            project.EventProjectClosing += new EventHandler<EventArgs>(project_EventProjectClosing);
            project.ActiveRunChanged += new EventHandler<EventActiveRunArgs>(project_ActiveRunChanged);
            project.EventRunRemoved += new EventHandler<EventPrj>(project_EventRunRemoved);
        }

        void project_EventRunRemoved(object sender, EventPrj e)
        {
            // Cleanup happens only when no runs remain, so removing one of several runs leaves the
            // analysis untouched.
            if (m_Project.GetRunInfo().Count > 0)
            {
                return ;
            }
            m_MultiRunAnalysis.CloseAllFile();
            m_MultiRunAnalysis.DelAllGroup();

        }
        void project_ActiveRunChanged(object sender, EventArgs e)
        {
            Run rn = m_Project.GetActiveRun();
            // With no active run, the analysis keeps whatever collections it was last given.
            if (rn == null)
            {
                return;
            }
            m_MultiRunAnalysis.SetCollect(rn.m_SampleDataCollect, rn.m_EventCollect);
        }

        void project_EventProjectNew(object sender, EventArgs e)
        {
            m_MultiRunAnalysis.SetDir(m_Project.GetProjectDir() );
            if (Directory.Exists(m_MultiRunAnalysis.AnalysisDir))
            {
                AnalysisManage.DelAnalysisFile(m_MultiRunAnalysis.AnalysisDir);
            }
        }
        void project_EventProjectClosing(object sender, EventArgs e)
        {
            // The analysis is saved before its files and the analysis itself are closed.
            AnalysisManage.SaveAnalysis(m_MultiRunAnalysis, false);
            m_MultiRunAnalysis.CloseAllFile();
            m_MultiRunAnalysis.CloseAnalysis();

        }
        void project_EventProjectOpen(object sender, EventArgs e)
        {
            IAnalysisManage amanage = InitAnalysis();
            amanage.LoadAnalysis(m_Project.GetProjectDir(), m_MultiRunAnalysis, false, false);
            // Source signals are replaced only after the load has filled the analysis.
            m_MultiRunAnalysis.RepalceSourceSignalAfterOpenRun(m_Project);
        }
        IAnalysisManage InitAnalysis()
        {
            PassParam param = new PassParam();
            param.query = m_Project.m_Query;
            // Without an active run, param carries only the query and its event and data
            // collections stay unset.
            Run rn = m_Project.GetActiveRun();
            if (rn != null)
            {
                param.eventcollect = rn.m_EventCollect;
                param.datacollect = rn.m_SampleDataCollect;
            }
            // The manager is built for the project directory and initialized on the same analysis
            // before the caller loads with it.
            IAnalysisManage amanage = m_Project.m_CreateManage.CreateAnalysisManage(false, m_Project.GetProjectDir(), param, m_MultiRunAnalysis);
            amanage.InitAnalysis(m_MultiRunAnalysis);

            return amanage;
        }
    }
}
