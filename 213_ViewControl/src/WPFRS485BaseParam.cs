/*
 * Represents one bindable row of RS485 settings: a hardware channel, a start/stop/hold state and
 * up to eight float parameters. Assigning RS485HardChannel refreshes the displayed channel name
 * and the RS422Param taken from the channel's measure info. SaveParam turns the row into a list of
 * strings, and LoadParam reads such a list back by looking up the channel by name and then
 * parsing, per measure type, only the parameters that type uses, with range clamping for some of
 * them. PropertyChanged is raised for the channel name, the state and CanModify, but not when
 * Param1 to Param8 change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Channel;

namespace ViewControl
{
    public class WPFRS485BaseParam : INotifyPropertyChanged
    {
        private string m_StartAndStop = "停止";
        /// <summary>
        /// The defaults describe a stopped row: state 1 together with its text.
        /// </summary>
        private int m_nStartAndStopEquip = 1;
        //串口1的通道

        private string m_RS485ChannelName;
        private Channel.HardChannel m_hardChannel = null;
        /// <summary>
        /// Taken from the channel's m_MeasureInfo; it is null when there is no channel or when the
        /// measure info is not an RS422Param.
        /// </summary>
        public RS422Param RSRS422Param { get; set; }

        public HardChannel RS485HardChannel
        {
            get
            {
                return m_hardChannel;
            }
            set
            {
                // Assigning the same channel again changes nothing and raises no notification.
                if (m_hardChannel != value)
                {
                    m_hardChannel = value;
                    // A null channel clears both the name and the measure info.
                    RS485ChannelName = m_hardChannel != null ? m_hardChannel.GetDetail() : null;
                    RSRS422Param = m_hardChannel != null ? m_hardChannel.m_MeasureInfo as RS422Param : null;//获取通道信息
                }
            }
        }

        /// <summary>
        /// Set by the RS485HardChannel setter and read by SaveParam as the key that LoadParam later
        /// uses to find the channel again.
        /// </summary>
        public string RS485ChannelName
        {
            get
            {
                return m_RS485ChannelName;
            }
            set
            {
                if (m_RS485ChannelName != value)
                {
                    m_RS485ChannelName = value;
                    OnPropertyChanged("RS485ChannelName");
                }
            }
        }

        /// <summary>
        /// 修改状态
        /// </summary>
        public int StartAndStopStatus
        {
            get
            {
                return m_nStartAndStopEquip;
            }
            set
            {
                //如果和前置条件不符合，则把数字和字符串都变为保持。
                if (m_nStartAndStopEquip != value)
                {
                    // 0 means start, 1 means stop and any other value means hold, so 2 shows the
                    // hold text. StartOperate skips only rows with 2, and SetStatus acts only on 0
                    // and 1; a value such as 5 therefore shows hold but still has its parameters
                    // sent by StartOperate.
                    m_nStartAndStopEquip = value;
                    if (value == 0)
                    {
                        StartAndStop = "启动";
                    }
                    else if (value == 1)
                    {
                        StartAndStop = "停止";
                    }
                    else
                    {
                        StartAndStop = "保持";
                    }
                    // The names raised are "StartAndStopEquip" and "StartAndStop"; the
                    // StartAndStop setter raises no notification of its own.
                    OnPropertyChanged("StartAndStopEquip");
                    OnPropertyChanged("StartAndStop");
                }
            }
        }

        private bool m_CanModify = true;
        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool CanModify
        {
            get { return m_CanModify; }
            set
            {
                m_CanModify = value;
                OnPropertyChanged("CanModify");
            }
        }

        public string StartAndStop
        {
            get
            {
                return m_StartAndStop;
            }
            set
            {
                if (m_StartAndStop != value)
                {
                    m_StartAndStop = value;
                }
            }
        }

        /// <summary>
        /// The number of parameters in use depends on the measure type: HUBY uses one; LSJSY_H,
        /// 830ANeng, WD and SSJ use two; LSJSY_T, Weogram and TDSP use four; YDHCGQ uses seven.
        /// Param8 is neither saved nor sent, and none of these setters raises a change
        /// notification.
        /// </summary>
        public float m_Param1;
        public float Param1
        {
            get
            {
                return m_Param1;
            }
            set
            {
                if (m_Param1 != value)
                {
                    m_Param1 = value;
                }
            }
        }

        public float m_Param2;
        public float Param2
        {
            get
            {
                return m_Param2;
            }
            set
            {
                if (m_Param2 != value)
                {
                    m_Param2 = value;
                }
            }
        }

        public float m_Param3;
        public float Param3
        {
            get
            {
                return m_Param3;
            }
            set
            {
                if (m_Param3 != value)
                {
                    m_Param3 = value;
                }
            }
        }

        public float m_Param4;
        public float Param4
        {
            get
            {
                return m_Param4;
            }
            set
            {
                if (m_Param4 != value)
                {
                    m_Param4 = value;
                }
            }
        }

        public float m_Param5;
        public float Param5
        {
            get
            {
                return m_Param5;
            }
            set
            {
                if (m_Param5 != value)
                {
                    m_Param5 = value;
                }
            }
        }

        public float m_Param6;
        public float Param6
        {
            get
            {
                return m_Param6;
            }
            set
            {
                if (m_Param6 != value)
                {
                    m_Param6 = value;
                }
            }
        }

        public float m_Param7;
        public float Param7
        {
            get
            {
                return m_Param7;
            }
            set
            {
                if (m_Param7 != value)
                {
                    m_Param7 = value;
                }
            }
        }

        public float m_Param8;
        public float Param8
        {
            get
            {
                return m_Param8;
            }
            set
            {
                if (m_Param8 != value)
                {
                    m_Param8 = value;
                }
            }
        }

        public bool IsReady { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// 保存参数
        /// </summary>
        /// <returns></returns>
        public List<string> SaveParam()
        {
            // Layout: index 0 holds the channel name, index 1 the state, and indexes 2 to 8 hold
            // Param1 to Param7 as text; LoadParam and InitParam read the same positions.
            return new List<string>()
            {
                RS485ChannelName,
                StartAndStopStatus.ToString(),
                Param1.ToString(),Param2.ToString(),Param3.ToString(),Param4.ToString(),
                Param5.ToString(),Param6.ToString(),Param7.ToString()
            };
        }

        /// <summary>
        /// 导入参数
        /// </summary>
        public void LoadParam(List<string> lststr)
        {
            // An unknown name clears the channel, which also clears the name and RS422Param; when
            // the name is found, the lookup runs a second time to assign the channel.
            if (ExportAndImportFile.GetRS485HardChannel(lststr[0]) == null)
            {
                RS485HardChannel = null;
            }
            else
            {
                RS485HardChannel = ExportAndImportFile.GetRS485HardChannel(lststr[0]);
            }
            // A state that does not parse becomes 0, which is the start state.
            int etstar = 0;
            int.TryParse(lststr[1], out etstar);
            StartAndStopStatus = etstar;

            //如果未找到通道则默认显示停止
            if (RS485HardChannel != null)
            {
                // Parameters are loaded only for a channel that was found; otherwise Param1 to
                // Param8 keep whatever values they had before.
                RSRS422Param = RS485HardChannel.m_MeasureInfo as RS422Param;
                InitParam(lststr);
            }
        }

        /// <summary>
        /// 加载参数
        /// </summary>
        /// <param name="lststr"></param>
        private void InitParam(List<string> lststr)
        {
            // Expects the SaveParam layout. It removes the first two entries from the caller's
            // list, so afterwards index 0 is Param1, and the list passed to LoadParam is changed
            // by this call. Any value that fails to parse becomes 0.
            if (lststr.Count <= 0)
            {
                return;
            }
            lststr.RemoveRange(0, 2);
            float every = 0f;
            // Each case reads only as many entries as StartOperate sends for that type;
            // ShutterCtrl and the default case read nothing.
            switch (RS485HardChannel.MeasureType)//高度角计算仪
            {
                case (int)eMeasureType.eMeasureTypeRS485LSJSY_H://测试角
                case (int)eMeasureType.eMeasureTypeRS485LSJSY_T://托院角
                    {
                        float.TryParse(lststr[0], out every);
                        Param1 = every;

                        float.TryParse(lststr[1], out every);
                        Param2 = every;

                        if (RS485HardChannel.MeasureType == (int)eMeasureType.eMeasureTypeRS485LSJSY_T)//托院角
                        {
                            float.TryParse(lststr[2], out every);
                            Param3 = every;

                            float.TryParse(lststr[3], out every);
                            Param4 = every;
                        }
                        break;
                    }
                case (int)eMeasureType.eMeasureTypeRS485Weogram://温度传感器
                case (int)eMeasureType.eMeasureTypeRS485TDSP:
                    {
                        float.TryParse(lststr[0], out every);
                        Param1 = every;

                        float.TryParse(lststr[1], out every);
                        Param2 = every;

                        // Param3 is kept below 10: 12 becomes 9.9, 10 itself becomes 9.9, -3
                        // becomes 0, and 5 stays 5.
                        float.TryParse(lststr[2], out every);
                        if (every >= 10.0f)
                        {
                            every = 9.9f;
                        }
                        else if (every <= 0.0f)
                        {
                            every = 0.0f;
                        }

                        Param3 = every;

                        float.TryParse(lststr[3], out every);
                        Param4 = every;
                        break;
                    }
                case (int)eMeasureType.eMeasureTypeRS485830ANeng://毅能达
                case (int)eMeasureType.eMeasureTypeRS485WD://自动上下料机械手
                case (int)eMeasureType.eMeasureTypeRS485SSJ:
                    {
                        float.TryParse(lststr[0], out every);
                        Param1 = every;

                        float.TryParse(lststr[1], out every);
                        Param2 = every;
                        break;
                    }
                case (int)eMeasureType.eMeasureTypeRS485YDHCGQ://遥感灯
                    {
                        float.TryParse(lststr[0], out every);
                        Param1 = every;

                        // Param2 is held to the range -40 to 150, so 200 becomes 150 and -50
                        // becomes -40.
                        float.TryParse(lststr[1], out every);
                        if (every >= 150.0f)
                        {
                            every = 150.0f;
                        }
                        else if (every <= -40.0f)
                        {
                            every = -40.0f;
                        }
                        Param2 = every;


                        float.TryParse(lststr[2], out every);
                        // Param3's range depends on Param1, which has already been read. The
                        // eRestart_Focus type clamps it to -40 to 150, the eRestart_Campos type
                        // clamps it to 0 to 100, and any other Param1 leaves it unclamped; with
                        // eRestart_Campos, for example, 120 becomes 100.
                        if (Param1 == (float)eRestartType.eRestart_Focus)
                        {
                            if (every >= 150.0f)
                            {
                                every = 150.0f;
                            }
                            else if (every <= -40.0f)
                            {
                                every = -40.0f;
                            }
                        }
                        else if (Param1 == (float)eRestartType.eRestart_Campos)
                        {
                            if (every >= 100.0f)
                            {
                                every = 100.0f;
                            }
                            else if (every <= 0.0f)
                            {
                                every = 0.0f;
                            }
                        }

                        Param3 = every;

                        float.TryParse(lststr[3], out every);
                        Param4 = every;

                        float.TryParse(lststr[4], out every);
                        Param5 = every;

                        float.TryParse(lststr[5], out every);
                        Param6 = every;

                        float.TryParse(lststr[6], out every);
                        Param7 = every;

                        break;
                    }
                case (int)eMeasureType.eMeasureTypeRS485ShutterCtrl://入瞳继功放控制
                    {
                        break;
                    }
                case (int)eMeasureType.eMeasureTypeRS485HUBY://虎波灯牌开关机
                    {
                        float.TryParse(lststr[0], out every);
                        Param1 = every;
                        break;
                    }
                default:
                    break;
            }
        }
    }
}
