/*
 * Hosts a scrollable grid of RowChartView rows, each 300 pixels high and tied to one depth of a
 * ShearWaveDoubleModel, and drives the averaging workflow during sampling. SetParam must be called
 * first, since it stores the model, controller and project, rebuilds the rows and sizes the panel.
 * PrepareSample finds signal ID 195 for the active run or the online source, subscribes to its
 * data changes and creates the FloatWindow, whose accept and cancel buttons write Average_ReBack
 * to that signal. On each data change a row is appended when the model requests one, live data
 * goes to the last row, and the window is shown or hidden by Average_CanReBack.
 */
using Algorithm;
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ViewControl
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// Set only by SetParam; GetSignals and PrepareSample use it without a null check.
        /// </summary>
        private IMainController m_MainController;
        private IProject m_IProject;
        /// <summary>
        /// Rows in display order; each row's list position equals its Grid.Row, and the last entry
        /// is the one that receives live data and cursor updates.
        /// </summary>
        private List<RowChartView> m_lstRowChartView = new List<RowChartView>();
        public ShearWaveDoubleModel m_ShearWaveDoubleModel;
        //半均次信号
        private Signal m_AvgCountSignal;
        /// <summary>
        /// Created on the first ShowAvgSignalInfo and reused afterwards; Dispose hides it and drops
        /// the reference.
        /// </summary>
        protected FloatWindow m_FloatWindow;

        public MainPanel()
        {
            InitializeComponent();     
        }

        public void SetParam(ShearWaveDoubleModel model, IMainController _MainController, IProject project, int width)
        {
            m_ShearWaveDoubleModel = model;
            m_MainController = _MainController;
            m_IProject = project;

            // Init runs before ResetSize, and both rely on the XAML elements built in the
            // constructor.
            Init();
            ResetSize(width);
        }

        public void ResetSize(int width)
        {
            // Fixed margins are subtracted: a width of 800 gives a 795-pixel scroll viewer and a
            // 771-pixel grid.
            scrollViewer.Width = width - 5;
            gridRowChartView.Width = width - 29;
        }
        
        public void Init()
        {
            // Removing before adding means repeated Init calls keep one model subscription, since
            // C# matches the new delegate to the existing one by target and method.
            RemoveEvent();
            InitUI();
            AddEvent();
        }

        public void InitUI()
        {
            ClearGridChartView();
            // Rows are rebuilt from the stored chart info only in analysis mode; otherwise the
            // grid stays empty until data arrives.
            if (m_ShearWaveDoubleModel.m_IsAnalysis)
            {
                foreach (ChartInfo info in m_ShearWaveDoubleModel.m_lstChartInfo)
                {
                    // Passing true skips AddChartInfo, so rebuilding does not add duplicate
                    // entries to the model.
                    AddRowChartView(info.Depth,true);
                }
            }
        }

        private void AddEvent()
        {
            m_ShearWaveDoubleModel.AnalysisEachDepthChanged += new Action<int>(m_ShearWaveDoubleModel_AnalysisEachDepthChanged);
        }

        private void RemoveEvent()
        {
            // Guards calls such as Dispose made before SetParam has supplied a model.
            if (m_ShearWaveDoubleModel != null)
            {
                m_ShearWaveDoubleModel.AnalysisEachDepthChanged -= new Action<int>(m_ShearWaveDoubleModel_AnalysisEachDepthChanged);
            }

            DelTransAveSignalEvent();
        }

        public void Dispose()
        {
            ClearGridChartView();
            RemoveEvent();

            if (m_FloatWindow != null)
            {
                m_FloatWindow.Hide();
                m_FloatWindow = null;
            }
        }

        public void PrepareSample()
        {
            // In analysis mode a sample is prepared only while recalculating; without m_bRecal the
            // existing rows are left as they are.
            if (m_ShearWaveDoubleModel.m_IsAnalysis)
            {
                if(m_ShearWaveDoubleModel.m_bRecal)
                {
                    string runsn = m_IProject.GetActiveIRun().GetRunSerialNumber();
              
                    // The signal is hooked before the model prepares and the grid is cleared, so
                    // later data changes find an empty row list ready for new rows.
                    ShowAvgSignalInfo(runsn);
            
                    m_ShearWaveDoubleModel.PrepareSample();
                    ClearGridChartView();
                }
            }
            else
            {
                // The literal key tells GetSignals to use the online query instead of a project
                // run.
                ShowAvgSignalInfo("OnLineRunSerialNumber");           
                m_ShearWaveDoubleModel.PrepareSample();
                ClearGridChartView();
            }
        }

		public void StopSample()
		{
            if (m_FloatWindow != null)
            {
                m_FloatWindow.Hide();
            }
            // The window is hidden but kept for reuse; only the signal subscription is dropped.
            DelTransAveSignalEvent();
		}

		private void ClearGridChartView()
		{
            // Each row's Dispose runs before the list, grid children and row definitions are
            // emptied.
            m_lstRowChartView.ForEach(F => { F.Dispose(); });
			m_lstRowChartView.Clear();
			gridRowChartView.Children.Clear();
			gridRowChartView.RowDefinitions.Clear();
		}

        private void m_ShearWaveDoubleModel_AnalysisEachDepthChanged(int obj)
        {
            // The row is matched by its stored index, not its list position; an index with no row
            // is ignored.
            RowChartView rowview = m_lstRowChartView.Find(F => F.m_nIndex == obj);
            if (rowview != null)
            {
                // The new depth is read from the model's chart info at the same index that was
                // reported.
                rowview.ChangeDepth(m_ShearWaveDoubleModel.m_lstChartInfo[obj].Depth);
            }
        }

        private void AddRowChartView(int depth,bool isInitUI)
		{
            if (!isInitUI)
            {
                // Chart info is recorded in the model unless the view is in analysis mode without
                // recalculation; the new entry's index is the current row count.
                if (m_ShearWaveDoubleModel.m_IsAnalysis == false ||
                   (m_ShearWaveDoubleModel.m_IsAnalysis == true && m_ShearWaveDoubleModel.m_bRecal == true))
                {
                    m_ShearWaveDoubleModel.AddChartInfo(depth,m_lstRowChartView.Count);
                }
            }
			RowChartView rowChartView = new RowChartView();
            // The index passed is the count before adding, so rows numbered 0, 1, 2 line up with
            // both the list position and Grid.Row.
            rowChartView.Init(depth,m_ShearWaveDoubleModel, m_lstRowChartView.Count);

			gridRowChartView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(300, GridUnitType.Pixel) });
			rowChartView.SetValue(Grid.RowProperty, m_lstRowChartView.Count);

			gridRowChartView.Children.Add(rowChartView);
			m_lstRowChartView.Add(rowChartView);

			// Keeps the newest row in view.
			scrollViewer.ScrollToEnd();
		}

        #region 半均次

        /// <summary>
        /// 获取半均次转换信号 
        /// </summary>
        /// <param name="strRunSerialNumber">some run</param>
        /// <param name="lst">signals</param>
        /// <returns>请先判断信号列表的Count大于0，鉴于该方法的调用场合</returns>
        protected List<Signal> GetSignals(string strRunSerialNumber,List<int> lst)
        {
            List<Signal> signallst = new List<Signal>();
            // Any string other than the online key is treated as a run serial number and searched
            // in the project.
            if (strRunSerialNumber == "OnLineRunSerialNumber")
            {
                m_MainController.GetOnlineQuery().FindSignal(lst, ref signallst, true, false);
            }
            else
            {
                IProject project = m_MainController.GetIProject();
                project.FindRunSignal(strRunSerialNumber, lst, ref signallst, true, false);
            }

            lst = null; // GC
            return signallst;
        }

        private void ShowAvgSignalInfo(string strRunSerialNumber)
        {
            // Any earlier signal is unsubscribed first, so at most one signal is hooked at a time.
            DelTransAveSignalEvent();

            List<int> SignalLst = new List<int> { 195 };

            List<Signal> signallist = GetSignals(strRunSerialNumber,SignalLst);

            if (m_FloatWindow == null)
            {
                m_FloatWindow = new FloatWindow();
                m_FloatWindow.btnAccept.IsSelected = false;
                m_FloatWindow.btnAccept.MouseLeftButtonDown += btnAccept_MouseLeftButtonDown;
                m_FloatWindow.btnCancel.MouseLeftButtonDown += btnCancel_MouseLeftButtonDown;
                m_FloatWindow.ShowActivated = false;
                m_FloatWindow.ShowInTaskbar = false;
                m_FloatWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                m_FloatWindow.Owner = Application.Current.MainWindow;
                m_FloatWindow.Topmost = true;
            }
            
            // The lookup must return at least one signal, because the first entry is taken with no
            // count check.
            m_AvgCountSignal = signallist[0];
            m_AvgCountSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(AvgCountSignal_EventDataChanged);

            // For a stored run, or for online data while sampling, the window state is set at
            // once; online data outside sampling waits for the first data change.
            if (strRunSerialNumber != "OnLineRunSerialNumber" || m_MainController.IsSampling())
            {
                object objIsDataAquisition;
                m_AvgCountSignal.GetParamValue("Average_bHandData", null, out objIsDataAquisition);

                object objStoreType;
                m_AvgCountSignal.GetParamValue("Average_StoreType", null, out objStoreType);
                // The window is first shown only when Average_bHandData is true and
                // Average_StoreType is 1; ShowFloatWindowEx then shows or hides it by
                // Average_CanReBack.
                if ((bool)objIsDataAquisition && (int)objStoreType == 1)
                {
                    m_FloatWindow.Show();
                }

                ShowFloatWindowEx(m_AvgCountSignal);
            }
        }

        private void btnCancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_AvgCountSignal != null)
            {
                // Cancel sets Average_ReBack to true and reloads the last row's data with a reset.
                m_AvgCountSignal.SetParamValue("Average_ReBack", true);
                UpdateChartSignal(true);
                ShowFloatWindowEx(m_AvgCountSignal);
            }
        }

        private void btnAccept_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(m_AvgCountSignal != null)
            {
                m_AvgCountSignal.SetParamValue("Average_ReBack", false);
                // Each accept raises the block count; on every second accept (counts 2, 4, 6) the
                // last row's cursor is updated and the next data change adds a new row.
                m_ShearWaveDoubleModel.m_nBlockCount++;
                if(m_ShearWaveDoubleModel.m_nBlockCount % 2 == 0)
                {
                    UpdateChartCursor();
                    m_ShearWaveDoubleModel.m_bNeedAddRowChart = true;
                }                
                ShowFloatWindowEx(m_AvgCountSignal);
            }
        }
        
        /// <summary>
        /// 删除转换信号的结果数据产生的事件
        /// </summary>
        protected void DelTransAveSignalEvent()
        {
            if (m_AvgCountSignal != null)
                m_AvgCountSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(AvgCountSignal_EventDataChanged);

            m_AvgCountSignal = null; //GC
        }

        private void AvgCountSignal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            // Invoke blocks the signal's thread until the row work finishes on the UI thread,
            // while the window update below is queued with BeginInvoke and not awaited.
            Application.Current.Dispatcher.Invoke(new Action(()=>
                {
                    if(m_ShearWaveDoubleModel.m_bNeedAddRowChart)
                    {
                        AddRowChartView(m_ShearWaveDoubleModel.m_nDepth,false);
                        // Clearing the flag after the add yields one new row per pair of accepted
                        // blocks.
                        m_ShearWaveDoubleModel.m_bNeedAddRowChart = false;
                    }                   
                    UpdateChartSignal();
                }));
            m_FloatWindow.Dispatcher.BeginInvoke(new Action(()=>
                {
                    // Uses the signal carried by the event, not the cached field.
                    ShowFloatWindowEx(e.datachangesignal);
                }));           
        }

        private void ShowFloatWindowEx(Signal signal)
        {
            if (m_FloatWindow == null)
            {
                return;
            }

            if (CheckAvgCountButtonIsEnable(signal))
            {
                m_FloatWindow.SetButtonEnable(true);
            }
            else
            {
                m_FloatWindow.SetButtonEnable(false);
            }
        }

        public bool CheckAvgCountButtonIsEnable(Signal signal)
        {
            if (m_FloatWindow == null)
            {
                return false;
            }

            bool bIsShow = false;

            if (signal != null)
            {
                object objEnableReBack;
                // The parameter is cast straight to bool; a null signal leaves the result false,
                // which hides the window.
                signal.GetParamValue("Average_CanReBack", null, out objEnableReBack);
                if ((bool)objEnableReBack)
                {
                    bIsShow = true;
                }
                else
                {
                    bIsShow = false;
                }
            }
            return bIsShow;
        }

        private void UpdateChartSignal(bool needReset = false)
        {
			// At least one row must exist, since the last index is taken directly.
			RowChartView rowview = m_lstRowChartView[m_lstRowChartView.Count - 1];
			rowview.SetRealTimeSignalData(needReset);
        }

		private void UpdateChartCursor()
		{
			RowChartView rowview = m_lstRowChartView[m_lstRowChartView.Count - 1];
			rowview.UpdateChartCursor();
		}

        #endregion
		public void RefreshRowChartView()
		{
			// Rows without file data are collected first and removed after the loop, so the list
			// is not altered while it is being walked.
			List<RowChartView> lstRemoveRow = new List<RowChartView>();
			for (int i = 0; i < m_lstRowChartView.Count; i++)
			{
				RowChartView rowview = m_lstRowChartView[i];
				// Each row is refreshed from the chart info at its own index, which stays valid after earlier rows are removed.
				bool hasData = rowview.UpdateSignalDataFromFile(rowview.m_nIndex, m_ShearWaveDoubleModel.m_lstChartInfo[rowview.m_nIndex]);

				if (!hasData)
				{
					lstRemoveRow.Add(rowview);
				}
			}

			foreach (RowChartView row in lstRemoveRow)
			{
				gridRowChartView.Children.Remove(row);
                m_lstRowChartView.Remove(row);
                // Grid rows are removed from the front to keep the count equal to the number of
                // rows; the remaining children are renumbered below.
                gridRowChartView.RowDefinitions.RemoveAt(0);
			}

			for (int i = 0; i < m_lstRowChartView.Count; i++)
			{
				// Renumbers the remaining rows so each Grid.Row again equals its list position.
				m_lstRowChartView[i].SetValue(Grid.RowProperty, i);
			}

            // Removed rows are disposed only after they have left the grid and the list.
            lstRemoveRow.ForEach(F => { F.Dispose(); });
			lstRemoveRow.Clear();
			lstRemoveRow = null;
		}

		public void RefreshCursor()
		{
			// Every row updates its cursor, not only the last one.
			for (int i = 0; i < m_lstRowChartView.Count; i++)
			{
				RowChartView rowview = m_lstRowChartView[i];
				rowview.UpdateChartCursor();
			}
		}

    }
}
