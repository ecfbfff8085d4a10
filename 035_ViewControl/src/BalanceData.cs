/*
 * Keeps one set of balancing data per UserControl in a static map, creating it on first request
 * and dropping it on removal. Each set groups a first setup, two weights, initial and current
 * entities and a calibration weight, and moves them to and from XML as named child elements. Save
 * writes the six children under the given element, and Load reads them back by the same names, so
 * a saved node can be loaded again. A few static fields are shared by every instance.
 */
using System.Collections.Generic;
using System.Xml;
using System.Windows.Controls;

namespace ViewControl
{
    public class BalanceData
    {
        public const int RealIndex = 8;
        public const int VirIndex = 9;
        public const int TwoXRealIndex = 16;
        public const int TwoXVirIndex = 17;

        /// <summary>
        /// 算法名称
        /// </summary>
        public string AlgName;

        /// <summary>
        /// Created lazily by GetBalanceData and keyed by the control object; an entry stays until
        /// RemoveBalanceData drops it.
        /// </summary>
        private static Dictionary<UserControl, BalanceData> dic;
        public BalanceFirstSetup FirstSetup;
        public BalanceWeight Weight1;
        public BalanceWeight Weight2;
        public BalanceEntity InitData;
        public BalanceEntity CurrentData;
        public CalWeightEntity CalWeight;

        /// <summary>
        /// False：载入数据文件时标定配重修整真数据，True：载入数据文件时标定配重修整虚拟数据
        /// </summary>
        public bool IsRealTimeData;
        
        /// <summary>
        /// 记录当前的标定配重通道
        /// </summary>
        public int CalWeightIndex;
        /// <summary>
        /// Static, so one value is shared by every control's data, unlike the instance fields
        /// above.
        /// </summary>
        public static double m_dbAutoScaleCoief;
        public static Algorithm.IFindSignal m_FindSignal;
        /// <summary>
        /// Returns the same instance for the same control on every call. The first call for a
        /// control builds a new one, whose constructor also calls readBalanceSetting. After
        /// RemoveBalanceData, the next call yields a fresh default instance.
        /// </summary>
        public static BalanceData GetBalanceData(UserControl userControl)
        {
            if (dic == null)
            {
                dic = new Dictionary<UserControl, BalanceData>();
            }
            if(!dic.ContainsKey(userControl))
            {
                dic.Add(userControl,new BalanceData());
            }
            return dic[userControl];
        }

        /// <summary>
        /// Does nothing when the map was never created or the control has no entry.
        /// </summary>
        public static void RemoveBalanceData(UserControl userControl)
        {
            if (dic!=null)
            {
                if (dic.ContainsKey(userControl))
                {
                    dic.Remove(userControl);
                }
            }
        }


        /// <summary>
        /// Shared by all instances and false until set.
        /// </summary>
        private static bool isSupportVectorCombine;
        /// <summary>
        /// 是否支持矢量合成
        /// </summary>
        public static bool IsSupportVectorCombine
        {
            get { return BalanceData.isSupportVectorCombine; }
            set { BalanceData.isSupportVectorCombine = value; }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="node"></param>
        public void Load(XmlNode node)
        {
            // Each section is optional: a missing child leaves that part with the values it
            // already held, so loading into a reused instance can mix old and new data. Lookup is
            // by name, so child order in the XML does not matter.
            XmlNode xNode = node.SelectSingleNode("BalanceFirstSetup");
            if (xNode != null)
            {
                this.FirstSetup.Load(xNode);
            }

            xNode = node.SelectSingleNode("BalanceWeight1");
            if (xNode != null)
            {
                this.Weight1.Load(xNode);
            }
            
            xNode = node.SelectSingleNode("BalanceWeight2");
            if (xNode != null)
            {
                this.Weight2.Load(xNode);
            }

            xNode = node.SelectSingleNode("InitBalanceData");
            if (xNode != null)
            {
                InitData.Load(xNode);
            }

            xNode = node.SelectSingleNode("CurrentBalanceData");
            if (xNode != null)
            {
                this.CurrentData.Load(xNode);
            }

            xNode = node.SelectSingleNode("CalBalanceWeight");
            if (xNode != null)
            {
                this.CalWeight.Load(xNode);
            }

            // Runs whether or not any section was found, so after any Load this flag is false,
            // while the constructor and Reset set it to true.
            this.IsRealTimeData = false;
        }
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="node"></param>
        public void Save(XmlElement node)
        {

            // These element names must match the ones Load selects, or saved data will not load
            // back.
            XmlElement subNode = node.OwnerDocument.CreateElement("BalanceFirstSetup");
            if (subNode != null)
            {
                this.FirstSetup.Save(subNode);
                node.AppendChild(subNode);
            }

            subNode = node.OwnerDocument.CreateElement("BalanceWeight1");
            if (subNode != null)
            {
                this.Weight1.Save(subNode);
                node.AppendChild(subNode);
            }

            subNode = node.OwnerDocument.CreateElement("BalanceWeight2");
            if (subNode != null)
            {
                this.Weight2.Save(subNode);
                node.AppendChild(subNode);
            }

            subNode = node.OwnerDocument.CreateElement("InitBalanceData");
            if (subNode != null)
            {
                this.InitData.Save(subNode);
                node.AppendChild(subNode);
            }

            subNode = node.OwnerDocument.CreateElement("CurrentBalanceData");
            if (subNode != null)
            {
                this.CurrentData.Save(subNode);
                node.AppendChild(subNode);
            }

            subNode = node.OwnerDocument.CreateElement("CalBalanceWeight");
            if (subNode != null)
            {
                this.CalWeight.Save(subNode);
                node.AppendChild(subNode);
            }
        }

        /// <summary>
        /// 复位
        /// </summary>
        public void Reset()
        {
            // Leaves AlgName, CalWeightIndex and the static fields unchanged.
            this.FirstSetup.Reset();
            this.Weight1.Reset();
            this.Weight2.Reset();
            this.InitData.Reset();
            this.CurrentData.Reset();
            this.CalWeight.Reset();
            this.IsRealTimeData = true;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BalanceData()
        {
            this.FirstSetup = new BalanceFirstSetup();
            this.Weight1 = new BalanceWeight();
            this.Weight2 = new BalanceWeight();
            this.InitData = new BalanceEntity();
            this.CurrentData = new BalanceEntity();
            this.CalWeight = new CalWeightEntity();
            // The calibration channel starts at 1, and neither Load nor Reset changes it.
            CalWeightIndex = 1;
            IsRealTimeData = true;
            // Runs for every new instance, including each first GetBalanceData call for a control.
            HMISetting.GetInstance().readBalanceSetting();
        }
    }
}
