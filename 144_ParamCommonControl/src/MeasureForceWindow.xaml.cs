/*
 * Builds a force-measurement window that lists spectrum signals in a point-editing grid and keeps
 * a measure-number control in step with that grid. SetParam must be called first: it stores the
 * signal source, project and analysis flag, fills the grid through InitUI, and only then hooks the
 * measure-number handler. Each listed signal's PropertyChanged is watched so that at least one
 * signal is never a modal reference. Dispose detaches the handlers and disposes the grid.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using ZalneBex;
using ObdeVio;
using FenbeVel;
using Microsoft.Win32;

namespace ParamCommonControl
{
    /// <summary>
    ///     力测量
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class MeasureForceWindow
    {
        #region 构造函数

        /// <summary>
        ///     初始化一个<see cref="MeasureForceWindow" />类的新实例。
        /// </summary>
        public MeasureForceWindow()
        {
            InitializeComponent();
        }

        #endregion 构造函数

        #region 成员

        /// <summary>
        /// Signal source used in online mode; in analysis mode the active run's lookup from
        /// m_IProject is used instead.
        /// </summary>
        private ILookupSignal m_OnlineQuery;
        private IProject m_IProject;
        private bool m_IsAnalysis;

        /// <summary>
        /// Same list instance handed to pointEditGrid, so changes made in the grid appear here as
        /// well.
        /// </summary>
        private List<SpectrumSignal> m_lstSpectrumSignal;

        #endregion 成员

        #region 函数

        public void SetParam(ILookupSignal onlineQuery, IProject iProject, bool isAnalysis)
        {
            // The handler is removed before InitUI writes dhMeasureNo.Value, so loading the first
            // signal's measure number does not push it back into the grid; removing first also
            // stops a second SetParam call from subscribing twice.
            RemoveEvent();
            this.m_OnlineQuery = onlineQuery;
            this.m_IProject = iProject;
            this.m_IsAnalysis = isAnalysis;

            InitUI();
            AddEvent();
        }

        private void RemoveEvent()
        {
            this.dhMeasureNo.ValueChanged -= dhMeasureNo_ValueChanged;
        }

        private void AddEvent()
        {
            this.dhMeasureNo.ValueChanged += dhMeasureNo_ValueChanged;
        }


        /// <summary>
        /// 获取分析数据关联信号
        /// </summary>
        /// <returns></returns>
        private ILookupSignal GetILookupSignal()
        {
            // Stays null in analysis mode when the project has no lookup for the active run.
            ILookupSignal sn = null;
            if (this.m_IsAnalysis)
            {
                ILookupSignal lk = this.m_IProject.GetRunLookupSignal(this.m_IProject.GetActiveRunInfo().RunSerialNumber);
                if (lk != null)
                {
                    sn = lk;
                }
            }
            else
            {
                sn = this.m_OnlineQuery;
            }

            return sn;
        }

        public void Dispose()
        {
            RemoveEvent();
            pointEditGrid.Dispose();

            if (this.m_lstSpectrumSignal != null && this.m_lstSpectrumSignal.Count > 0)
            {
                foreach (SpectrumSignal signal in this.m_lstSpectrumSignal)
                {
                    signal.PropertyChanged -= signal_PropertyChanged;
                }
            }
        }


        private void InitUI()
        {
            // The lookup chosen by GetILookupSignal decides which signals appear; the list is both
            // kept and bound to the grid.
            List<SpectrumSignal> lst = AlgoUtil.GetModelSpectrumSignal(GetILookupSignal(), false, true);

            this.m_lstSpectrumSignal = lst;

            this.pointEditGrid.InitDataGrid(lst);

            if (lst != null && lst.Count > 0)
            {
                foreach (SpectrumSignal signal in lst)
                {
                    signal.PropertyChanged += signal_PropertyChanged;
                }
            }
            if (lst.Count > 0)
            {
                // The control starts at the first signal's measure number, for example 3 when that
                // signal reports measure 3.
                this.dhMeasureNo.Value = lst.First().SelectedSignal.GetMeasureNo();
            }
        }

        /// <summary>
        /// Stops the user from marking every signal as a modal reference.
        /// </summary>
        private void signal_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SpectrumSignal signal = sender as SpectrumSignal;
            switch (e.PropertyName)
            {
                case "IsModalRef":
                    {
                        // Checked after the change, so the signal that was just set already
                        // counts.
                        bool isAllCheck = true;
                        if (this.m_lstSpectrumSignal != null && this.m_lstSpectrumSignal.Count > 0)
                        {
                            
                            foreach (SpectrumSignal item in this.m_lstSpectrumSignal)
                            {
                                if (item.IsModalRef == false)
                                {
                                    isAllCheck = false;
                                    break;
                                }
                            }
                        }
                        // For example, with three signals of which two are already references,
                        // ticking the third makes all three true, so the third is turned back off.
                        if (isAllCheck)
                        {
                            WpfUtil.WinMsgBox(5769, DHMsgBoxIcon.Information);
                            // Detaching while resetting keeps the IsModalRef setter from
                            // re-entering this handler.
                            signal.PropertyChanged -= signal_PropertyChanged;
                            signal.IsModalRef = false;
                            signal.PropertyChanged += signal_PropertyChanged;
                        }
                    }
                    break;
            }
        }

        private void btnIncrease_Click(object sender, RoutedEventArgs e)
        {
            this.pointEditGrid.IncreaseTestNo();
        }

        private void dhMeasureNo_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The control value is truncated to an int before the grid gets it.
            int measureNo = (int)this.dhMeasureNo.Value;
            this.pointEditGrid.SetMeasureNo(measureNo);
        }

        #endregion 函数
    }
}
