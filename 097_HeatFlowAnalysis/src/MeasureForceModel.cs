/*
 * Keeps the selected signals and test runs for a measurement table and builds one WpfDataInfo row
 * per selected signal, with one cell per selected run. Each cell is the difference between the
 * signal's average over a second time window and its average over a first window. The row
 * statistics across runs are then computed and can be exported to Excel. Selection changes raise
 * EventSelectLineChanged with the matching signals from each run, and BuildTable raises
 * EventRefreshTable. The usual order is to set signals and runs, call BuildTable, call GetData
 * with the window times, then call SaveResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Algorithm;
using Display;
using PreviewControl;

namespace HeatFlowAnalysis
{
    public class MeasureForceModel
    {
        /// <summary>
        /// This is the largest number of samples read in one call, 1048576 (2^20), when averaging a
        /// window.
        /// </summary>
        protected const int DataCountEachTime = 1048576;
        public List<SignalInfo> m_lstSelSignal;
        public List<RunInfo> m_lstSelRun;
        public string m_strRunSerialNumber;
        public IProject m_project;
        /// <summary>
        /// GetData sets these four window bounds so that each start is not greater than its end.
        /// </summary>
        public double m_dFirstStartTime;
        public double m_dFirstEndTime;
        public double m_dSecondStartTime;
        public double m_dSecondEndTime;
        private Display.CURSOR m_CURSOR;
        public ObservableCollection<WpfDataInfo> m_WpfDataInfos;
        /// <summary>
        /// One statistics object is shared by all rows. CalResult reads its fields straight after
        /// each CalStat call, so the values belong only to the most recent row.
        /// </summary>
        private CalStatInfo m_CalStatInfo = new CalStatInfo();
        /// <summary>
        /// This field must be assigned before GetData if any signal is not in continuous sample
        /// mode, because GetAvgValue asks it for the instant index.
        /// </summary>
        public DataPreview RecorderDataPreview;//添加使示波器可实时显示数据
        public event Action EventRefreshTable;
        public event Action<List<SignalInfo>, bool> EventSelectLineChanged;

        public MeasureForceModel()
        {
            m_lstSelSignal = new List<SignalInfo>();
            m_lstSelRun = new List<RunInfo>();
            m_WpfDataInfos = new ObservableCollection<WpfDataInfo>();
        }
        

        #region 光标管理
        public void SetCursor(Display.CURSOR cursor)
        {
            m_CURSOR = cursor;
        }

        public Display.CURSOR GetCursor()
        {
            return m_CURSOR;
        }
        #endregion

        #region 设置选择的信号
        /// <summary>
        /// 判断是否存在某信号
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool IsExistsSignalInfo(SignalInfo info)
        {
            // Signals are matched on run, channel, machine and signal type, not on reference or
            // name.
            foreach (var item in m_lstSelSignal)
            {
                if (item.RunSerialNumber == info.RunSerialNumber &&
                    item.ChannelId == info.ChannelId &&
                    item.MachineID == info.MachineID &&
                    item.SignalType == info.SignalType)
                {
                    return true;
                } 
            }
            return false;
        }

        /// <summary>
        /// 选中单个信号
        /// </summary>
        /// <param name="info"></param>
        /// <param name="isChecked"></param>
        public void SetSelSignal(SignalInfo info, bool isChecked)
        {
            if (isChecked)
            {
                // Add does not check for duplicates. Remove drops only the first element that
                // equals info under SignalInfo's equality.
                m_lstSelSignal.Add(info);
            }
            else
            {
                m_lstSelSignal.Remove(info);
            }

            if (EventSelectLineChanged != null)
            {
                // The handler receives only this signal's counterparts across the selected runs,
                // with false as the second argument, while the list-based setters pass true.
                EventSelectLineChanged.Invoke(GetSingleSelSignalInfo(info), false);
            }
        }

        public void SetSelSignal(List<SignalInfo> lstinfo)
        {
            // This replaces the whole selection rather than merging into it.
            m_lstSelSignal.Clear();
            m_lstSelSignal.AddRange(lstinfo);


            if (EventSelectLineChanged != null)
            {
                EventSelectLineChanged.Invoke(GetAllSelSignalInfo(), true);
            }
        }

        /// <summary>
        /// 获取单个信号在所有试验段中的信号
        /// </summary>
        /// <param name="signalInfo"></param>
        /// <returns></returns>
        private List<SignalInfo> GetSingleSelSignalInfo(SignalInfo signalInfo)
        {
            List<SignalInfo> lstInfos = new List<SignalInfo>();

            // With no selected runs the event receives an empty list.
            if (m_lstSelRun.Count == 0)
            {
                return lstInfos;
            }

            foreach (RunInfo run in m_lstSelRun)
            {
                List<SignalInfo> lstinfo = GetRunSignalInfo(run.RunSerialNumber);
                // The signal is matched by Name within each run, and only the first match in each
                // run is taken.
                SignalInfo info = lstinfo.Find(F => F.Name == signalInfo.Name);
                if (info != null)
                {
                    lstInfos.Add(info);
                }
               
            }

            return lstInfos;
        }
        private List<SignalInfo> GetAllSelSignalInfo()
        {

            List<SignalInfo> lstInfos = new List<SignalInfo>();

            if (m_lstSelRun.Count == 0)
            {
                return lstInfos;
            }

            foreach (RunInfo run in m_lstSelRun)
            {
                List<SignalInfo> lstinfo = GetRunSignalInfo(run.RunSerialNumber);

                foreach (SignalInfo signalInfo in m_lstSelSignal)
                {
                    SignalInfo info = lstinfo.Find(F => F.Name == signalInfo.Name);
                    if (info != null)
                    {
                        lstInfos.Add(info);
                    }
                    // When the collected count reaches exactly 16, the scan of the current run's
                    // selected signals stops. The outer loop still moves on to the next run.
                    if(lstInfos.Count == 16)
                    {
                        break;
                    }
                }
            }

            return lstInfos;
        }


        /// <summary>
        /// 选中多个信号
        /// </summary>
        /// <param name="lstSelInfo"></param>
        public void SetSelSignal(List<SignalInfo> lstSelInfo, bool isAdd)
        {
            if (isAdd)
            {
                m_lstSelSignal.AddRange(lstSelInfo);
            }
            else
            {
                // On removal the caller's list is emptied as a side effect, because each item is
                // taken from index 0 until none remain.
                while (lstSelInfo.Count > 0)
                {
                    m_lstSelSignal.Remove(lstSelInfo[0]);
                    lstSelInfo.RemoveAt(0);
                }
            }
            
            if (EventSelectLineChanged != null)
            {
                EventSelectLineChanged.Invoke(GetAllSelSignalInfo(),true);
            }
        }
        #endregion

        #region 设置选中的运行段
        public void ResetSelRun(List<RunInfo> info)
        {
            m_lstSelRun.Clear();
            m_lstSelRun.AddRange(info);

            if (EventSelectLineChanged != null)
            {
                EventSelectLineChanged.Invoke(GetAllSelSignalInfo(), true);
            }
        }
        #endregion

        #region 用于显示的数据信息

        /// <summary>
        /// 根据选择参数，设置用于显示的数据
        /// </summary>
        private void RefreshWpfDataInfos()
        {
            // The rows are rebuilt from scratch, and i gives each new row its position.
            m_WpfDataInfos.Clear();
            int i = 0;
            // 选择一个参数时
            foreach (SignalInfo sinfo in m_lstSelSignal)
            {
                List<SignalInfo> lstInfos = new List<SignalInfo>();

                // 选择一个试验段某参数
                foreach (RunInfo run in m_lstSelRun)
                {
                    // The lookup may return null, and null is still added. This keeps exactly one
                    // cell per selected run in m_lstSelRun order, which SaveResult depends on when
                    // it pairs cells with run names.
                    SignalInfo info = GetRunSignalInfoBySignal(run.RunSerialNumber, sinfo);
                    lstInfos.Add(info);
                }
                WpfDataInfo wpfInfo = new WpfDataInfo(sinfo, lstInfos, i);
                m_WpfDataInfos.Add(wpfInfo);

                i++;
            }
        }

        /// <summary>
        /// 返回当前活动试验段的信号数据信息
        /// </summary>
        /// <returns></returns>
        public List<SignalInfo> GetActiveRunSignalInfo()
        {
            // This returns null when the project has no active run, unlike GetRunSignalInfo, which
            // returns an empty list.
            if (HFGlobal.DHProject.GetActiveIRun() == null)
            {
                return null;
            }

            return GetRunSignalInfo(HFGlobal.DHProject.GetActiveIRun().GetRunSerialNumber());
        }

        /// <summary>
        /// 返回某个试验段及其信号数据信息
        /// </summary>
        /// <param name="runSerialNum"></param>
        /// <returns></returns>
        public List<SignalInfo> GetRunSignalInfo(string runSerialNum)
        {

            #region == 获取方法 ==
            List<SignalInfo> lstInfo = new List<SignalInfo>();

            // Signals are gathered from every analysis method recorded for the run. A null
            // analysis list gives an empty result, and methods that return no signals are skipped.
            List<AnalysisInfo> lstAnalysisInfos =
                HFGlobal.DHProject.GetAnalysisInfo(runSerialNum);

            if (lstAnalysisInfos == null)
            {
                return lstInfo;
            }

            for (int j = 0; j < lstAnalysisInfos.Count; j++)
            {
                List<SignalInfo> tmpSignalInfos =
                    HFGlobal.DHProject.GetSignalInfo(runSerialNum, lstAnalysisInfos[j].MethodType);
                if (tmpSignalInfos == null || tmpSignalInfos.Count == 0)
                {
                    continue;
                }

                lstInfo.AddRange(tmpSignalInfos);
            }
            #endregion

            return lstInfo;
        }

        public SignalInfo GetRunSignalInfoBySignal(string runSerialNum, SignalInfo info)
        {

            #region == 获取方法 ==
            List<SignalInfo> lstInfo = new List<SignalInfo>();

            List<AnalysisInfo> lstAnalysisInfos =
                HFGlobal.DHProject.GetAnalysisInfo(runSerialNum);

            if (lstAnalysisInfos == null)
            {
                return null;
            }

            for (int j = 0; j < lstAnalysisInfos.Count; j++)
            {
                List<SignalInfo> tmpSignalInfos =
                    HFGlobal.DHProject.GetSignalInfo(runSerialNum, lstAnalysisInfos[j].MethodType);
                if (tmpSignalInfos == null || tmpSignalInfos.Count == 0)
                {
                    continue;
                }

                lstInfo.AddRange(tmpSignalInfos);
            }
            // A SignalType of 1 is matched by channel, machine and type. Any other type is matched
            // by Name. The first match wins.
            SignalInfo retInfo = lstInfo.Find(F =>
            {
                return info.SignalType == 1 ?
                    F.ChannelId == info.ChannelId &&
               F.MachineID == info.MachineID && F.SignalType == info.SignalType :
                    F.Name == info.Name;
            });

            return retInfo;
            #endregion
        }

        #endregion

        #region 获取时间最长的试验段 前期使用
        /// <summary>
        /// The duration of each run is measured from channel 0's start and stop sample times. The
        /// strict comparison keeps the earliest run on ties, and the first run is returned if no
        /// duration is above 0.
        /// </summary>
        public RunInfo GetMaxTimeRunInfo()
        {
            //读取出来的数据集合  
            IProject project = HFGlobal.DHProject;
            List<RunInfo> runInfoList = project.GetRunInfo();
            //将第一个运行段赋值给bestRunInfo 
            RunInfo bestRunInfo = runInfoList[0];
            /**定义一个用于记录时间长度最长 */
            double maxTime = 0;
            //从第一个开始将每个运行段时间长度计算出来记录长度最长的那个  
            for (int i = 0; i < runInfoList.Count; i++)
            {
                IRun irun = HFGlobal.DHProject.GetIRun(runInfoList[i].RunSerialNumber);
                double time = ((irun.GetStopSampleTime(0)) -
                    irun.GetStartSampleTime(0)).TotalSeconds;

                /**如果当前试验段长度大于记录的最大时间的话,就将当前试验段覆盖记录 **/
                if (time > maxTime)
                {
                    bestRunInfo = runInfoList[i];
                    maxTime = time;
                }
            }
            return bestRunInfo;

        }
        #endregion

        #region CalPoint

        /// <summary>
        /// Call this after any change to the signal or run selection, because the rows are built
        /// only here and not by the setters.
        /// </summary>
        public void BuildTable()
        {
            RefreshWpfDataInfos();

            if (EventRefreshTable != null)
            {
                EventRefreshTable.Invoke();
            }
        }


        /// <summary>
        /// 计算时间范围内的差值
        /// </summary>
        private void CalTmpData(WpfDataInfo info,int digitalCount)
        {
            // 平均值
            info.SumValue = 0f;
            foreach (SignalValue item in info.SignalValues)
            {
                // 信号对应为空时
                SignalInfo signalInfo = item.SignalInfo;
                if (signalInfo == null)
                {
                    continue;
                }

                // The sample data is located by run, signal type and serial number. A cell whose
                // signal is not found keeps its previous Value.
                Signal singal = HFGlobal.m_IFindSignal.FindSignal(signalInfo.RunSerialNumber,
                signalInfo.SignalType, signalInfo.SerialNumber);

                // 信号数据为空时
                if (singal == null)
                {
                    continue;
                }

                
                // Example: a first-window average of 1.2 and a second-window average of 1.5 give a
                // cell value of 0.3, which is rounded to digitalCount decimals for display.
                float startValue = GetAvgValue(m_dFirstStartTime,m_dFirstEndTime, singal);
                float endValue = GetAvgValue(m_dSecondStartTime,m_dSecondEndTime, singal);
                item.NumValue = endValue - startValue;
                item.Value = Math.Round(item.NumValue, digitalCount).ToString();
            }
        }

        private float GetAvgValue(double startTime, double endTime, Signal signal)
        {

            #region==获取数据==
            int instantIndex = 0;
            // Continuous-mode signals read from index 0. Other signals use the instant index
            // currently chosen in the preview.
            if (!signal.IsContinueSampleMode())
            {
                instantIndex = RecorderDataPreview.GetIntantIndex(); //信号状态下，根据界面选择瞬态数据的值确定瞬态数据的索引
            }

            long totalCount;
            long dataOffset;
            int fillGroupNum;
            // The sample count includes both window ends. Example: a window from 1.0 s to 2.0 s at
            // 1000 Hz gives totalCount = 1001 and dataOffset = 1000.
            totalCount = (long)((endTime - startTime) * signal.GetSampleFreq() + 1);
            dataOffset = (long)(startTime * signal.GetSampleFreq());

            /*
             * 计算所有的数据个数需要几次取出来(因为如果每次取出来数据过大的话可能会导致程序卡机)
             */
            int digCount = DataCountEachTime;

            // Example: totalCount = 2,500,000 gives 2 full chunks plus a remainder, so 3 reads in
            // all.
            fillGroupNum = (int)(totalCount / DataCountEachTime);  //算出需要循环取多少次数据
            if (totalCount % DataCountEachTime != 0)  //如果整除的话没有余数,不需要额外多取一次
            {
                fillGroupNum = fillGroupNum + 1;   //最后的余数不够 DataCountEachTime 的也需要取出来
            }
            float value = 0;
            for (int i = 0; i < fillGroupNum; i++)  
            {
                if (fillGroupNum == 0) //如果没有余数,这次就可以全部移除
                {
                    digCount = (int)totalCount;
                }
                else if (i == fillGroupNum - 1) //最后几次以为是余数,所以需要计算余数,将每一段数据的长度计算出来
                {
                    // On the last pass the read length is totalCount modulo the chunk size. In the
                    // 2,500,000 example that is 2,500,000 − 2·1,048,576 = 402,848.
                    digCount = (int)(totalCount % DataCountEachTime);
                }
                else
                {
                    digCount = DataCountEachTime; //中间的不是最后一个就是正常的数据长度的固定值
                }

                float[] xValueArray = null;
                float[] yValueArray = null;
                // Each pass reads digCount samples starting at dataOffset. The sum is taken over
                // xValueArray.
                signal.ReadSerialDataFromFile(instantIndex, dataOffset, digCount, ref xValueArray,
                    ref yValueArray, false);
                value = value + xValueArray.Sum();
                // The offset advances by the length just read, so the next pass continues where
                // this one ended.
                dataOffset = dataOffset + digCount;   
            }

            #endregion
            // The average divides the float sum by the inclusive sample count.
            return value/totalCount;
        }


        public void GetData(double time1,double time2,double time3,double time4,int digitalCount)
        {
            // Each window is put in order, so the two times of a pair may be passed in either
            // order.
            m_dFirstStartTime = time1 > time2 ? time2 : time1;
            m_dFirstEndTime =  time1 < time2 ? time2 : time1;

            m_dSecondStartTime = time3 > time4 ? time4 : time3;
            m_dSecondEndTime = time3 < time4 ? time4 : time3;

            foreach (WpfDataInfo info in m_WpfDataInfos)
            {
                // A row without a SignalInfo is skipped and keeps its earlier values.
                if (info.SignalInfo == null)
                {
                    continue;
                }

                // CalTmpData has to fill the cell values first, because CalResult reads them.
                CalTmpData(info,digitalCount);
                CalResult(info,digitalCount);
            }
        }

        private void CalResult(WpfDataInfo info, int digitalCount)
        {
            List<float> lstData = new List<float>();

            foreach (SignalValue item in info.SignalValues)
            {
                // Cells with an empty Value, whether never computed or cleared by ResetTable, are
                // left out of the statistics.
                if (string.IsNullOrEmpty(item.Value))
                {
                    continue;
                }

                lstData.Add(item.NumValue);
            }

            // The statistics cover indices 0 through Count−1 of the collected cell values.
            m_CalStatInfo.CalStat(0, lstData.Count - 1, lstData.ToArray());

            info.AvgValue = Math.Round(m_CalStatInfo.m_fltValueAve, digitalCount).ToString();
            info.VirValue = Math.Round(m_CalStatInfo.m_fltValueDifferent, digitalCount).ToString();
            // CalValue is m_fltValueDifferent divided by m_fltValueAve, rounded like the other two
            // fields.
            info.CalValue = Math.Round(m_CalStatInfo.m_fltValueDifferent / m_CalStatInfo.m_fltValueAve, digitalCount).ToString();
        }

        /// <summary>
        /// Only the display strings are cleared and NumValue is left as it was. CalResult ignores
        /// empty strings, so the old numbers are not used again.
        /// </summary>
        public void ResetTable()
        {
            foreach (WpfDataInfo info in m_WpfDataInfos)
            {
                info.AvgValue = "";
                info.CalValue = "";
                info.VirValue = "";
                foreach (SignalValue item in info.SignalValues)
                {
                    item.Value = "";
                }
            }
        }

        #endregion
       
        #region 保存Excel
        public bool SaveResult(string fileName)
        {
            try
            {
                // Any existing file at this path is deleted first.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                // A path that is empty or has no backslash makes the method return false before
                // Excel is opened.
                if (fileName == "" || !fileName.Contains("\\"))
                {
                    return false;
                }
                MSOffice.MSExcel.Create(false);
               

                // The number of run columns comes from the first row, so at least one row is
                // needed. The catch below turns a failure into false. Example: with count = 3, run
                // names go in columns 3 to 5 and the three summary headers in columns 6 to 8.
                int count = m_WpfDataInfos[0].SignalValues.Count;
                MSOffice.MSExcel.SetCellValue(1, 1, ObdeVio.MultiLanguage.GetText(52398));
                MSOffice.MSExcel.SetCellValue(1, 2, ObdeVio.MultiLanguage.GetText(52399));
                for (int i = 0; i < count; i++)
                {
                    // Header i takes the name of selected run i, matching the cell order built in
                    // RefreshWpfDataInfos.
                    MSOffice.MSExcel.SetCellValue(1, 3+i, m_lstSelRun[i].Name);
                }
                MSOffice.MSExcel.SetCellValue(1, 3 + count, ObdeVio.MultiLanguage.GetText(52401));
                MSOffice.MSExcel.SetCellValue(1, 4 + count, ObdeVio.MultiLanguage.GetText(52402));
                MSOffice.MSExcel.SetCellValue(1, 5 + count, ObdeVio.MultiLanguage.GetText(52403));

                // Data rows start at row 2, under the header row.
                int row = 2;
                foreach (WpfDataInfo info in m_WpfDataInfos)
                {
                    MSOffice.MSExcel.SetCellValue(row, 1, info.ChnName);
                    MSOffice.MSExcel.SetCellValue(row, 2, info.Description);
                    for (int i = 0; i < count; i++)
                    {
                        MSOffice.MSExcel.SetCellValue(row, 3+i, info.SignalValues[i].Value);
                    }

                    MSOffice.MSExcel.SetCellValue(row, 3 + count, info.AvgValue);
                    MSOffice.MSExcel.SetCellValue(row, 4 + count, info.VirValue);
                    MSOffice.MSExcel.SetCellValue(row, 5 + count, info.CalValue);
                    row++;
                }

                MSOffice.MSExcel.Format();
                MSOffice.MSExcel.Save(fileName, false);
                MSOffice.MSExcel.Close();
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Excel is closed on every path, including after a caught exception.
                MSOffice.MSExcel.Close();
            }
        }
        #endregion
    }
}
