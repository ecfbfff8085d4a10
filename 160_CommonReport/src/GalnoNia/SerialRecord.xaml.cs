/*
 * Builds the serial-record report page and its export data. SetParam looks for the first type-38
 * signal that has a type-1 source and a type-39 output. It derives stat signals from that chain
 * and keeps the Rennelia stat, then passes it to the page-and-time setup control together with the
 * type-1 signals and their time stats. FillData recalculates both helpers over the preview's user
 * time range, has the setup control render bitmaps, and builds one feature row per selected
 * signal. SetParam must run before FillData, which reads the stored preview. Dispose releases the
 * setup control and both helpers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Algorithm;
using ExportDataPlugin;
using PreviewControl;
using System.Drawing;
using ObdeVio;

namespace CommonReport.GalnoNia
{
    /// <summary>
    /// 序列记录表单界面
    /// </summary>
    public partial class SerialRecord : UserControl, IReport
    {
        const int DigitalCount = 3;
        /// <summary>
        /// Preview stored by SetParam; FillData reads the instant index, user time range and
        /// yellow-line position from it.
        /// </summary>
        private DataPreview m_DataPreview;
        /// <summary>
        /// Builds stat signals from the type-38 chain in SetParam; FillData recalculates it before
        /// any data is read.
        /// </summary>
        private SignalHelper m_SignalHelper;
        /// <summary>
        /// Builds time stat signals from the type-1 signals; FillData also recalculates it.
        /// </summary>
        private TimeSignalHelper m_TimeSignalHelper;

        public SerialRecord()
        {
            InitializeComponent();
            m_SignalHelper = new SignalHelper();
            m_TimeSignalHelper = new TimeSignalHelper();
        }

        #region IUserControlPreview 成员

        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <param name="_IProject"></param>
        /// <param name="commonChart"></param>
        /// <param name="dataPreview"></param>
        public void SetParam(IProject _IProject, CommonChart commonChart, DataPreview dataPreview)
        {
            m_DataPreview = dataPreview;
            //临时方法
            //1.look if cal_rennelia signal exist ,if not create it
            List<int> lstSignalIDType = new List<int>() { 38 };
            List<Algorithm.Signal> tmpSignals = new List<Algorithm.Signal>();
            _IProject.FindActiveRunSignal(lstSignalIDType, ref tmpSignals);
            Algorithm.Signal statRenneliaSignal = null;

            // Only the first type-38 signal that has both a type-1 source and a type-39
            // destination is used; the break below stops after it even if no Rennelia stat was found.
            if (tmpSignals != null && tmpSignals.Count > 0)
            {
                foreach (var tmpSignal in tmpSignals)
                {
                    var lstBase = tmpSignal.GetSourceSignals();
                    if (lstBase == null || lstBase.Count == 0)
                    {
                        continue;
                    }
                    var timeSignal = lstBase.Where(s => s.GetSignalType() == 1).FirstOrDefault();
                    if (timeSignal == null)
                    {
                        continue;
                    }
                    var lstSignal = tmpSignal.GetDesSignals();
                    if (lstSignal == null || lstSignal.Count == 0)
                    {
                        continue;
                    }
                    var renneliaSignal = lstSignal.Where(s => s.GetSignalType() == 39).FirstOrDefault();
                    if (renneliaSignal == null)
                    {
                        continue;
                    }
                    // Stat signals are built from the chosen signal, its rennelia output and its time
                    // source.
                    m_SignalHelper.CreateSignals(new List<Signal>() { tmpSignal }, new List<Signal>() { renneliaSignal }, new List<Signal>() { timeSignal });
                    // Only the Rennelia-type stat is kept. If none exists, statRenneliaSignal
                    // stays null and the page gets only the type-1 signals and their time stats.
                    var lstStatSignal = m_SignalHelper.GetAllStatSignals();
                    foreach (var statSignal in lstStatSignal)
                    {
                        if ((FullCycleEnum)statSignal.m_StatType == FullCycleEnum.Rennelia)
                        {
                            statRenneliaSignal = statSignal;
                            break;
                        }
                    }
                    break;
                }
            }
            //2.get other signal

            lstSignalIDType.Clear();
            lstSignalIDType.Add(1); //波形信号
            List<Algorithm.Signal> lstSignal1 = new List<Algorithm.Signal>();
            // lstSignal1 holds only the raw type-1 signals; it is also the input for the time stat
            // helper below.
            _IProject.FindActiveRunSignal(lstSignalIDType, ref lstSignal1);
            List<Algorithm.Signal> lstSignal2 = new List<Algorithm.Signal>();
            // The rennelia stat signal, if there is one, goes first in the list handed to the page
            // setup.
            if (statRenneliaSignal != null)
                lstSignal2.Add(statRenneliaSignal);
            lstSignal2.AddRange(lstSignal1);

            // Time stats are appended after the raw signals, so the final order is the Rennelia
            // stat (if any), the type-1 signals, then the time stats.
            m_TimeSignalHelper.CreateStatSignals(lstSignal1);
            lstSignal2.AddRange(m_TimeSignalHelper.GetStatSignals());

            //3.pageAndTimeSetup初始化
            pageAndTimeSetup1.SetParam(lstSignal2, commonChart, dataPreview, GalnoNiaDefine.SerialRecordRootFolder);
        }

        /// <summary>
        /// 填充数据，导出数据;返回Excel中插图的序列(引用传递)
        /// </summary>
        /// <param name="param"></param>
        /// <returns>true</returns>
        public bool FillData(ExportUserSelTmpParam param)
        {
            // A fresh bitmap list replaces any earlier one, and FillBitmaps adds into it by
            // reference.
            param.m_lstSerialImage = new List<Bitmap>();
            param.m_UserStartTime = m_DataPreview.UserStartTime;
            param.m_UserEndTime = m_DataPreview.UserEndTime;
            // Both helpers are recalculated for the current instant index and user range before
            // rendering, so the stat signals match the exported range.
            m_SignalHelper.ReCal(m_DataPreview.GetIntantIndex(), param.m_UserStartTime, param.m_UserEndTime, XDataType.Time);
            m_TimeSignalHelper.ReCal(m_DataPreview.GetIntantIndex(), param.m_UserStartTime, param.m_UserEndTime);
            // The ID types 5, 0, 1 and 2 are handed unchanged to FillBitmaps.
            var lstIDType = new List<int>();
            lstIDType.Add(5);
            lstIDType.Add(0);
            lstIDType.Add(1);
            lstIDType.Add(2);
            PreviewInfo previewInfo = new PreviewInfo();
            previewInfo.InstantIndex = m_DataPreview.GetIntantIndex();
            previewInfo.StartTime = param.m_UserStartTime;
            previewInfo.EndTime = param.m_UserEndTime;
            previewInfo.YellowLinePos = m_DataPreview.GetYellowLinePos();
            pageAndTimeSetup1.FillBitmaps(ref param.m_lstSerialImage, previewInfo, previewInfo.StartTime, previewInfo.EndTime, lstIDType);

            // The feature table is built from the signals currently selected in the setup control,
            // not from every signal passed in SetParam.
            FillFeatureResult(param, m_DataPreview.GetIntantIndex(), previewInfo.StartTime, previewInfo.EndTime, previewInfo.YellowLinePos);
            return true;
        }

        /// <summary>
        /// Sets a new, empty table on param before checking the selection, so an export with no
        /// selected signals carries an empty table rather than an old one. Each selected signal's
        /// data is fetched over the given range at the yellow-line position and summarised by the
        /// overload below.
        /// </summary>
        private void FillFeatureResult(ExportUserSelTmpParam param, int instantIndex,  double startTime, double endTime, double yellowPos)
        {
            List<List<string>> paramList = new List<List<string>>();
            param.m_lstSerialFeatureResult = paramList;
            List<Signal> lstSignal = pageAndTimeSetup1.GetSelectSignals();
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }
            double[] yData = null;
            double[] xData = null;
            // yData and xData are overwritten by each GetData call, and only yData is used.
            foreach (var signal in lstSignal)
            {
                ExportDataProvider.GetData(signal, instantIndex, yellowPos, startTime, endTime, out yData, out xData);
                FillFeatureResult(ref paramList, yData, signal.GetName(), signal.GetUnit());
            }

        }

        /// <summary>
        /// Adds one row per signal: the name, the value just before the peak, the peak, the value
        /// just after the peak, and the unit, with values rounded to 3 decimals. Empty data, or a
        /// max index of -1, adds no row. Example: yData {1, 4.12345, 2} has its max at index 1 and
        /// gives [name, "1", "4.123", "2", unit]. A peak at index 0 gives "0" as the value before,
        /// and a peak at the last index gives "0" as the value after.
        /// </summary>
        private void FillFeatureResult(ref List<List<string>> lstFeatureResult, double[] yData, string signalName, string signalUnit)
        {
            if (yData == null || yData.Length == 0)
            {
                return;
            }
            double max;
            int maxIndex = yData.GetMax(out max);
            if (maxIndex == -1)
            {
                return;
            }
            List<string> tmplist = new List<string>();
            lstFeatureResult.Add(tmplist);
            tmplist.Add(signalName);
            //if statement is to avoid index <0 or index >max count
            string preValue = "0";
            if (maxIndex != 0)
            {
                double preV = ExtFun.Round(yData[maxIndex - 1], 3);
                preValue = preV.ToString();
            }
            tmplist.Add(preValue);

            tmplist.Add(ExtFun.Round(max, 3).ToString());

            string currentValue = "0";
            if (maxIndex != yData.Length - 1)
            {
                currentValue = ExtFun.Round(yData[maxIndex + 1], 3).ToString();
            }

            tmplist.Add(currentValue);
            tmplist.Add(signalUnit);

        }

        /// <summary>
        /// 反注册。
        /// </summary>
        public void Dispose()
        {
            // Disposes the setup control first, then the time helper, then the signal helper.
            pageAndTimeSetup1.Dispose();
            m_TimeSignalHelper.Dispose();
            m_SignalHelper.Dispose();
        }
        /// <summary>
        /// 返回界面。
        /// </summary>
        /// <returns></returns>
        public UserControl GetUserControl()
        {
            return this;
        }
        #endregion
    }
}
