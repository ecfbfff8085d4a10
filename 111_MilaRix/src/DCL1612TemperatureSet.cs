/*
 * Defines two view models for WPF binding. WPFTemperatureBox holds live readings and progress:
 * temperature, humidity, group, step, and run and remaining time. Its setters raise
 * PropertyChanged only when the value actually differs. WPFArtsShow holds a named process and its
 * rows and converts them to and from text of the form "ID|name|rows". The rows part is built by
 * concatenating each row's own Save output and is split on ';' when loaded.
 */
using System;
using System.Collections.Generic;


using System.ComponentModel;
using System.Runtime.Serialization.Formatters.Binary;

using Channel;

 //本文件通过WPF绑定定义了数据格式。

namespace MilaRix
{
    //温度箱参数显示
    public class WPFTemperatureBox : INotifyPropertyChanged
    {
         /// <summary>
        /// 当前温度
        /// </summary>
        private float m_CurrentTemperature = 0;
        /// <summary>
        /// 当前湿度
        /// </summary>
        private float m_CurrentShidu = 0;

        /// <summary>
        /// 当前组ID
        /// </summary>
        public int m_CurrentGroupID { get; set; }
        /// <summary>
        /// 当前组名
        /// </summary>
        private string m_CurrentGroupName;

        /// <summary>
        /// 当前步次号
        /// </summary>
        private int m_CurrentStepID;
        /// <summary>
        /// 剩余步次号
        /// </summary>
        private string m_LeftStepID;
        /// <summary>
        /// 累计运行时间小时
        /// </summary>
        private float m_TotalRunHourTime = 0;
        /// <summary>
        /// 累计运行时间分钟
        /// </summary>
        private float m_TotalRunMinuteTime = 0;
        /// <summary>
        /// 剩余时间小时
        /// </summary>
        private float m_LeftHourTime = 0;
        /// <summary>
        /// 剩余时间分钟
        /// </summary>
        private float m_LeftMinuteTime = 0;

        /// <summary>
        /// 当前温度
        /// </summary>
        public float CurrentTemperature
        {
            get
            {
                return m_CurrentTemperature;
            }
            set
            {
                // An exact comparison skips notification for an unchanged value, so bound views
                // refresh only on real changes. Every setter in these classes follows this
                // pattern.
                if (m_CurrentTemperature != value)
                {
                    m_CurrentTemperature = value;
                    this.OnPropertyChanged("CurrentTemperature");
                }
            }
        }

        /// <summary>
        /// 当前湿度
        /// </summary>
        public float CurrentShidu
        {
            get
            {
                return m_CurrentShidu;
            }
            set
            {
                if (m_CurrentShidu != value)
                {
                    m_CurrentShidu = value;
                    this.OnPropertyChanged("CurrentShidu");
                }
            }
        }

        /// <summary>
        /// 当前组名
        /// </summary>
        public string CurrentGroupName
        {
            get { return m_CurrentGroupName; }
            set { if (m_CurrentGroupName != value) { m_CurrentGroupName = value; this.OnPropertyChanged("CurrentGroupName"); } }
        }
        /// <summary>
        /// 当前步次号
        /// </summary>
        public int CurrentStepID
        {
            get { return m_CurrentStepID; }
            set { if (m_CurrentStepID != value) { m_CurrentStepID = value; this.OnPropertyChanged("CurrentStepID"); } }
        }
        /// <summary>
        /// 剩余步次号
        /// </summary>
        public string LeftStepID
        {
            get { return m_LeftStepID; }
            set { if (m_LeftStepID != value) { m_LeftStepID = value; this.OnPropertyChanged("LeftStepID"); } }
        }
        /// <summary>
        /// 累计运行时间小时
        /// </summary>
        public float TotalRunHourTime
        {
            get { return m_TotalRunHourTime; }
            set { if (m_TotalRunHourTime != value) { m_TotalRunHourTime = value; this.OnPropertyChanged("TotalRunHourTime"); } }
        }
        /// <summary>
        /// 累计运行时间分钟
        /// </summary>
        public float TotalRunMinuteTime
        {
            get { return m_TotalRunMinuteTime; }
            set { if (m_TotalRunMinuteTime != value) { m_TotalRunMinuteTime = value; this.OnPropertyChanged("TotalRunMinuteTime"); } }
        }
        /// <summary>
        /// 剩余时间小时
        /// </summary>
        public float LeftHourTime
        {
            get { return m_LeftHourTime; }
            set { if (m_LeftHourTime != value) { m_LeftHourTime = value; this.OnPropertyChanged("LeftHourTime"); } }
        }
        /// <summary>
        /// 剩余时间分钟
        /// </summary>
        public float LeftMinuteTime
        {
            get { return m_LeftMinuteTime; }
            set { if (m_LeftMinuteTime != value) { m_LeftMinuteTime = value; this.OnPropertyChanged("LeftMinuteTime"); } }
        }

        //数据改变事件
        public event PropertyChangedEventHandler PropertyChanged;
        //通知界面更新UI
        private void OnPropertyChanged(string name)
        {
            // With no subscriber, the setters only store the value.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }


    //温度箱参数设置
    public class WPFArtsShow : INotifyPropertyChanged
    {
        //工艺ID
        public int ID { get; set; }
        //工艺名
        private string m_ArtsName;
        //工艺行
        public List<WPFArtsProcess> m_WPFArtsProcess { get; set; }

        /// <summary>
        /// 工艺名
        /// </summary>
        public string ArtsName
        {
            get { return m_ArtsName; }
            set { if (m_ArtsName != value) { m_ArtsName = value; this.OnPropertyChanged("ArtsName"); } }
        }

        //保存工艺
        public string Save()
        {
            // Returns an empty string when there is no row list, without even the ID and name.
            string m_Info = "";//具体分组数据
            string m_ArtsInfo = "";//设置分组数据
            if (m_WPFArtsProcess != null)
            {
                foreach (WPFArtsProcess group in m_WPFArtsProcess)
                {
                    // No separator is added here. Load later splits the joined text on ';'.
                    m_ArtsInfo += group.Save();
                }
                // Example: ID 3, name "A" and rows "r1;r2;" give "3|A|r1;r2;".
                m_Info = ID.ToString() + "|" + ArtsName + "|" + m_ArtsInfo;

            }
            return m_Info;
        }
        //加载工艺
        public void Load(string str)
        {
            // The try block catches and ignores any exception. A string with only "ID|name"
            // therefore sets ID and ArtsName but leaves the existing row list unchanged.
            string[] datalist = str.Split(new char[] { '|' });
            int index = 0;
            if (datalist != null || datalist.Length > 2)
            {
                try
                {
                    // A non-numeric ID yields 0, because TryParse sets index to 0 on failure.
                    int.TryParse(datalist[0], out index);
                    ID = index;
                    ArtsName = datalist[1];
                    //工艺行载入
                    string[] rowdata = datalist[2].Split(new char[] { ';' });
                    // The row list is replaced, not appended to, so a second Load keeps only its
                    // own rows.
                    m_WPFArtsProcess = new List<WPFArtsProcess>();
                    for (int i = 0; i < rowdata.Length; i++)
                    {
                        // Empty pieces, such as the one after a trailing ';', are skipped.
                        if (rowdata[i] != "")
                        {
                            WPFArtsProcess itemart = new WPFArtsProcess();
                            itemart.Load(rowdata[i]);
                            this.m_WPFArtsProcess.Add(itemart);
                        }
                    }

                }
                catch
                {

                }
            }

        }
        //数据改变事件
        public event PropertyChangedEventHandler PropertyChanged;
        //通知界面更新UI
        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
