/*
 * Shows the result step of the sound-statistics wizard: a data grid bound to a result collection
 * handed in by its creator, and a chart view initialised with signals grouped by centre frequency.
 * CalResult checks the chart's error message and confirms any overwrite, then asks the chart for
 * statistics. It refills the shared collection in place, so the creator sees the same rows. The
 * export button writes that collection to an Excel workbook and then offers to open the file.
 * Dispose unhooks the button and disposes the chart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using Algorithm;
using MSOffice;
using ObdeVio;
using FenbeVel;
using Microsoft.Win32;

namespace ViewControl
{
    /// <summary>
    /// CalView.xaml 的交互逻辑
    /// </summary>
    public partial class CalView : BaseView
    {
        /// <summary>
        /// This is the same instance as the grid's ItemsSource and the caller's collection. It is
        /// cleared and refilled in place and never replaced, so the binding keeps showing it.
        /// </summary>
        private ObservableCollection<WpfResult> m_WpfResults;

        #region 构造函数
        public CalView(Dictionary<double, List<Signal>> dicFreqSignals, ObservableCollection<WpfResult> lstResult)
        {
            InitializeComponent();

            m_WpfResults = lstResult;
            dataGrid.ItemsSource = lstResult;
            m_ChartView.Init(dicFreqSignals);
            AddEvent();
        }

        /// <summary>
        /// This is empty: SoundStatMgr calls Init on every step change, and this view needs nothing
        /// beyond its constructor.
        /// </summary>
        public override void Init()
        {
        }

        #endregion

        #region 属性
        public override StepType StepType
        {
            get { return StepType.Cal; }
        }
        #endregion

        #region 方法

        #region 外部方法
        public override void SetStyleParamter(Display.StyleParamter param)
        {
            m_ChartView.SetStyleParamter(param);
        }

        public override void Dispose()
        {
            RemoveEvent();
            m_ChartView.Dispose();
        }
        #endregion

        #region my method

        #region events

        private void AddEvent()
        {
            btnPutOut.Click += new RoutedEventHandler(btnPutOut_Click);
        }

        private void RemoveEvent()
        {
            // A new delegate for the same method on the same instance compares equal, so this
            // removes the handler that AddEvent added.
            btnPutOut.Click -= new RoutedEventHandler(btnPutOut_Click);
        }

        private void btnPutOut_Click(object sender, RoutedEventArgs e)
        {
            SaveReport();
        }
        #endregion

        #region private

        private void SaveReport()
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.OverwritePrompt = false;
            dialog.Filter = MultiLanguage.GetText(36215);
            dialog.Title = MultiLanguage.GetText(4030);
            string desktopStr = ValteRio.Desktop;
            if (!string.IsNullOrEmpty(desktopStr) && desktopStr.Trim() != "")
            {
                dialog.InitialDirectory = desktopStr;
            }

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // This is set only after Save returns. Any exception from the Excel calls is
                // discarded, which leaves it false so ShowTip reports an error, and Close runs in
                // finally either way.
                bool isSuccess = false;
                // The path that CheckFilePath returns, not the raw dialog file name, is both the
                // save target and the name passed to ShowTip.
                string str = Utility.CheckFilePath(dialog.FilterIndex, dialog.Filter, dialog.FileName);
                try
                {
                    MSExcel.Create(false);


                    MSExcel.SetCellValue(1, 1, MultiLanguage.GetText(36115));
                    MSExcel.SetCellValue(1, 2, MultiLanguage.GetText(36116));
                    MSExcel.SetCellValue(1, 3, MultiLanguage.GetText(36117));

                    // Row 1 holds the three headings, so result i goes to row i + 2: the first
                    // result lands on row 2 and the tenth on row 11.
                    for (int i = 0; i < m_WpfResults.Count; i++)
                    {
                        WpfResult result = m_WpfResults[i];
                        MSExcel.SetCellValue(i + 2, 1, result.Id);
                        MSExcel.SetCellValue(i + 2, 2, result.CenterFreq);
                        MSExcel.SetCellValue(i + 2, 3, result.SoundTime);
                    }


                    MSExcel.Save(str, true);
                    isSuccess = true;
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    MSExcel.Close();
                }
                ShowTip(str, isSuccess);
            }
        }

        static private void ShowTip(string fileName, bool isSuccess)
        {
            // An empty path shows no message at all.
            if (!string.IsNullOrEmpty(fileName))
            {
                if (isSuccess)
                {
                    // Only a true answer opens the saved file, through Process.Start, which hands
                    // it to the shell.
                    if (DHMsgBox.Show(3711, DHMsgBoxIcon.Information, null, false, 9) == true)
                    {
                        System.Diagnostics.Process.Start(fileName);
                    }
                }
                else
                {
                    DHMsgBox.Show(19411, DHMsgBoxIcon.Error, null, false, 9);
                }
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// If the chart reports an error, a message box shows it and nothing changes. If rows
        /// already exist, a No answer keeps them untouched. Otherwise the rows are cleared and
        /// rebuilt with Ids counting from 1, so three statistics become rows 1, 2 and 3.
        /// </summary>
        public void CalResult()
        {
            string errorMsg = m_ChartView.GetErrorMessage();

            if (!string.IsNullOrEmpty(errorMsg))
            {
                System.Windows.MessageBox.Show(errorMsg, MultiLanguage.GetText(1763), MessageBoxButton.OK);
                return;
            }

            if (m_WpfResults.Count > 0)
            {
                if (System.Windows.MessageBox.Show(MultiLanguage.GetText(36123), MultiLanguage.GetText(21028), MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }
            }

            m_WpfResults.Clear();

            List<SoundStatResult> lstResults = m_ChartView.CalResult();
            for (int i = 0; i < lstResults.Count; i++)
            {
                WpfResult result = new WpfResult(i + 1, lstResults[i]);
                m_WpfResults.Add(result);
            }
        }
        #endregion
    }
}
