/*
 * Bindable settings for one signal channel: its signal, channel name, sensor id, and a current and
 * a default position, each set from its own Clone of the given PositionInfo. Static helpers parse
 * and validate position text made of a positive number followed by a direction letter, and build
 * default positions from an index. IsEnable also switches the border background between gray and
 * white. SaveLayOut writes the name, id and position to XML, and the static LoadLayOut reads them
 * back without creating an instance.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using ObdeVio;
namespace MilaRix
{
    public class WpfSensorParam : INotifyPropertyChanged
    {
        /// <summary>
        /// 方向数
        /// </summary>
        private const int DirectionCount = 3;

        #region 布局参数

        public const string XML_SENSORPARAMS = "SensorParams";
        public const string XML_SENSORPARAM = "SensorParam";
        private const string XML_CHANNELNAME = "ChannelName";
        private const string XML_SENSORID = "SensorId";

        #endregion

        /// <summary>
        /// 信号
        /// </summary>
        private Algorithm.Signal m_Signal;

        private string _ChannelName;

        /// <summary>
        /// 默认的位置信息
        /// </summary>
        private PositionInfo m_DefaultPositionInfo;
        /// <summary>
        /// 位置信息
        /// </summary>
        private PositionInfo m_PositionInfo;

        /// <summary>
        /// 传感器ID -- 和其他的几个窗口上的设备ID都是同一个
        /// </summary>
        private int _SensorId;

        /// <summary>
        /// 是否可用
        /// </summary>
        private bool _IsEnable;

        #region 构造方法
        /// <summary>
        /// Clones are taken for both position fields so the current and default positions are
        /// separate objects from the argument and from each other.
        /// </summary>
        public WpfSensorParam(Algorithm.Signal signal, string channelName, PositionInfo info, int sensorId)
        {
            m_Signal = signal;
            _ChannelName = channelName;
            m_PositionInfo = info.Clone();
            m_DefaultPositionInfo = info.Clone();
            _SensorId = sensorId;
            // Goes through the property, not the field, so BordrBackGround starts out gray.
            IsEnable = false;
        }
        #endregion

        #region 静态属性

        /// <summary>
        /// 获得位置号和方向
        /// </summary>
        public static bool GetPositionNumber(string strPosition, out int positionNum, out string direction)
        {
            // The outputs are preset so callers get -1 and an empty direction when the text is
            // empty or has no direction letter.
            positionNum = -1;
            direction = "";
            bool isSuccess = false;

            // 先判断方向
            if (!string.IsNullOrEmpty(strPosition))
            {
                // The direction is chosen by letter priority, not by position in the text: "1yx"
                // contains x, so x is tried even though y comes first. Matching is case-sensitive,
                // so "3X" has no direction.
                if (strPosition.Contains("x"))
                {
                    direction = "x";
                }
                else if (strPosition.Contains("y"))
                {
                    direction = "y";
                }
                else if (strPosition.Contains("z"))
                {
                    direction = "z";
                }

                // 再判断截取出的数据是否是数字
                if (!string.IsNullOrEmpty(direction))
                {
                    // The letter must occur only at the end: IndexOf finds the first occurrence.
                    // "x3" gives index 0, and "2xx" gives index 1, not 2, so both fail.
                    int index = strPosition.IndexOf(direction);
                    if (index == strPosition.Length - 1)
                    {
                        string strNumber = strPosition.Substring(0, strPosition.Length - 1);
                        if (!string.IsNullOrEmpty(strNumber))
                        {
                            // TryParse overwrites positionNum, setting it to 0 on failure; callers
                            // that ignore the return value can therefore see 0 or a non-positive
                            // number.
                            if (int.TryParse(strNumber, out positionNum))
                            {
                                // Zero and negatives are rejected: "3z" succeeds with 3 and z,
                                // while "0x" fails.
                                if (positionNum > 0)
                                {
                                    isSuccess = true;
                                }
                            }

                        }
                    }
                }
            }

            return isSuccess;
        }
        /// <summary>
        /// 判断输入框位置是否正确
        /// 格式：数字加方向
        /// </summary>
        public static bool IsPositionRight(string strPosition)
        {
            // 已知用户只会输入x、y和z三个表示方向的字母
            int positionNum = -1;
            string direction;
            // Validation is the same parse, so any text accepted here is one that ResultData and
            // PositionInfo can split into a number and a direction.
            bool isSuccess = GetPositionNumber(strPosition, out positionNum, out direction);
            return isSuccess;
        }

        /// <summary>
        /// 判断Sensor Id 是否正确
        /// </summary>
        public static bool IsSensorIdRight(string strSensorId)
        {
            bool flag = false;
            int sensorId;
            if (!string.IsNullOrEmpty(strSensorId))
            {
                // Any text int.TryParse accepts passes, including zero and negative numbers such
                // as "-1".
                if (int.TryParse(strSensorId, out sensorId))
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// 获得默认的位置信息
        /// </summary>
        public static void GetDefaultPosition(int index, out PositionInfo info)
        {
            // Three consecutive indexes share one position number. Index 5 gives 5 / 3 + 1 = 2
            // with direction index 5 % 3 = 2.
            int positionNum = index / DirectionCount + 1; //位置号是从1开始的
            string direction = PositionInfo.GetDirectionString(index % DirectionCount);
            string position = positionNum + direction;//传感器位置1x,传感器位置1y以此类推
            info = new PositionInfo(positionNum, direction, position);
        }
        #endregion

        #region 属性...
        /// <summary>
        /// 获得数据
        /// </summary>
        public Algorithm.Signal GetSignal()
        {
            return m_Signal;
        }

        /// <summary>
        /// 通道名称
        /// </summary>
        public string ChannelName
        {
            get { return _ChannelName; }
            set
            {
                _ChannelName = value;
                // The constant's text equals the property name, so binding notifications depend on
                // the two staying identical.
                OnPropertyChanged(XML_CHANNELNAME);
            }
        }

        /// <summary>
        /// 默认位置
        /// </summary>
        public string DefaultPosition
        {
            get { return m_DefaultPositionInfo.m_Position; }
        }

        /// <summary>
        /// 传感器位置
        /// </summary>
        public string Position
        {
            get { return m_PositionInfo.m_Position; }
            set
            {
                // The text is stored through SetPosition, and only the Position notification is
                // raised.
                m_PositionInfo.SetPosition(value);
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// 位置号
        /// </summary>
        public int PositionNum
        {
            get { return m_PositionInfo.m_PositionNumber; }
        }

        /// <summary>
        /// 通道值
        /// 获得指定长度的字符串
        /// </summary>
        public string GetExportPosition(int length)
        {
            // Pads on the left with zeros up to the requested length: "1x" with length 4 gives
            // "001x". Text already that long or longer is returned unchanged.
            string position = m_PositionInfo.m_Position;

            // 读取的数据需要用0按左补足长度
            while (position.Length < length)
            {
                position = "0" + position;
            }
            return position;
        }

        /// <summary>
        /// 传感器ID
        /// </summary>
        public int SensorId
        {
            get { return _SensorId; }
            set
            {
                _SensorId = value;
                OnPropertyChanged(XML_SENSORID);
            }
        }

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool IsEnable
        {
            get { return _IsEnable; }
            set
            {
                _IsEnable = value;
                // The background is recomputed before notifying, so listeners reading
                // BordrBackGround on either notification get the new brush.
                BordrBackGround = GetBordrBackGround(value);
                OnPropertyChanged("IsEnable");
                OnPropertyChanged("BordrBackGround");
            }
        }

        /// <summary>
        /// 计算背景色
        /// </summary>
        private Brush GetBordrBackGround(bool isEnable)
        {
            Brush bgcolor = Brushes.Gray;
            if (isEnable)
            {
                bgcolor = Brushes.White;
            }
            return bgcolor;
        }
        /// <summary>
        /// 边缘背景色
        /// </summary>
        public Brush BordrBackGround { get; set; }

        #endregion

        #region 事件处理...
        // 数据更改通知
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region 复制参数
        /// <summary>
        /// 复制参数
        /// </summary>
        public void CopyParam(int sensorId, PositionInfo positionInfo)
        {
            // Writes fields and positions directly without notifications, and sets both the
            // current and the default position to the same text.
            _SensorId = sensorId;
            m_PositionInfo.SetPosition(positionInfo.m_Position);
            m_DefaultPositionInfo.SetPosition(positionInfo.m_Position);
        }
        #endregion

        #region 保存布局
        /// <summary>
        /// 保存布局参数
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            ExtFun.AddChild(element, XML_CHANNELNAME, _ChannelName);
            ExtFun.AddChild(element, XML_SENSORID, _SensorId);
            // The position is written as a nested "PositionInfo" element; LoadLayOut looks up this
            // same name.
            var xmlPosition = element.OwnerDocument.CreateElement("PositionInfo");
            m_PositionInfo.SaveLayOut(xmlPosition);
            element.AppendChild(xmlPosition);
        }

        /// <summary>
        /// 加载布局参数
        /// </summary>
        public static bool LoadLayOut(XmlNode node, out string channelName, out int sensorId, out PositionInfo positionInfo)
        {
            // The outputs are preset so they are defined even on an early false return, which can
            // leave them partly filled.
            channelName = "";
            sensorId = -1;
            positionInfo = null;

            ExtFun.GetValue(node, XML_CHANNELNAME, ref channelName);
            if (string.IsNullOrEmpty(channelName))
            {
                return false;
            }

            ExtFun.GetValue(node, XML_SENSORID, ref sensorId);
            // A stored -1, or an id left at its initial -1, makes the whole entry invalid.
            if (sensorId == -1)
            {
                return false;
            }

            bool flag = false;
            // A missing PositionInfo child, or a failed PositionInfo.LoadLayOut, returns false
            // even though the name and id were read.
            var xmlPosition = node.SelectSingleNode("PositionInfo");
            if (xmlPosition != null)
            {
                flag = PositionInfo.LoadLayOut(xmlPosition, out positionInfo);
            }
            if (!flag)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
