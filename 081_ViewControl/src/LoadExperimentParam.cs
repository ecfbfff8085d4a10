/*
 * Holds the experiment's display and acquisition settings that a table view reads. It saves and
 * loads them as a fixed-order block of text lines. FillSampleStatus and FillMeasureTypes refill
 * the sample-status and measure-type lists and make the first entry current. Setting the current
 * status restarts the label counter that GetSampleStatus appends. Machines includes an "all"
 * entry: CheckMachineNumStatus keeps its check state in step with the other entries, and
 * GetSelectChannels collects channels only from checked entries that are not the "all" entry.
 * SaveLayOut and LoadLayOut must write and read the same lines in the same order.
 */
using CommonInterface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.IO;

namespace ViewControl
{
    /// <summary>
    /// Raises PropertyChanged only for CurrentSampleStatus and CurrentMeasureType; the public m_
    /// fields change without notification, so bound views see them only when they read the object
    /// again.
    /// </summary>
    public class LoadExperimentParam : INotifyPropertyChanged
    {
        #region const
        /// <summary>
        /// 仪器参数中用于展示标准值区域的行数
        /// </summary>
        public const int SaveCount = 14;
        /// <summary>
        /// Length of the reserved tail of a saved layout. SaveLayOut writes the timed count and
        /// then YuLiuCount - 1 empty lines there, and LoadLayOut skips the same YuLiuCount - 1
        /// lines after reading that count.
        /// </summary>
        public const int YuLiuCount = 46;
        /// <summary>
        /// The static constructor assigns this again, so the initializer value is replaced by the
        /// localized setting, or by 80 when that setting is not a positive number.
        /// </summary>
        public static readonly int MaxRowCount = 80; //记录预停止采样时，最大行数的限制
        #endregion

        #region 采样状态相关属性值
        /// <summary>
        /// Gate for NextSampleStatus: while this is false, that method returns without changing the
        /// current status.
        /// </summary>
        bool IsSwitchSampleStatus = false; //是否能切换采样状态
        string _CurrentSampleStatus = "";
        public string CurrentSampleStatus
        {
            get
            {
                return _CurrentSampleStatus;
            }
            set
            {
                // Zeroing the counter makes the next GetSampleStatus call after a status change
                // produce suffix 1 again.
                _CurrentSampleStatus = value;
                m_Index = 0;
                OnPropertyChanged("CurrentSampleStatus");
            }
        }
        /// <summary>
        /// Number of labels issued for the current status. Only GetSampleStatus increments it; the
        /// CurrentSampleStatus setter and Reset set it back to zero.
        /// </summary>
        private int m_Index = 0;
        public ObservableCollection<string> SampleStatus { get; set; }
        #endregion
        #region 测量类型相关属性
        /// <summary>
        /// 当前测量类型
        /// </summary>
        string _CurrentMeasureType = "";
        public string CurrentMeasureType
        {
            get
            {
                return _CurrentMeasureType;
            }
            set
            {
                _CurrentMeasureType = value;
                OnPropertyChanged("CurrentMeasureType");
            }
        }
        /// <summary>
        /// 所有的测量类型
        /// </summary>
        public ObservableCollection<string> MeasureTypes { get; set; }
        #endregion
        #region 存储位数相关属性
        /// <summary>
        /// 所有的存储位数数值，0,1,2...
        /// </summary>
        public List<int> DigitalList { get; set; }
        /// <summary>
        /// 选择的存储位数
        /// </summary>
        public int m_DigitalCount = 0;
        #endregion
        #region 获取值方式
        /// <summary>
        /// Saved and loaded as its integer value, so the enum's numeric values must stay stable for
        /// existing layout files to load the same way.
        /// </summary>
        public GetValueType m_GetValueType = GetValueType.Signle;
        /// <summary>
        /// 定时时间间隔
        /// </summary>
        public double m_DingShiInterval = 1;
        /// <summary>
        /// 是否强制定时间隔
        /// </summary>
        public bool m_IsCondiderDingShiCount = true;
        /// <summary>
        /// 定时次数
        /// </summary>
        public int m_DingShiCount = 10;
        #endregion
        #region 显示数据
        /// <summary>
        /// 选择的数据显示类型
        /// </summary>
        public DisplayDataType m_DisplayDataType = DisplayDataType.TimeData;
        /// <summary>
        /// 是否显示连线
        /// </summary>
        public bool m_IsShowLine = false;
        /// <summary>
        /// 是否垂直显示
        /// </summary>
        public bool m_IsVertical = false;
        /// <summary>
        /// 选择的折线图链接类型
        /// </summary>
        public LineType m_LineType = LineType.AllData;
        /// <summary>
        /// 选择数据开始采样点
        /// </summary>
        public long m_StartSerialSamplePos = 0;
        /// <summary>
        /// 选择数据采样结束点
        /// </summary>
        public long m_StopSerialSamplePos = 0;
        /// <summary>
        /// 是否正在新的一次记录的选点
        /// </summary>
        public bool m_IsSamplingSerialData = false;
        #endregion
        #region 显示选项
        /// <summary>
        /// 是否使用通道名
        /// </summary>
        public NameType m_NameType = NameType.ChannelName;
        #endregion
        #region 取值次数
        /// <summary>
        /// 取值的次数
        /// </summary>
        public int m_AveCount = 100;
        #endregion
        #region 通道相关信息

        public ObservableCollection<WpfMachine> Machines { get; set; }
        #endregion
        /// <summary>
        /// Reads the row limit from a localized text entry. An empty entry, text that does not
        /// parse as an int, or a value of zero or less leaves the limit at 80. The static field
        /// initializer for AllMeasureType runs before this body.
        /// </summary>
        static LoadExperimentParam()
        {
            string maxRowText = ObdeVio.MultiLanguage.GetText(38826);
            int maxRow = 0;
            if (!string.IsNullOrEmpty(maxRowText))
            {
                int.TryParse(maxRowText, out maxRow);
            }
            if (maxRow <= 0)
            {
                maxRow = 80;
            }
            MaxRowCount = maxRow;
        }
        /// <summary>
        /// The collections must exist before Reset runs, because Reset clears and refills them
        /// rather than creating them.
        /// </summary>
        public LoadExperimentParam()
        {
            SampleStatus = new ObservableCollection<string>();
            MeasureTypes = new ObservableCollection<string>();
            DigitalList = new List<int>();
            Machines = new ObservableCollection<WpfMachine>();
            Reset();
        }
        /// <summary>
        /// 用于测量时，具体的标签内容
        /// </summary>
        /// <returns></returns>
        public string GetSampleStatus()
        {
            // The increment comes before the label is built, so the first label after a status
            // change ends in 1: with status "A", successive calls return "A-1", "A-2", "A-3".
            m_Index++;
            return _CurrentSampleStatus + "-" + m_Index.ToString();
        }
        public static string AllMeasureType = ObdeVio.MultiLanguage.GetText(38821);
        /// <summary>
        /// 复位值
        /// </summary>
        public void Reset()
        {
            // Leaves a single status "1" as current; the property setter also zeroes m_Index.
            FillSampleStatus(new List<string> { "1" });
            MeasureTypes.Clear();
            MeasureTypes.Add(AllMeasureType);
            // Assigning through the property raises PropertyChanged, so bound selectors pick up
            // the reset value.
            CurrentMeasureType = MeasureTypes[0];
            DigitalList.Clear();
            // Storage digit choices run from 0 to 9, with 3 selected by default just below.
            for (int i = 0; i < 10; i++)
            {
                DigitalList.Add(i);
            }
            m_DigitalCount = 3;
            Machines.Clear();
            m_NameType = NameType.ChannelName;
            m_GetValueType = GetValueType.Signle;
            m_DingShiInterval = 1.0;
            m_IsCondiderDingShiCount = true;
            m_DingShiCount = 10;
            m_DisplayDataType = DisplayDataType.TimeData;
            m_IsShowLine = false;
            m_IsVertical = false;
            m_LineType = LineType.AllData;
            m_StartSerialSamplePos = 0;
            m_StopSerialSamplePos = 0;
            m_IsSamplingSerialData = false;
            m_Index = 0;
            m_AveCount = 100;
        }
        /// <summary>
        /// 重新开始使用标准值
        /// </summary>
        public void RestartSampleStatus()
        {
            // An empty status list leaves the current status unchanged instead of clearing it.
            if (SampleStatus.Count > 0)
            {
                CurrentSampleStatus = SampleStatus[0];
            }
        }
        /// <summary>
        /// 获得展示的已勾选的通道
        /// </summary>
        /// <returns></returns>
        public List<BaseChannel> GetSelectChannels()
        {
            List<BaseChannel> lstChannel = new List<BaseChannel>();
            foreach (WpfMachine item in Machines)
            {
                // Channels are appended in the order of Machines, so the result follows the
                // machine list order; the "all" entry adds no channels here.
                if (item.IsAllMachine == false && item.IsChecked==true)
                {
                    lstChannel.AddRange(item.Channles);
                }
            }
            return lstChannel;
        }
        /// <summary>
        /// 使选中的通道与全部通道保持一致，如25个通道，则全部通道也不选中，如20路选中，通道21也选中
        /// </summary>
        /// <param name="clickItem"></param>
        public void CheckMachineNumStatus(WpfMachine clickItem)
        {
            // The clicked entry's state is captured first and drives the whole update.
            bool isChecked = clickItem.IsChecked;
            // Clicking the "all" entry pushes its state to every other entry; clicking any other
            // entry recomputes the "all" entry instead.
            if (clickItem.IsAllMachine)
            {
                //全部的选中状态和某个一致
                foreach (WpfMachine item in Machines)
                {
                    if (item.IsAllMachine == false)
                    {
                        item.IsChecked = isChecked;
                    }
                }
            }
            else
            {
                // Stays true only when every non-"all" entry is checked. With three machines of
                // which two are checked it becomes false and the "all" entry is unchecked. With no
                // non-"all" entries it stays true.
                bool isAllChecked = true;
                foreach (WpfMachine item in Machines)
                {
                    if (item.IsAllMachine == false && item.IsChecked == false)
                    {
                        isAllChecked = false;
                        break;
                    }
                }
                // Only the first "all" entry found in Machines is updated.
                foreach (WpfMachine item in Machines)
                {
                    if (item.IsAllMachine == true)
                    {
                        item.IsChecked = isAllChecked;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 在布局设置中，设置了标准值，则以这些标准值作为采样批次，当前批次显示第一个值
        /// </summary>
        /// <param name="lst"></param>
        public void FillSampleStatus(List<string> lst)
        {
            // The first value is captured before SampleStatus is cleared. An empty list makes the
            // current status the empty string.
            string curStatus;
            if (lst.Count > 0)
            {
                curStatus = lst[0];
            }
            else
            {
                curStatus = "";
            }
            SampleStatus.Clear();
            foreach (var item in lst)
            {
                SampleStatus.Add(item);
            }
            // Assigned after the list is filled, so listeners see the new list and the label
            // counter restarts.
            CurrentSampleStatus = curStatus;
        }
        /// <summary>
        /// 切换标准值,可能在采样时中断时，使用此函数切换批次
        /// </summary>
        public void NextSampleStatus()
        {
            if (IsSwitchSampleStatus==false)
            {
                return;
            }
            if (SampleStatus.Count == 0)
            {
                return;
            }
            // An empty current status jumps straight to the first entry instead of being looked
            // up.
            if (string.IsNullOrEmpty(this._CurrentSampleStatus))
            {
                CurrentSampleStatus = SampleStatus[0];
                return;
            }
            // IndexOf returns -1 for a status that is not in the list, so nextindex becomes 0 and
            // the first entry is chosen. At the last entry nextindex equals Count and the status
            // stays put: with ["A","B"] and current "B", nothing changes.
            var index = SampleStatus.IndexOf(this._CurrentSampleStatus);
            var nextindex = index + 1;
            if (SampleStatus.Count>nextindex)
            {
                CurrentSampleStatus = SampleStatus[nextindex];
            }
        }
        /// <summary>
        /// 填充支持的类型，用默认的
        /// </summary>
        /// <param name="lst"></param>
        public void FillMeasureTypes(List<string> lst)
        {
            // Same pattern as FillSampleStatus: after the list is rebuilt, its first entry, or the
            // empty string, becomes current.
            string curMeasureType;
            if (lst.Count > 0)
            {
                curMeasureType = lst[0];
            }
            else
            {
                curMeasureType = "";
            }
            MeasureTypes.Clear();
            foreach (var item in lst)
            {
                MeasureTypes.Add(item);
            }
            CurrentMeasureType = curMeasureType;
        }
        #region 保存与加载相关操作
        /// <summary>
        /// Writes 15 value lines then 46 reserved lines, the first holding the timed count and the
        /// rest empty; LoadLayOut reads them back by position, so both must keep the same order and count.
        /// </summary>
        public void SaveLayOut(StreamWriter sw)
        {
            /*
             * 标签指定-选择数据库的批次
             * 测量类型-测量类型
             * 获取值方式
             * 定时时间间隔
             * 定时次数
             * 存储位数-存储位数
             * 
             */
            string status = "";
            // Entries are joined with commas and LoadLayOut splits on commas, so an entry that
            // itself contains a comma comes back as several entries.
            for (int i = 0; i < SampleStatus.Count; i++)
            {
                status += SampleStatus[i];
                if (i != SampleStatus.Count - 1)
                {
                    status += ",";
                }
            }
            sw.WriteLine(status);
            sw.WriteLine(_CurrentMeasureType);
            // Enums and boolean flags are written as integers, with booleans as 1 or 0, to match
            // the integer parsing in LoadLayOut.
            sw.WriteLine((int)m_GetValueType);
            sw.WriteLine(m_DingShiInterval);
            sw.WriteLine(m_IsCondiderDingShiCount == true ? 1 : 0);
            sw.WriteLine(m_DigitalCount);
            sw.WriteLine((int)m_NameType);
            sw.WriteLine((int)m_DisplayDataType);
            sw.WriteLine(m_IsShowLine == true ? 1 : 0);
            sw.WriteLine(m_IsVertical == true ? 1 : 0);
            sw.WriteLine((int)m_LineType);
            sw.WriteLine(m_StartSerialSamplePos);
            sw.WriteLine(m_StopSerialSamplePos);
            sw.WriteLine(m_IsSamplingSerialData == true ? 1 : 0);
            sw.WriteLine(m_AveCount);
            // First line of the reserved tail. LoadLayOut treats a blank line here as the default
            // count of 10.
            sw.WriteLine(m_DingShiCount);
            //预留下45行
            for (int i = 0; i < YuLiuCount - 1; i++)
            {
                sw.WriteLine("");
            }
        }
        public void LoadLayOut(StreamReader sr)
        {
            // Lines are consumed strictly in SaveLayOut's order, one ReadLine per value, so a
            // missing or extra line shifts every later field.
            var line = sr.ReadLine();
            List<string> lst = new List<string>();
            // An empty first line produces an empty status list, so the current status becomes the
            // empty string.
            if (!String.IsNullOrEmpty(line))
            {
                string[] arrStr = line.Split(',');
                foreach (var item in arrStr)
                {
                    lst.Add(item);
                }
            }
            FillSampleStatus(lst);
            // Assigned to the backing field directly, so no PropertyChanged is raised and the
            // value is not checked against MeasureTypes.
            _CurrentMeasureType = sr.ReadLine();
            this.m_GetValueType = (GetValueType)(ObdeVio.ExtFun.ToInt(sr.ReadLine()));
            this.m_DingShiInterval = ObdeVio.ExtFun.ToDouble(sr.ReadLine());
            this.m_IsCondiderDingShiCount = ObdeVio.ExtFun.ToInt(sr.ReadLine()) == 1;
            this.m_DigitalCount = ObdeVio.ExtFun.ToInt(sr.ReadLine());
            this.m_NameType = (NameType)(ObdeVio.ExtFun.ToInt(sr.ReadLine()));
            this.m_DisplayDataType = (DisplayDataType)(ObdeVio.ExtFun.ToInt(sr.ReadLine()));
            this.m_IsShowLine = ObdeVio.ExtFun.ToInt(sr.ReadLine()) == 1;
            this.m_IsVertical = ObdeVio.ExtFun.ToInt(sr.ReadLine()) == 1;
            this.m_LineType = (LineType)(ObdeVio.ExtFun.ToInt(sr.ReadLine()));
            line = sr.ReadLine();
            if (!String.IsNullOrEmpty(line))
            {
                // TryParse sets the field to 0 when the text is not a valid long, so both invalid
                // text and an empty line end at 0.
                long.TryParse(line, out m_StartSerialSamplePos);
            }
            else
            {
                this.m_StartSerialSamplePos = 0;
            }
            line = sr.ReadLine();
            if (!String.IsNullOrEmpty(line))
            {
                long.TryParse(line, out m_StopSerialSamplePos);
            }
            else
            {
                this.m_StopSerialSamplePos = 0;
            }
            line = sr.ReadLine();
            // Only the exact text "1" counts as true; anything else, including null at the end of
            // the stream, gives false.
            this.m_IsSamplingSerialData = line == "1";
            line = sr.ReadLine();
            this.m_AveCount = ObdeVio.ExtFun.ToInt(line);
            line = sr.ReadLine();
            // A blank line falls back to 10, the same default that Reset uses.
            if (!String.IsNullOrEmpty(line))
            {
                this.m_DingShiCount = ObdeVio.ExtFun.ToInt(line);
            }
            else
            {
                this.m_DingShiCount = 10;
            }
            // Leaves the reader just past this block, so whatever the caller reads next starts on
            // the following line.
            for (int i = 0; i < YuLiuCount - 1; i++)
            {
                sr.ReadLine(); //预留下45行
            }
        }
        #endregion
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers are invoked only when at least one is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
