/*
 * Holds one dump entry's display data for WPF binding. It has a per-channel status list that Fill
 * refreshes, two flags that raise change notifications, and read-only text properties worked out
 * on each read from the machine, file size and timestamp values. StatusInfo turns a channel's
 * integer status into a fixed name and a green or red brush when it is built, and its values never
 * change afterwards. Only IsChecked and CanReback raise change notifications; the derived strings
 * are recomputed whenever a binding reads them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace ParamCommonControl
{
    public class DataReback : ObdeVio.NotifyPropertyChanged
    {
        public DataReback()
        {
            // Created up front so Fill and bindings never see a null collection; Fill reuses this
            // same instance instead of replacing it, so an existing binding keeps observing it.
            this.StatusInfos = new ObservableCollection<StatusInfo>();
        }
        /// <summary>
        /// 通道状态
        /// </summary>
        public ObservableCollection<StatusInfo> StatusInfos { get; set; }
        /// <summary>
        /// 填充
        /// </summary>
        /// <param name="lst"></param>
        public void Fill(List<Channel.ChannelStatusInfo> lst)
        {
            // Clearing first makes each call replace the previous channel list rather than append
            // to it; lst must not be null, since the foreach would throw.
            StatusInfos.Clear();
            foreach (Channel.ChannelStatusInfo info in lst)
            {
                // Each entry is wrapped in a StatusInfo whose brush is chosen once, here, from the
                // status value.
                StatusInfo status = new StatusInfo(info.m_ChannelName, info.m_ChannelStatus);
                StatusInfos.Add(status);
            }
        }
        /// <summary>
        /// 是否进行片段数据转储
        /// </summary>
        private bool _isChecked = false;
        public bool IsChecked
        {
            get { return _isChecked; }
            // Raises the notification on every assignment, even when the value is unchanged;
            // CanReback below behaves the same way.
            set
            {
                this._isChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// 是否能够进行转储
        /// </summary>
        private bool _CanReback = true;
        public bool CanReback
        {
            get { return _CanReback; }
            set 
            { 
                this._CanReback=value;
                this.OnPropertyChanged("CanReback");
            }
        }

        /// <summary>
        /// 显示的内容
        /// </summary>
        public string ShowContent
        {
            get
            {
                string show = "";
                if (string.IsNullOrEmpty(IPAddress))
                {
                    // Without an IP address only the machine number is formatted, taken from a
                    // MultiLanguage format string chosen by index; MachineID is shown one-based,
                    // so a MachineID of 0 appears as 1.
                    show = string.Format(ObdeVio.MultiLanguage.GetText(666), this.MachineID + 1);
                }
                else
                {
                    // With an address the format gets the address first and the one-based machine
                    // number second, so MachineID 2 fills the second placeholder with 3.
                    show = string.Format(ObdeVio.MultiLanguage.GetText(358), IPAddress, this.MachineID + 1);
                }
                return show;
            }
        }

        /// <summary>
        /// 转储的ID
        /// </summary>
        public int RebackID { get; set; }
        /// <summary>
        /// IP地址
        /// </summary>
        public string IPAddress { get; set; }

        /// <summary>
        /// 机器ID
        /// </summary>
        public int MachineID { get; set; }

        /// <summary>
        /// 机器版本
        /// </summary>
        public string MacVersion { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public string Length
        {
            get
            {
                // Formatted from FileSize on every read, so setting FileSize is enough to change
                // what a fresh read returns.
                return FileSizeConverter.FormatSize(FileSize);
            }
        }

        /// <summary>
        /// 日期
        /// </summary>
        public string LastWriteTime
        {
            get
            {
                // Zero is treated as no timestamp and shown as four dashes instead of being
                // converted.
                if (LongTime == 0)
                {
                    return "----";
                }
                // LongTime holds a DateTime in the binary form read by DateTime.FromBinary; the
                // result is printed without time-zone conversion as year-month-day and 24-hour
                // time.
                DateTime time = DateTime.FromBinary(LongTime);
                return time.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }
        /// <summary>
        /// 文件大小
        /// </summary>
        public long FileSize { get; set; }

        /// <summary>
        /// 日期（Long）
        /// </summary>
        public long LongTime { get; set; }
    }

    /// <summary>
    /// 通道状态信息
    /// </summary>
    public class StatusInfo
    {
        private string _ChannelName;
        private int m_ChannelStatus;

        public string ChannelName
        {
            get
            {
                return _ChannelName;
            }
        }

        private System.Windows.Media.Brush _ForeGround;
        /// <summary>
        ///  状态颜色
        /// </summary>
        public System.Windows.Media.Brush ForeGround
        {
            get { return _ForeGround; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public StatusInfo(string channelName, int status)
        {
            this._ChannelName = channelName;
            this.m_ChannelStatus = status;
            // The brush is computed once here; the status has no setter, so ForeGround stays fixed
            // for the object's life.
            this._ForeGround = GetForeGround(status);
        }

        /// <summary>
        /// 根据状态获取对应的前景色
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private static Brush GetForeGround(int status)
        {
            // Only status 0 counts as normal and is green; any other value, negative or positive,
            // is red.
            if (status == 0)
            {
                return Brushes.Green;
            }
            return Brushes.Red;
        }
    }
}
