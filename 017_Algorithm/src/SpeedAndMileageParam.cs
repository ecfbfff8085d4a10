/*
 * Holds the speed-and-mileage settings (speed source signal, mileage base, counting mode, block
 * index) and handles their XML load and save, plus a bindable wrapper that mirrors edits onto a
 * SpeedAndMileageAlgorithm. SpeedAndMileageParam reads and writes named child elements through
 * ObdeVio.ExtFun. WPFSpeedAndMileageParam keeps its own backing fields, pushes changed mileage
 * base and mode values into the attached algorithm, and raises PropertyChanged so bound views
 * refresh. WPFSpeedAndMileageAlgorithm must be assigned before WPFMode is set, because that setter
 * dereferences it directly.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using ObdeVio;
using System.Windows.Forms;
namespace Algorithm
{
    /// <summary>
    /// 存储速度和里程的相关参数，包括里程工作基准、测量模式和区块索引。
    /// </summary>
    public class SpeedAndMileageParam
    {
        /// <summary>
        /// Element name that SpeedAndMileageGroup uses for the nested parameter node when it loads
        /// and saves.
        /// </summary>
        public const string SPEEDANDMILEAGE = "SpeedAndMileageParam";
        public const string LISTSPEEDANDMILEAGE = "ListSpeedAndMileageParam";

        protected const string XML_DIAMETER = "Diameter";    // 直径
        protected const string XML_MILEAGEBASE = "MileageBase";   // 里程工作基准
        protected const string XML_MODE = "Mode";       // 递增或者递减方式
        protected const string XML_ISCALMILEAGE = "IsCalMileage";  // 是否计算里程
        protected const string XML_BLOCKINDEX = "BlockIndex";      // 区块索引


        /// <summary>
        /// This field is neither written by SaveAlgParam nor compared in IsSameParam.
        /// </summary>
        public Signal m_Signal = null;   // 获取转速的信号
        public float m_MileageBase = 0;   // 里程的工作基准
        public int m_Mode = 0;   // 里程的测量模式
        public long m_BlockIndex = 0;        // 区块索引

        /// <summary>
        /// 构造函数
        /// </summary>
        public SpeedAndMileageParam()
        {
            m_Signal = null;
            m_MileageBase = 0f;
            m_BlockIndex = 0;
        }

        public bool IsSameParam(SpeedAndMileageParam param)
        {
            // Mileage bases are compared with a 1e-7 tolerance, and block index and signal are
            // ignored. Example: bases 5.0 and 5.0 with modes 0 and 1 give false; equal bases with
            // both modes at 0 give true.
            if (Math.Abs(param.m_MileageBase - m_MileageBase) < 0.0000001 && param.m_Mode == m_Mode)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 克隆自身
        /// </summary>
        public SpeedAndMileageParam Clone()
        {
            // This is a shallow copy: value fields are duplicated, and m_Signal still refers to
            // the same Signal object.
            return (SpeedAndMileageParam)(this.MemberwiseClone());
        }

        /// <summary>
        /// 加载算法参数节点
        /// </summary>
        public void LoadAlgParam(XmlNode node)
        {
            int IsCalMileage = 0;  // 是否计算里程，用来兼容老版本
            // IsCalMileage is read into a local variable only and is not stored on this object.
            ObdeVio.ExtFun.GetValue(node, XML_ISCALMILEAGE, ref IsCalMileage);
            ObdeVio.ExtFun.GetValue(node, XML_MODE, ref m_Mode);
            ObdeVio.ExtFun.GetValue(node, XML_MILEAGEBASE, ref m_MileageBase);
            ObdeVio.ExtFun.GetValue(node, XML_BLOCKINDEX, ref m_BlockIndex);
        }

        /// <summary>
        /// 保存算法节点
        /// </summary>
        public void SaveAlgParam(XmlElement node)
        {
            // Writes three elements: MileageBase, Mode and BlockIndex. IsCalMileage and Diameter
            // are not written.
            ObdeVio.ExtFun.AddChild(node, XML_MILEAGEBASE, m_MileageBase);
            ObdeVio.ExtFun.AddChild(node, XML_MODE, m_Mode);
            ObdeVio.ExtFun.AddChild(node, XML_BLOCKINDEX, m_BlockIndex);
        }
    }

    /// <summary>
    /// WPF的数据绑定类
    /// </summary>
    public class WPFSpeedAndMileageParam : INotifyPropertyChanged
    {

        SpeedAndMileageAlgorithm m_SpeedAndMileageAlgorithm = null;
        /// <summary>
        /// WPF绑定的信号
        /// </summary>
        Signal m_WPFSignal = null;
        public  Signal  WPFSignal
        {
             get
            {
                return m_WPFSignal;
            }

           set 
           {  
                m_WPFSignal = value;  
           }
        }

        /// <summary>
        /// WPF绑定的速度和里程算法
        /// </summary>
        public SpeedAndMileageAlgorithm WPFSpeedAndMileageAlgorithm
        {
             get
            {
                return m_SpeedAndMileageAlgorithm;
            }

           set 
           {  
               m_SpeedAndMileageAlgorithm = value;  
           }
        }
        /// <summary>
        /// WPF绑定的里程工作基准
        /// </summary>
        float m_WPFMileageBase;
        public float WPFMileageBase
        {
            get
            {
                return m_WPFMileageBase;
            }
            set
            {
                m_WPFMileageBase = value;  
                // The value is pushed to the algorithm, and the change raised, only when it
                // differs by at least 1e-7. Example: if the algorithm holds 10, setting 10 stores
                // the field silently, while setting 12 updates the algorithm and notifies. With no
                // algorithm attached, only the field changes.
                if (WPFSpeedAndMileageAlgorithm!=null && Math.Abs(value - WPFSpeedAndMileageAlgorithm.MileageBaseData) >= 0.0000001)
                {
                    WPFSpeedAndMileageAlgorithm.MileageBaseData = value;
                    OnPropertyChanged("WPFMileageBase");
                }
            }
        }
        /// <summary>
        /// WPF绑定的方向
        /// </summary>
        int m_WPFMode = 0;
        public int WPFMode
        {
            get 
            {
                return m_WPFMode;
            }

            set 
            {
                m_WPFMode = value;  
                // Writes to the algorithm only when its mode actually differs.
                if (WPFSpeedAndMileageAlgorithm.ModeData != value)
                {
                    WPFSpeedAndMileageAlgorithm.ModeData = value;
                }
                // Mode 0 shows as incrementing (递增); every other value shows as decrementing (递减).
                // Both change notifications fire on every set.
                if(value == 0)
                    WPFModeName = "递增";
                else
                    WPFModeName = "递减";
                OnPropertyChanged("WPFMode");
                OnPropertyChanged("WPFModeName");
            }
        }

        string m_WPFModeName = "递增";
        public string WPFModeName
        {
            get
            {
                return m_WPFModeName;
            }
            set 
            {
                // This setter raises no notification itself; WPFMode raises WPFModeName after it
                // assigns this property.
                m_WPFModeName = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // The null check covers the case where no handler is subscribed, so raising a change
            // then does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
