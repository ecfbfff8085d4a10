/*
 * Hosts a project tree, a signal tree and a chart view, and keeps their selections in step.
 * Picking a file in the project tree rebuilds the signal tree and moves the chart's current
 * signals onto that file. A signal toggled in the signal tree is added to or removed from the
 * chart, and clearing the chart clears the signal tree's selection. SetParam has to come first,
 * because the handlers and Dispose use the project, signal manager and project folder it stores;
 * it then refreshes the tree and restores the saved layout. Dispose saves that layout, detaches
 * the handlers, disposes the child views and releases the project's signals.
 */
using System;
using System.Windows.Controls;
using Microsoft.Win32;
using Common;
using System.Windows;
using ViewControl;
using AnalysisInterface;
using System.Collections.Generic;
using Algorithm;
using ObdeVio;
using ExportData;

namespace MilaRix
{
    /// <summary>
    /// TreeView.xaml 的交互逻辑
    /// </summary>
    public partial class TreeView : UserControl, IValrolorView
    {
        private MDExportParam m_ExportParam;
        private ValrolorProject m_ValrolorProject;
        private CValrolorSignalManage m_CValrolorSignalManage;
        private TreeParam m_TreeParam;
        /// <summary>
        /// Project directory taken from the main controller; TreeParam loads and saves the layout
        /// there.
        /// </summary>
        private string m_ProjectFolder;

        public TreeView()
        {
            this.InitializeComponent();
            m_TreeParam = new TreeParam();
            // These subscriptions are undone in Dispose. Removing a freshly created delegate works
            // there because delegates compare equal by target and method.
            valrolorProjectTreeView.SelectFileChangedEvent += new Action<List<ValrolorSignalHeader>, CValrolorFindParam>(valrolorProjectTreeView_SelectFileChangedEvent);
            signalTreeView.SelectSignalChangedEvent += new Action<CValrolorFindParam, CFileSerialSignal, bool>(signalTreeView_SelectSignalChangedEvent);
            chatView.ClearAllSignals += new Action(chatView_ClearAllSignals);
        }

        void chatView_ClearAllSignals()
        {
            // Mirrors the emptied chart by handing the signal tree a null selection.
            signalTreeView.SetSelectSignal(null);
        }

        public void ClearChartSignals()
        {
            chatView.ClearAllSignalsFunc();
        }

        void valrolorProjectTreeView_SelectFileChangedEvent(List<ValrolorSignalHeader> lstNewHeader, CValrolorFindParam newFindParam)
        {
            // Chart signals keep their names but are pointed at the newly chosen file, so the same
            // names are looked up again in it. Names the new file lacks drop out in
            // CreateSignalItemList, because the project returns no signal for them.
            List<SignalNameItem> lstCurSelectSignal = chatView.GetCurrentSelectSignal();

            for (int i = 0; i < lstCurSelectSignal.Count; i++)
            {
                lstCurSelectSignal[i].m_FindParam = newFindParam;
            }

            List<string> lstCurSelectSignalName = new List<string>();
            foreach(SignalNameItem signalName in lstCurSelectSignal)
            {
                lstCurSelectSignalName.Add(signalName.m_SignalName);
            }

            // Resolved before either tree is touched, so the chart receives only signals the new
            // file actually provides.
            List<SignalItem> lstCurSelectSignalItem = CreateSignalItemList(lstCurSelectSignal);

            signalTreeView.RefreshTree(lstNewHeader, newFindParam);
            signalTreeView.SetSelectSignal(lstCurSelectSignalName);
            chatView.SetSetSelectSignal(lstCurSelectSignalItem);
        }

        void signalTreeView_SelectSignalChangedEvent(CValrolorFindParam findParam, Signal changeChartSignal, bool isAdd)
        {
            chatView.ChangeSelectSignal(findParam, changeChartSignal, isAdd);
        }

        public void SetParam(ValrolorProject project, MDExportParam mdExportParam, IMainController mainController)
        {
            m_ValrolorProject = project;
            m_ExportParam = mdExportParam;
            m_CValrolorSignalManage = m_ValrolorProject.GetValrolorSignal();
            valrolorProjectTreeView.SetParam(m_ValrolorProject);
            signalTreeView.SetParam(m_CValrolorSignalManage, project);
            chatView.SetParam(mainController);
            // Stored before LoadLayOut, which reads the saved layout from this folder.
            m_ProjectFolder = mainController.GetIProject().GetProjectDir();
            // The project tree is rebuilt first, and the saved file and signal selections are
            // applied to it afterwards.
            Refresh();
            LoadLayOut();
        }

        public void Refresh()
        {
            valrolorProjectTreeView.RefreshTree();
        }

        public void Dispose()
        {
            // Layout is saved while the child views still hold their selections, before they are
            // disposed.
            SaveTreeLayOut();
            valrolorProjectTreeView.SelectFileChangedEvent -= new Action<List<ValrolorSignalHeader>, CValrolorFindParam>(valrolorProjectTreeView_SelectFileChangedEvent);
            valrolorProjectTreeView.Dispose();
            signalTreeView.SelectSignalChangedEvent -= new Action<CValrolorFindParam, CFileSerialSignal, bool>(signalTreeView_SelectSignalChangedEvent);
            signalTreeView.Dispose();
            chatView.ClearAllSignals -= new Action(chatView_ClearAllSignals);
            chatView.Dispose();
            m_CValrolorSignalManage.ReleaseSignal();
        }

        private void SaveTreeLayOut()
        {
            CValrolorFindParam selectFile = valrolorProjectTreeView.GetCurrentSelectFile();
            List<string> lstSignalTreeSelectSignalNames = signalTreeView.GetCurrentSelectSignal();
            List<SignalNameItem> lstChartViewSelectSignals = chatView.GetCurrentSelectSignal();

            // Without a selected file SaveParam is not called, so nothing is written.
            if(selectFile == null)
            {
                return;
            }

            m_TreeParam.SaveParam(selectFile, lstSignalTreeSelectSignalNames, lstChartViewSelectSignals, m_ProjectFolder);
        }

        private void LoadLayOut()
        {
            m_TreeParam.Load(m_ProjectFolder);
            CValrolorFindParam lastSelectFile = m_TreeParam.GetFindParam();
            List<string> lstSignalTreeSelectSignalNames = m_TreeParam.GetSignalTreeSelectSignals();
            // Saved chart signals are resolved against the project; any whose file or name no
            // longer yields a signal is left out.
            List<SignalItem> lstChartViewSelectSignals = CreateSignalItemList(m_TreeParam.GetChartViewSelectSignals());
            chatView.SetSetSelectSignal(lstChartViewSelectSignals);
            valrolorProjectTreeView.SetSelectFile(lastSelectFile);
            signalTreeView.SetSelectSignal(lstSignalTreeSelectSignalNames);
        }

        /// <summary>
        /// Turns name/file pairs into chart items by asking the project for each signal. Entries
        /// for which GetSignal returns null are skipped, so an empty or fully unresolved input
        /// gives an empty list.
        /// </summary>
        private List<SignalItem> CreateSignalItemList(List<SignalNameItem> lstSignalNameItem)
        {
            List<SignalItem> signalItemList = new List<SignalItem>();
            foreach(SignalNameItem signalNameItem in lstSignalNameItem)
            {
                CFileSerialSignal signal = m_ValrolorProject.GetSignal(signalNameItem.m_FindParam, signalNameItem.m_SignalName);
                if(signal != null)
                {
                    SignalItem signalItem = new SignalItem(signalNameItem.m_FindParam, signal);
                    signalItemList.Add(signalItem);
                }
            }

            return signalItemList;
        }

        /// <summary>
        /// Returns the control itself so the host can place it in its layout.
        /// </summary>
        public UserControl GetUserControl()
        {
            return this;
        }
    }
}
