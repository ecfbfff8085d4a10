/*
 * Builds the cycle-record part of a report. It pairs each active rotate-speed input with its
 * speed-type output and time-type source, and hands these signals to a SignalHelper. On export it
 * recalculates over the preview's user time range, renders the chart pages into bitmaps and turns
 * the order results into text tables. SetParam must run before FillData, because FillData reads
 * the DataPreview stored there. The x-axis combo box decides both the unit passed to the helper
 * and the x data type used in recalculation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Algorithm;
using ZalneBex;
using ExportDataPlugin;
using PreviewControl;

namespace CommonReport.GalnoNia
{
    /// <summary>
    /// CycleRecord.xaml 的交互逻辑
    /// </summary>
    public partial class CycleRecord: IReport
    {
        /// <summary>
        /// With 7, a signal with 16 results is split across tables holding 7, 7 and 2 of its
        /// results.
        /// </summary>
        private const int MaxRecordCount = 7;//每个表的记录条数

        private DataPreview m_DataPreview;
        /// <summary>
        /// Created once in the constructor and released in Dispose, so it lives as long as the view
        /// and is reused across SetParam calls.
        /// </summary>
        private SignalHelper m_SignalHelper;

        public CycleRecord()
        {
            InitializeComponent();
            m_SignalHelper=new SignalHelper();
        }

        public void SetParam(IProject _IProject, CommonChart commonChart, DataPreview dataPreview)
        {
            // Detaching first keeps repeated SetParam calls from attaching the selection handler
            // twice, since AddEvent runs again at the end.
            RemoveEvent();
            m_DataPreview = dataPreview;
            var lstInputType = new List<int> { SIGNAL_TYPE.SIGNAL_TYPE_ORIGIN_ROTATE_SPEED_VALUE };
            List<Signal> lstActiveRunSignal = new List<Signal>();
            _IProject.FindActiveRunSignal(lstInputType,ref lstActiveRunSignal, true,false);

            List<Signal> lstOutPutSignals=new List<Signal>();
            List<Signal> lstSourceSignals=new List<Signal>();
            foreach (var activeRunSignal in lstActiveRunSignal)
            {//通过输入估算信号，确定输出估算信号与置0信号
                var lstDesSignals = activeRunSignal.GetDesSignals();
                if (lstDesSignals == null || lstDesSignals.Count == 0) continue;
                // An active signal without a speed-type destination is skipped and adds nothing to
                // either list.
                var desSignal = lstDesSignals.Where(s => s.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_SPEED).FirstOrDefault();
                if (desSignal==null) continue;
                var lstSrcSignals = activeRunSignal.GetSourceSignals();
                if (lstSrcSignals == null || lstSrcSignals.Count == 0) continue;
                // Only the first time-type source is taken, and it is added together with the
                // destination, so both lists stay index-aligned.
                var srcSignal = lstSrcSignals.Where(s => s.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TIME).FirstOrDefault();
                lstOutPutSignals.Add(desSignal);
                lstSourceSignals.Add(srcSignal);
            }

            // Helper signals are created only when every active signal produced an output; for
            // example, 3 active signals with 2 outputs create none.
            if (lstActiveRunSignal.Count == lstOutPutSignals.Count && lstActiveRunSignal.Count>0)
            {//保证同时有输出信号与置零信号
                m_SignalHelper.CreateSignals(lstActiveRunSignal,lstOutPutSignals,lstSourceSignals);
            }

            {
                // The page setup is configured even when no helper signals were created in this
                // call, using whatever stat signals the helper reports.
                var lstSignals= m_SignalHelper.GetAllStatSignals().ConvertAll(F => (Signal)F);//里面的Signal无意义，只是用于生成ImageProvider的信号个数
                pageAndTimeSetup1.SetParam(lstSignals,commonChart,dataPreview,GalnoNiaDefine.CycleRecordRootFolder);
                AddEvent();
            }
 
        }

        private void AddEvent()
        {
            comboXDataType.SelectionChanged += comboXDataType_SelectionChanged;
        }

        void comboXDataType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Rotation-speed x data gives the unit rpm, and every other choice gives seconds.
            XDataType xdataType = GetXDataType();
            string xUnit = "";
            if (xdataType == XDataType.RenneliaValue)
                xUnit = "rpm";
            else
                xUnit = "s";
            m_SignalHelper.SetXUnit(xUnit);
        }

        private void RemoveEvent()
        {
            comboXDataType.SelectionChanged -= comboXDataType_SelectionChanged;
        }


        private XDataType GetXDataType()
        {
            // No selection (-1) falls back to Time; otherwise the index is cast directly, so the
            // combo items must stay in the same order as the XDataType values.
            var nIndex = comboXDataType.SelectedIndex;
            XDataType xdataType;
            if (nIndex == -1)
                xdataType = XDataType.Time;
            else
                xdataType = (XDataType)nIndex;
            return xdataType;
        }

        #region IReport 成员
        public bool FillData(ExportUserSelTmpParam param)
        {
            // A fresh list on each export keeps images from an earlier call out of this one.
            param.m_lstCycleImage = new List<Bitmap>();

            // The user range is copied into param first, because the recalculation and the preview
            // description below both read it from there.
            param.m_UserStartTime = m_DataPreview.UserStartTime;
            param.m_UserEndTime = m_DataPreview.UserEndTime;

            //取选取信号行对应的结果
            m_SignalHelper.ReCal(m_DataPreview.GetIntantIndex(),param.m_UserStartTime, param.m_UserEndTime, GetXDataType());

            // Describes the current preview state (instant index, range and yellow line) for
            // drawing the pages.
            var PreviewInfo = new PreviewInfo();
            PreviewInfo.InstantIndex = m_DataPreview.GetIntantIndex();
            PreviewInfo.StartTime = param.m_UserStartTime;
            PreviewInfo.EndTime = param.m_UserEndTime;
            PreviewInfo.YellowLinePos = m_DataPreview.GetYellowLinePos();

            double xPosition;
            // On a time axis the x position is the end of the user range; otherwise the fixed
            // value 3000 is used.
            if (GetXDataType() == XDataType.Time)
                xPosition = PreviewInfo.EndTime;
            else
            {
                xPosition = 3000d;
            }

            // Bitmaps are added to param.m_lstCycleImage, and an empty list is passed as the last
            // argument.
            pageAndTimeSetup1.FillBitmaps(ref param.m_lstCycleImage, PreviewInfo, PreviewInfo.StartTime,
                xPosition,new List<int>());
            // Tables are built after ReCal so they use the same range as the images; FillData
            // returns true on every path.
            FillRecords(param);
            return true;
        }

        private void FillRecords(ExportUserSelTmpParam param)
        {
            var lst=new List<List<List<string>>>();
            // The list is attached to param before any check, so with no order data the export
            // gets an empty table list.
            param.m_TableRecords = lst;
            var allOrderSignalDatas = m_SignalHelper.GetAllOrderSignalDatas();
            if (allOrderSignalDatas == null || allOrderSignalDatas.Count == 0)
            {
                return;
            }
            var lstLst=new List<List<List<BodeResult>>>();
            // nCount ends up as the group count of the last signal whose result list is non-empty,
            // and it sets how many tables are built below.
            var nCount = 0;
            for (int i = 0; i < allOrderSignalDatas.Count; i++)
            {
                var allOrderSignalData = allOrderSignalDatas[i];
                var lstBodeResult = allOrderSignalData.m_lstResult;
                var lstInput = new List<List<BodeResult>>();
                // An entry is added for every signal, even an empty one, so lstLst stays
                // index-aligned with allOrderSignalDatas.
                lstLst.Add(lstInput);
                if (lstBodeResult == null || lstBodeResult.Count == 0)
                {
                    continue;
                }
                //以每MaxRecordCount条指标为一组
                BodeResult m_sBodeResult;
                List<BodeResult> m_sCurrentGroup = new List<BodeResult>();
                int m = 0;
                nCount = 0;
                while (m < lstBodeResult.Count)
                {
                    for (int i2 = m; i2 < m + MaxRecordCount; i2++)
                    {
                        // Stopping at the list end means the last group can be shorter than
                        // MaxRecordCount.
                        if (lstBodeResult.Count <= i2) break;
                        m_sBodeResult = lstBodeResult[i2];
                        m_sCurrentGroup.Add(m_sBodeResult);
                    }
                    lstInput.Add(m_sCurrentGroup);
                    nCount++;
                    //准备下一组数据
                    m += MaxRecordCount;
                    m_sCurrentGroup = new List<BodeResult>();
                }
            }
            // Every signal is indexed with the same i1. A signal with fewer than nCount groups
            // gets an empty group for the missing tables.
            for (var i1 = 0; i1 < nCount; i1++)
            {
                var lstInput1 = new List<List<string>>();
                lst.Add(lstInput1);
                for (var i = 0; i < allOrderSignalDatas.Count; i++)
                {
                    var allOrderSignalData = allOrderSignalDatas[i];
                    var lstCurrent = lstLst[i];
                    // A signal with fewer groups than table i1 gets an empty group, so its row
                    // holds only the name.
                    var lstCurrentGroup = i1 < lstCurrent.Count ? lstCurrent[i1] : new List<BodeResult>();
                    // Only the first signal's group supplies the header row: a translated caption
                    // followed by each result's timestamp.
                    if (i == 0)
                    {
                        var lstTimes = new List<string>();
                        lstTimes.Add(ObdeVio.MultiLanguage.GetText(30867));
                        lstInput1.Add(lstTimes);
                        foreach (BodeResult sBodeResult in lstCurrentGroup)
                        {
                            lstTimes.Add(sBodeResult.m_DateTime.ToString());
                        }
                    }
                    {//信号的一行
                        var lstInput = new List<string>();
                        lstInput1.Add(lstInput);
                        // Each signal row starts with the name of its m_TimeSignal, followed by
                        // one cell per result in the group.
                        lstInput.Add(allOrderSignalData.m_TimeSignal.GetName());
                        foreach (BodeResult sBodeResult in lstCurrentGroup)
                        {
                            var s1 = "";
                            // The cell text joins m_TopValueX1, m_FuZhiX1 and m_XiangWeiX1 as
                            // a/b∠c, each passed through ExtFun.Round with 3 digits.
                            s1 += (ObdeVio.ExtFun.Round(sBodeResult.m_TopValueX1, 3)).ToString();
                            s1 += "/";
                            s1 += (ObdeVio.ExtFun.Round(sBodeResult.m_FuZhiX1, 3)).ToString();
                            s1 += "∠";
                            s1 += (ObdeVio.ExtFun.Round(sBodeResult.m_XiangWeiX1,3)).ToString();
                            lstInput.Add(s1);
                        }
                    }
                }
            }
        }
        #endregion
        public void Dispose()
        {
            // Releases the page setup and the helper, and detaches the combo handler.
            pageAndTimeSetup1.Dispose();
            m_SignalHelper.Dispose();
            RemoveEvent();
        }

        public System.Windows.Controls.UserControl GetUserControl()
        {
            return this;
        }
    }
}
