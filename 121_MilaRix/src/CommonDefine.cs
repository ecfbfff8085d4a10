/*
 * Collects shared definitions for a modal subsystem. CommonDefine fixes, once, a base folder under
 * Utility.BaseDir and two XML file paths inside it, and creates the folder when it is absent.
 * SwitchDefine holds fixed string keys, and IdentifyModuleCfg is a mutable holder of sweep numbers
 * and a PurityChannelItem list. WpfSpiritValue is a bindable row whose setters call
 * OnPropertyChanged. The types share no state, and CommonDefine's values exist from the first read
 * of any of its static members.
 */
using System.Collections.Generic;
using ObdeVio;
using System.IO;

namespace MilaRix
{
    public class CommonDefine
    {
        public static readonly string ModalSystemBaseDir;   //整个模态系统的基础目录

        public static readonly string ModalFilePath; //保存模态文件所在路径
        public static readonly string ChannelFilePath;//保存在哪个文件所选的通道

        public static readonly string PurityModel; //试验模型
        public static readonly string Model;  //激振模型

        /// <summary>
        /// Runs once, before the first read of any static field, so the paths stay fixed for the
        /// life of the process. If creating the folder throws, the runtime raises
        /// TypeInitializationException on that access and on every later access to CommonDefine.
        /// </summary>
        static CommonDefine()
        {
            PurityModel = "PurityModel";
            Model = "Model";
            ModalSystemBaseDir = System.IO.Path.Combine(Utility.BaseDir, "ModalSystem");
            // Directory.CreateDirectory also builds missing parent folders and does nothing if the
            // folder already exists, so this check only skips a needless call.
            if (!System.IO.Directory.Exists(ModalSystemBaseDir))
            {
                System.IO.Directory.CreateDirectory(ModalSystemBaseDir);
            }

            // Only the folder is created here; the two XML files are neither created nor checked.
            ModalFilePath = Path.Combine(ModalSystemBaseDir, "ModalFilePath.xml");
            ChannelFilePath = Path.Combine(ModalSystemBaseDir, "SensorChannel.xml");
        }

    }
    /// <summary>
    /// These are const, so their values are copied into every assembly that reads them; changing
    /// one means those callers must be rebuilt too.
    /// </summary>
    public class SwitchDefine
    {
        /*开关定义*/
        public const string SWITCHTUNEANALYSISPATH = "SwitchTuneAnalysisPath";   //修改调平分析路径
        public const string SWITCHUNACCEPTRECALFORCE = "SwitchUnacceptRecalForce";//调平不接受重新建议力标识
        public const string SWITCHUNACCEPTRESET = "SwitchUnacceptReset";          //调平不接受直接重置标识
        public const string SWITCHACCEPTRESULT = "SwitchAcceptResult";            //直接接受调平结果标识
    }
    
    public class IdentifyModuleCfg
    {
        private float m_StartFreq;
        private float m_EndFreq;
        private int m_StepCount;
        private float m_StandTime;
        private float m_MageValue;
        private float m_ResFreq;
        private float m_ResDamp;
        
        public List<PurityChannelItem> ChannelItems ; //信号发生器参数集合

        /// <summary>
        /// Everything starts at 0 except the stand time, which starts at 20; m_ResFreq and
        /// m_ResDamp are not assigned here and keep the field default of 0.
        /// </summary>
        public IdentifyModuleCfg()
        {
            m_StartFreq = 0;
            m_EndFreq = 0;
            m_StepCount = 0;
            m_StandTime = 20;
            m_MageValue = 0;
            ChannelItems = new List<PurityChannelItem>();
        }

        /// <summary>
        /// Replaces the contents rather than the list object, so code holding ChannelItems keeps a
        /// valid reference, and the items are shared, not cloned. A null argument throws
        /// NullReferenceException after the list has already been cleared. Passing ChannelItems
        /// itself leaves it empty, because Clear runs before the copy.
        /// </summary>
        public void SetSignalSourceParam(List<PurityChannelItem> channelItems)
        {
            ChannelItems.Clear();
            foreach (PurityChannelItem item in channelItems)
            {
                ChannelItems.Add(item);
            }
        }

        public void SetStartFreq(float num)
        {
            m_StartFreq = num;
        }

        public float GetStartFreq()
        {
            return m_StartFreq;
        }

        public void SetEndFreq(float num)
        {
            m_EndFreq = num;
        }

        public float GetEndFreq()
        {
            return m_EndFreq;
        }

        public void SetStepCount(int num)
        {
            m_StepCount = num;
        }

        public int GetStepCount()
        {
            return m_StepCount;
        }

        public void SetStandTime(float num)
        {
            m_StandTime = num;
        }

        public float GetStandTime()
        {
            return m_StandTime;
        }

        public void SetMageValue(float num)
        {
            m_MageValue = num;
        }

        public float GetMageValue()
        {
            return m_MageValue;
        }

        public void SetResFreq(float num)
        {
            m_ResFreq = num;
        }
        public float GetResFreq()
        {
            return m_ResFreq;
        }

        public void SetResDamp(float num)
        {
            m_ResDamp = num;
        }

        public float GetResDamp()
        {
            return m_ResDamp;
        }
    }

        /// <summary>
        /// WPF界面模态数据精灵值
        /// </summary>
        public class WpfSpiritValue : ObdeVio.NotifyPropertyChanged
        {
            private int _ProjectIndex;      //工程中的精灵索引
            private int _SpiritIndex;       //当前数据中的精灵索引
            private float _MeaNodeID;       //测量点节点ID
            private double _Ratio;          //工程模版中精灵与测量节点米的比例
            private string _ShowRatio;      //界面显示的精灵之比/米比
            private string _Direction;      //界面显示的精灵朝向(运动,静止)

            /// <summary>
            /// Fields are written directly, so no notification fires during construction, and
            /// ShowRatio and Direction stay null until they are set. Name is the MultiLanguage text
            /// for id 41221 followed by the one-based index: spiritIndex 0 appends "1".
            /// </summary>
            public WpfSpiritValue(int proIndex, int spiritIndex, float meaNum, double ratio)
            {
                _ProjectIndex = proIndex;
                _SpiritIndex = spiritIndex;
                _MeaNodeID = meaNum;
                _Ratio = ratio;

                Name = ObdeVio.MultiLanguage.GetText(41221) + (spiritIndex + 1);
            }
            /// <summary>
            /// Unlike the properties below, Name calls no OnPropertyChanged, so a bound view sees a
            /// change only when it rereads the value.
            /// </summary>
            public string Name { get; set; }        //界面显示的精灵名称

            public int ProjectIndex
            {
                get { return _ProjectIndex; }
                // Each setter here calls OnPropertyChanged even when the value is unchanged, and
                // passes a literal name that must be renamed together with its property.
                set
                {
                    _ProjectIndex = value;
                    OnPropertyChanged("ProjectIndex");
                }
            }

            public int SpiritIndex
            {
                get { return _SpiritIndex; }
                set
                {
                    _SpiritIndex = value;
                    OnPropertyChanged("SpiritIndex");
                }
            }

            public float MeaNodeID
            {
                get { return _MeaNodeID; }
                set
                {
                    _MeaNodeID = value;
                    OnPropertyChanged("MeaNodeID");
                }
            }

            public double Ratio
            {
                get { return _Ratio; }
                set
                {
                    _Ratio = value;
                    OnPropertyChanged("Ratio");
                }
            }

            public string ShowRatio
            {
                get { return _ShowRatio; }
                set
                {
                    _ShowRatio = value;
                    OnPropertyChanged("ShowRatio");
                }
            }

            public string Direction
            {
                get { return _Direction; }
                set
                {
                    _Direction = value;
                    OnPropertyChanged("Direction");
                }
            }

        }
}
