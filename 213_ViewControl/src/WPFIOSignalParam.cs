/*
 * Describes one monitored IO output: its signal, the relation between its triggers (all or any),
 * the output level, cycle settings and a list of trigger conditions. The relation and output level
 * are kept both as numbers and as display text. Setting the number updates the text, but setting
 * the text does not update the number. SaveParam flattens the output and its triggers into table
 * rows that each repeat the output's three columns. LoadParam reads those rows back, taking the
 * output fields from the first row and each trigger from columns 3 to 5. SaveStopIOParam and
 * LoadStopIOParam use a shorter two-column form for the IO that ends a run.
 */
using System.Collections.Generic;
using Algorithm;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Channel;

namespace ViewControl
{
    public class WPFIOSignalParam : INotifyPropertyChanged
    {

        Signal m_SelectSignal;
        /// <summary>
        /// 选择的将要使用的IO信号
        /// </summary>
        public Signal SelectSignal
        {
            get
            {
                return m_SelectSignal;
            }
            set
            {
                // Compared by reference, as in the other parameter classes, so only a different
                // Signal instance raises SelectSignal.
                if (this.m_SelectSignal != value)
                {
                    m_SelectSignal = value;
                    OnPropertyChanged("SelectSignal");
                }

            }
        }



        /// <summary>
        /// IO所在的硬件通道
        /// </summary>
        public HardChannel m_HardChannel
        {

            get;
            set;

        }



        /// <summary>
        /// The default text matches the default relation value 0.
        /// </summary>
        string m_nRelationName = "同时满足";
        /// <summary>
        /// 满足条件
        /// </summary>
        int m_nRelation = 0;

        public int nRelation
        {
            get
            {
                return m_nRelation;
            }
            // Only 0 and 1 have text; any other value is stored but leaves nRelationName as it
            // was. No PropertyChanged is raised for either property here.
            set
            {
                if (m_nRelation != value)
                {
                    this.m_nRelation = value;
                    if (m_nRelation == 0)
                    {
                        this.nRelationName = "同时满足";
                    }
                    if (m_nRelation == 1)
                    {
                        this.nRelationName = "满足其一";
                    }
                }
            }
        }

        public string nRelationName
        {
            get
            {
                return m_nRelationName;
            }
            // Setting the text does not update nRelation; loading from a table sets nRelation
            // from the text separately.
            set
            {
                if (m_nRelationName != value)
                {
                    this.m_nRelationName = value;



                }


            }
        }

        /// <summary>
        /// The default text "低电平" matches the default output value 0.
        /// </summary>
        string m_OutValueName = "低电平";

        int m_OutValue = 0;


        /// <summary>
        /// 输出值
        /// </summary>
        public int OutValue
        {
            get
            {
                return m_OutValue;
            }
            // Maps 0 to "低电平" and 1 to "高电平"; other values keep the previous text. Like nRelation,
            // this raises no change event.
            set
            {
                if (m_OutValue != value)
                {
                    m_OutValue = value;
                    if (m_OutValue == 0)
                    {
                        this.OutValueName = "低电平";
                    }
                    if (m_OutValue == 1)
                    {
                        this.OutValueName = "高电平";
                    }

                }

            }
        }

        public string OutValueName
        {
            get
            {
                return m_OutValueName;
            }
            // Changing the text alone leaves OutValue untouched; LoadParam and LoadStopIOParam set
            // m_OutValue from the same cell right after.
            set
            {
                if (m_OutValueName != value)
                {
                    this.m_OutValueName = value;
                }
            }
        }





        string _showName;
        /// <summary>
        /// 显示出来的名称
        /// </summary>
        public string ShowName
        {
            get
            {
                return _showName;
            }
            set
            {
                if (_showName != value)
                {
                    _showName = value;
                    OnPropertyChanged("ShowName");
                }
            }
        }

        public ObservableCollection<WPFTrigSignalParam> m_ListWPFTrigSignalParam;

        /// <summary>
        /// Starts at 100; neither save method writes this value or IsCycleSend.
        /// </summary>
        int m_nSendTime = 100;
        /// <summary>
        /// 保持时间
        /// </summary>
        public int SendTime
        {
            get
            {
                return m_nSendTime;
            }
            set
            {
                if (m_nSendTime != value)
                {
                    this.m_nSendTime = value;
                    OnPropertyChanged("SendTime");
                }
            }
        }
        int m_IsCycleSend;
        /// <summary>
        /// 是否循环输出
        /// </summary>
        public int IsCycleSend
        {
            get
            {
                return m_IsCycleSend;
            }
            // Only a positive value changes the display text, to "是"; assigning 0 or a negative
            // value afterwards leaves the text as it was.
            set
            {
                if (m_IsCycleSend != value)
                {
                    this.m_IsCycleSend = value;
                    if (value > 0)
                    {
                        IsCycleSendName = "是";
                    }
                    OnPropertyChanged("IsCycleSend");
                }
            }
        }
        /// <summary>
        /// Initial display text that goes with the default IsCycleSend of 0.
        /// </summary>
        string m_IsCycleSendname = "否";


        public string IsCycleSendName
        {
            get
            {
                return m_IsCycleSendname;
            }
            set
            {
                if (m_IsCycleSendname != value)
                {
                    this.m_IsCycleSendname = value;

                }
            }
        }

            bool m_CanModify = true;
            public bool CanModify
            {
                get
                {
                    return m_CanModify;
                }
                // Always stores the value, pushes it to every trigger currently in the list, and
                // then raises CanModify, even when the value is unchanged.
                set
                {
                    m_CanModify = value;
                    SetTrigSingalModify(m_CanModify);
                    OnPropertyChanged("CanModify");
                }
            }
            void SetTrigSingalModify(bool canmodify)
            {
                foreach (WPFTrigSignalParam param in this.m_ListWPFTrigSignalParam)
                {
                    param.CanModify = canmodify;
                }
            }
            /// <summary>
            /// The trigger list is created here, so SetTrigSingalModify, SaveParam and LoadParam
            /// can iterate it without a null check as long as the public field is not replaced.
            /// </summary>
            public WPFIOSignalParam()
            {
                m_ListWPFTrigSignalParam = new ObservableCollection<WPFTrigSignalParam>();
            }
            public string ID
            {
                get;
                set;
            }
            public bool IsOutput
            {
                get;
                set;
            }

            #region INotifyPropertyChanged成员


            public event PropertyChangedEventHandler PropertyChanged;

            private void OnPropertyChanged(string name)
            {
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }
            #endregion

            /// <summary>
            /// 返回选择IO对应的参数
            /// </summary>
            public List<List<string>> SaveParam()
            {
                List<List<string>> lststr = new List<List<string>>();
                List<string> lstitem = new List<string>();
                if (this.SelectSignal != null)
                {
                    lstitem.Add(SelectSignal.GetName());
                    lstitem.Add(nRelationName);
                    lstitem.Add(OutValueName);
                    // Each trigger row repeats the output's three columns, so
                    // WPFIOWorkSetParam.LoadParam can regroup the rows by column 0.
                    if (this.m_ListWPFTrigSignalParam.Count > 0)
                    {
                        foreach (WPFTrigSignalParam param in this.m_ListWPFTrigSignalParam)
                        {
                            List<string> lst = new List<string>();
                            lst.AddRange(lstitem);
                            lst.AddRange(param.SaveParam());
                            lststr.Add(lst);
                        }
                    }
                    else
                    {
                        lststr.Add(lstitem);
                    }
                }
                return lststr;
            }
            /// <summary>
            /// 加载IO监控参数
            /// </summary>
            /// <param name="lstAllStr">参数字符串队列</param>
            public void LoadParam(List<List<string>> lstAllStr)
            {
                if (ViewControl.ExportAndImportFile.GetIOSelectSignalFromParam(lstAllStr[0][0]) == null)
                {
                    this.SelectSignal = null;
                }
                else
                {
                    this.SelectSignal = ViewControl.ExportAndImportFile.GetIOSelectSignalFromParam(lstAllStr[0][0]).m_Signal;
                }
                this.nRelationName = lstAllStr[0][1];
                // The field is written directly, so the nRelation setter cannot overwrite the
                // loaded text. "满足其一" gives 1, and any other text gives 0.
                this.m_nRelation = lstAllStr[0][1] == "满足其一" ? 1 : 0;
                this.OutValueName = lstAllStr[0][2];
                // Same approach for the level: "高电平" gives 1, and any other text gives 0.
                this.m_OutValue = lstAllStr[0][2] == "高电平" ? 1 : 0;

                // Column 3 is the first trigger column; a row saved with no triggers has only
                // three columns.
                if (lstAllStr[0].Count > 3 && !string.IsNullOrEmpty(lstAllStr[0][3]))
                {                
                    // Triggers are added whether or not their own signal lookup succeeded;
                    // WPFTrigSignalParam.LoadParam leaves SelectSignal null in that case.
                    foreach (List<string> lstitem in lstAllStr)
                    {
                        WPFTrigSignalParam wpfTrigSignalParam = new WPFTrigSignalParam();
                        wpfTrigSignalParam.LoadParam(lstitem);
                        this.m_ListWPFTrigSignalParam.Add(wpfTrigSignalParam);

                    }
                }

            }

            /// <summary>
            /// 返回选择IO方案结束监测对应的IO参数
            /// </summary>
            public List<string> SaveStopIOParam()
            {
                List<string> lststr = new List<string>();
                if (SelectSignal == null)
                {
                    lststr.Add("");
                }
                else
                {
                    lststr.Add(SelectSignal.GetName());
                }
                lststr.Add(OutValueName);

                return lststr;
            }

            
            /// <summary>
            /// Requires two cells, the signal name and the level text. An unresolved name leaves
            /// SelectSignal null, which makes WPFIOWorkSetParam.LoadStopIOParam drop the row.
            /// </summary>
            internal void LoadStopIOParam(List<string> lstitem)
            {
                if (ViewControl.ExportAndImportFile.GetIOSelectSignalFromParam(lstitem[0]) == null)
                {
                    this.SelectSignal = null;
                }
                else
                {
                    this.SelectSignal = ViewControl.ExportAndImportFile.GetIOSelectSignalFromParam(lstitem[0]).m_Signal;
                }

                this.OutValueName = lstitem[1];
                // As in LoadParam, the field is set directly so the text read from the row stays
                // as it is.
                this.m_OutValue = lstitem[1] == "高电平" ? 1 : 0;
               
            }


        }

    }
