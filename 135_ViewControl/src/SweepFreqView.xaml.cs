/*
 * Plots a timed MIF sweep: a DispatcherTimer started from the status button polls the shared
 * model's ProcessMIF and draws the summed curve and the current group's curve on two charts. The
 * status button starts and ends a run, caps the tick rate, and ends the run by itself once the
 * summed tick time passes the model's SecLimited. Loading the view creates the two chart signals
 * once and keeps their block size and sample frequency matched to the model. The last result can
 * be exported as text or Excel files, one per curve.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Algorithm;
using AnalysisInterface;

namespace ViewControl
{
    /// <summary>
    /// Interaction logic for SweepFreqView.xaml
    /// </summary>
    public partial class SweepFreqView : UserControl, IDisposable
    {
        /// <summary>
        /// Cap on ticks per second: on each start, intervals shorter than 250 ms (1000 / 4) are
        /// raised to 250 ms.
        /// </summary>
        private const double maxFPS = 4;//最大刷新频率
        /// <summary>
        /// Latest non-null ProcessMIF result; export does nothing while it is still null.
        /// </summary>
        private MIFData dataMIF;
        private NormalModesModel nmm;
        private System.Windows.Threading.DispatcherTimer timer;
        Algorithm.Signal mifSignal;
        Algorithm.Signal sumSignal;
        
        /// <summary>
        /// Counts start presses; from the second start on, the warning dialog must be confirmed.
        /// </summary>
        private int operateCount;
        /// <summary>
        /// Sum of nominal tick intervals since the last start, not measured wall-clock time.
        /// </summary>
        private double secRunning;

        private void OnTimer(object sender, EventArgs e)
        {

            MIFData tmp = nmm.ProcessMIF();
            // A null result skips the whole tick, including the running-time count.
            if (tmp == null)
                return;
            dataMIF = tmp;
            // Only the first GetMaxScreenSize points are drawn; the result arrays must hold at
            // least that many, or Array.Copy throws.
            int maxBlockSize = nmm.GetMaxScreenSize();
            double[] xData = new double[maxBlockSize];
            double[] yData = new double[maxBlockSize];
            Array.Copy(dataMIF.xData, xData, maxBlockSize);
            Array.Copy(dataMIF.SumMIF, yData, maxBlockSize);
            RenderMIF(xData, yData, wfSumControl);

            // Only the model's current group is drawn; if that key is missing, the group chart
            // keeps its previous curve.
            if (dataMIF.MIFGroups.ContainsKey(nmm.CurrentGroup))
            {
                double[] yvv = dataMIF.MIFGroups[nmm.CurrentGroup];
                Array.Copy(yvv, yData, maxBlockSize);
                RenderMIF(xData, yData, wfMifControl);
            }
            //计算运行时间，超出限制则停止
            secRunning += timer.Interval.TotalSeconds;
            if (secRunning > nmm.SecLimited)
            {
                Button_Click_Status(null, null);
            }
        }

        public void OnStyleChanged(Display.StyleParamter sp)
        {
            if (sp != null)
            {
                this.wfSumControl.GetChat().SetStyleParam(sp);
                this.wfMifControl.GetChat().SetStyleParam(sp);
            }
        }
        
        public SweepFreqView(NormalModesModel model)
        {
            InitializeComponent();

            nmm = model;
            this.Unloaded += new RoutedEventHandler(SweepFreqView_Unloaded);
            wfSumControl.InitChat(null);
            wfMifControl.InitChat(null);

            // The timer starts only from the status button; on each start, this 500 ms is replaced
            // by the model's interval.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(500);
            timer.Tick += new EventHandler(OnTimer);
        }

        void SweepFreqView_Unloaded(object sender, RoutedEventArgs e)
        {
           // Detaches from the first input signal, which is where UserControl_Loaded attached.
           if (nmm.InputSpectrumSignals!=null && nmm.InputSpectrumSignals.Count > 0)
               nmm.InputSpectrumSignals[0].SelectedSignal.EventSampleFreqChanged -= SelectedSignal_EventSampleFreqChanged;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            nmm.InitMIF(true);
            // Chart signals are created only on the first load that has inputs; otherwise,
            // including later loads, the block-size and sample-frequency handlers run, and neither
            // reads its null arguments.
            if (nmm.InputSpectrumSignals != null && nmm.InputSpectrumSignals.Count > 0
                && sumSignal == null)
            {
                sumSignal = NomalHelper.InitControlAndSignal(wfSumControl, nmm.InputSpectrumSignals[0].SelectedSignal,
                                                             "SUM", nmm.ProcessDataLength, 0, 1);
                mifSignal = NomalHelper.InitControlAndSignal(wfMifControl, nmm.InputSpectrumSignals[0].SelectedSignal,
                                                             "MIF", nmm.ProcessDataLength, 0, 1);
            }
            else
            {

                ComboBox_SelectionChanged(null, null);
                SelectedSignal_EventSampleFreqChanged(null, null);
            }

            //在整个分析过程中若改变块长或采样频率，需要重设相关参数
            if (nmm.InputSpectrumSignals != null && nmm.InputSpectrumSignals.Count > 0)
            {
                // Removing before adding keeps a single subscription however many times the view
                // is loaded.
                nmm.InputSpectrumSignals[0].SelectedSignal.EventSampleFreqChanged -= SelectedSignal_EventSampleFreqChanged;
                nmm.InputSpectrumSignals[0].SelectedSignal.EventSampleFreqChanged += SelectedSignal_EventSampleFreqChanged;
            }
          
        }

        private void Button_Click_Status(object sender, RoutedEventArgs e)
        {
            // The branch for a false MIFEnable prepares a run: it counts the press, checks the
            // dialog, initialises MIF and resets the running time.
            if (!nmm.MIFEnable)
            {
                operateCount++;
#region 启动警告？
                if (operateCount > 1)
                {
                    // Cancelling the dialog returns before the timer or the status is touched.
                    if (true != FenbeVel.DHMsgBox.ShowDialog(4938, FenbeVel.DHMsgBoxIcon.Warning, false))
                        return;
                }
#endregion
            }
            // The timer is stopped before the interval or status changes, and it is started again
            // at the end.
            timer.Stop();

            if (!nmm.MIFEnable)
            {
                // If InitMIF fails, the handler returns with the timer stopped and the status
                // unchanged.
                if (!(nmm.InitMIF(false)))
                {
                    return;
                }
                double milliseconds = nmm.Interval;
                //计算块长过小时，计时器的刷新时间有限制
                if ((1000 / milliseconds) > maxFPS)
                {
                    milliseconds = 1000 / maxFPS;
                }
                timer.Interval = TimeSpan.FromMilliseconds(milliseconds); 
                

                secRunning = 0;
            }
			
            nmm.ChangeMIFStatus();
            timer.Start();
        }

        private void Button_Click_Export(object sender, RoutedEventArgs e)
        {
            if (dataMIF == null)
                return;
            FenbeVel.WpfUtil.ExportToTxtXls(SaveToTxt, SaveToExcel);
        }

        private void SaveToTxt(string fileName)
        {
            // Writes one file for the sum and one per group; yData is reused because each file is
            // fully written before the next copy.
            int maxPointSize = nmm.GetMaxScreenSize();
            
            double[] xData = new double[maxPointSize];
            double[] yData = new double[maxPointSize];
            Array.Copy(dataMIF.xData, xData, maxPointSize);
            Array.Copy(dataMIF.SumMIF, yData, maxPointSize);
            Save2Txt(fileName, "_MIF_Sum", xData, yData);
            foreach (KeyValuePair<int, double[]> item in dataMIF.MIFGroups)
            {
                Array.Copy(item.Value, yData, maxPointSize);
                Save2Txt(fileName, string.Format("_MIF_{0}", item.Key), xData, yData);
            }
        }

        private void Save2Txt(string fileName, string suffix, double[] xData, double[] yData)
        {
            string ext = System.IO.Path.GetExtension(fileName);
            // The suffix goes before the extension, so run.txt with _MIF_3 becomes run_MIF_3.txt.
            fileName = fileName.Replace(ext, suffix + ext);
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, false))
            {
                for (int i = 0; i < xData.Length; i++)
                {
                    // X is left-aligned in ten characters, then a tab, then Y; Save2Excel splits
                    // on that tab and trims the padding.
                    sw.Write("{0,-10}\t{1}", xData[i], yData[i]);
                    sw.WriteLine();
                }
                sw.Flush();
            }
        }
       
        /// <summary>
        /// 保存到Excel
        /// </summary>
        /// <param name="fileName"></param>
        private void SaveToExcel(string fileName)
        {
            int maxPointSize = nmm.GetMaxScreenSize();

            double[] xData = new double[maxPointSize];
            double[] yData = new double[maxPointSize];
            Array.Copy(dataMIF.xData, xData, maxPointSize);
            Array.Copy(dataMIF.SumMIF, yData, maxPointSize);
            Save2Excel(fileName, "_MIF_Sum", xData, yData);
            foreach (KeyValuePair<int, double[]> item in dataMIF.MIFGroups)
            {
                Array.Copy(item.Value, yData, maxPointSize);
                Save2Excel(fileName, string.Format("_MIF_{0}", item.Key), xData, yData);
            }
        }

        private void Save2Excel(string fileName, string suffix, double[] xData, double[] yData)
        {
            // The data goes through a temporary text file under a fresh GUID name, which is
            // deleted after the export.
            string textName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".txt");

            string strline = "";
            // An empty suffix leaves the temporary name unchanged.
            Save2Txt(textName, "", xData, yData);


            //excel
            int wholeRow = 1;
            int wholeCol = 0;
            int insertRow = xData.Length + 1;
            int insertCol = 2;
            int[] Frowcol = new int[] { };
            object[,] arr = new object[insertRow, insertCol];
            System.IO.StreamReader sr = new System.IO.StreamReader(textName);
            try
            {
                strline = sr.ReadLine();
                while (strline != null)
                {
                    string[] str = strline.Split('\t');
                    wholeCol = 0;
                    foreach (string strColumn in str)
                    {
                        arr[wholeRow, wholeCol++] = strColumn.Trim();
                    }
                    str = null;
                    wholeRow++;
                    strline = sr.ReadLine();
                }
            }
            finally { sr.Dispose(); }

            string ext = System.IO.Path.GetExtension(fileName);
            fileName = fileName.Replace(ext, suffix + ext);
            MSOffice.MSExcel.DataGridExport(fileName, insertRow, insertCol, arr, Frowcol);
            arr = null;
            Frowcol = null;

            System.IO.File.Delete(textName);
        }

        private void RenderMIF(double[] x, double[] y, PreviewControl.CommonPreview chart)
        {
            // Any chart other than wfMifControl is fed to the sum signal.
            if (chart == wfMifControl)
            {
                NomalHelper.FillData(mifSignal, ObdeVio.ExtFun.ToSingle(x), ObdeVio.ExtFun.ToSingle(y));
            }
            else
                NomalHelper.FillData(sumSignal, ObdeVio.ExtFun.ToSingle(x), ObdeVio.ExtFun.ToSingle(y));
        }

        void SelectedSignal_EventSampleFreqChanged(object sender, Algorithm.SignalEventArgs e)
        {
            // The event comes from the first input signal, but the check uses the first output
            // signal's rate; both chart signals take that rate and are reset, and both charts are
            // sent command 138.
            if (sumSignal != null && mifSignal != null && nmm.OutputSpectrumSignals != null && nmm.OutputSpectrumSignals.Count > 0 &&
                sumSignal.GetSampleFreq() != nmm.OutputSpectrumSignals[0].SelectedSignal.GetSampleFreq())
            {
                sumSignal.SetSampleFreq(nmm.OutputSpectrumSignals[0].SelectedSignal.GetSampleFreq(), 1);
                mifSignal.SetSampleFreq(nmm.OutputSpectrumSignals[0].SelectedSignal.GetSampleFreq(), 1);
                sumSignal.Reset();
                mifSignal.Reset();
                ExtFun.SendCmd(wfMifControl.GetChat(), 138, null, null);
                ExtFun.SendCmd(wfSumControl.GetChat(), 138, null, null);
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each signal is updated only when its block size differs from ProcessDataLength; it
            // is then reset and its chart is sent command 138.
            if (sumSignal != null && nmm.ProcessDataLength != sumSignal.GetAnalysisBlockSize())
            {
                sumSignal.SetAnalysisBlockSize(nmm.ProcessDataLength);
                sumSignal.Reset();
                ExtFun.SendCmd(wfSumControl.GetChat(), 138, null, null);
            }


            if (mifSignal != null && nmm.ProcessDataLength != mifSignal.GetAnalysisBlockSize())
            {
                mifSignal.SetAnalysisBlockSize(nmm.ProcessDataLength);
                mifSignal.Reset();
                ExtFun.SendCmd(wfMifControl.GetChat(), 138, null, null);
            }

        }

        //是否运行相关
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // A run that is still enabled at unload is switched through the status handler.
            if (nmm.MIFEnable)
            {
                Button_Click_Status(null, null);
            }
        }

        public void Dispose()
        {
            // Called from MainPanel.CloseChat; closes wfSumControl and then disposes host1, then
            // does the same for wfMifControl and host2.
            wfSumControl.CloseChat();
            host1.Dispose();
            wfMifControl.CloseChat();
            host2.Dispose();
        }
    }
}
