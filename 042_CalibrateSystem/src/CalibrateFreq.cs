/*
 * Holds one calibration plan: a list of frequency points with amplitudes, an amplitude unit picked
 * from a unit list that depends on sensor type, a default amplitude, a frequency range, and a
 * spacing mode with its octave step. SetFreqCount, AutoProduce and AddRefFreq change the point
 * list, then sort it by frequency and renumber ids from 1, so the list is ordered after each of
 * them. GetMage returns the amplitude of the point nearest a given frequency. SaveLayOut writes
 * the state under an XML element and LoadLayOut reads it back. Clone and CopyData produce copies
 * that share no lists or point objects with the source.
 */
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Xml;

namespace CalibrateSystem
{
    /// <summary>
    /// 设备校准相关参数类
    /// </summary>
    public class CalibrateFreq
    {
        //保存参数/加载参数 XML用
        public const string XML_CalibrateFreqItems = "CalibrateFreqItems";
        private const string XML_MageUnit = "MageUnit";
        private const string XML_MageUnitList = "MageUnitList";
        private const string XML_DefaultMage = "DefaultMage";
        private const string XML_StartFreq = "StartFreq";
        private const string XML_EndFreq = "EndFreq";
        private const string XML_CoiefType = "CoiefType";
        private const string XML_OctaveValue = "OctaveValue";

        /// <summary>
        /// Kept in ascending frequency order after each editing method here; GetCalibrateFreqItems
        /// hands out a new list that holds these same point objects.
        /// </summary>
        private List<CalibrateFreqItem> m_lstItem;  // 设备校准频率参数项
        private string m_MageUnit; //单位
        private List<string> m_lstMageUnit; // 单位列表，如加速度，两种m/s2，g；速度，cm/s和mm/s
        private float m_DefaultMage;    //默认幅值设置
        private float m_StartFreq;  //起始频率
        private float m_EndFreq;    //结束频率
        private CoiefType m_CoiefType;  //系数方式
        /// <summary>
        /// Step used by octave spacing in AutoProduce: the frequency doubles every m_OctaveValue
        /// points.
        /// </summary>
        private int m_OctaveValue;  //倍频值/刻度数
        /// <summary>
        /// Choices offered for m_OctaveValue; set to 1, 3, 6 and 12 in the constructor, and neither
        /// SaveLayOut nor LoadLayOut touches this list.
        /// </summary>
        private List<int> m_lstOctaveValue; //倍频值/刻度数列表

        /// <summary>
        /// 拷贝CalibrateFreq内数据
        /// </summary>
        /// <param name="CalibrateFreq"></param>
        public void CopyData(CalibrateFreq CalibrateFreq)
        {
            // Points are cloned, so later edits to one object's points do not reach the other;
            // this instance keeps its own list objects and refills them rather than replacing
            // them.
            m_lstItem.Clear();
            for (int i = 0; i < CalibrateFreq.m_lstItem.Count; i++)
            {
                m_lstItem.Add(CalibrateFreq.m_lstItem[i].Clone());
            }

            m_lstMageUnit.Clear();
            for (int i = 0; i < CalibrateFreq.m_lstMageUnit.Count; i++)
            {
                m_lstMageUnit.Add(CalibrateFreq.m_lstMageUnit[i]);
            }

            m_MageUnit = CalibrateFreq.m_MageUnit;

            m_DefaultMage = CalibrateFreq.m_DefaultMage;
            m_StartFreq = CalibrateFreq.m_StartFreq;
            m_EndFreq = CalibrateFreq.m_EndFreq;
            m_CoiefType = CalibrateFreq.m_CoiefType;

            m_lstOctaveValue.Clear();
            for (int i = 0; i < CalibrateFreq.m_lstOctaveValue.Count; i++)
            {
                m_lstOctaveValue.Add(CalibrateFreq.m_lstOctaveValue[i]);
            }

            m_OctaveValue = CalibrateFreq.m_OctaveValue;
        }

        /// <summary>
        /// 获取最接近指定频率的幅值
        /// </summary>
        /// <param name="freq"></param>
        /// <returns></returns>
        public float GetMage(float freq)
        {
            // With no points there is nothing to match, so 0 is returned.
            if (m_lstItem.Count == 0)
            {
                return 0;
            }

            // Linear scan for the smallest distance, so the list need not be sorted; <= lets a
            // later point win a tie, e.g. points at 100 and 160 with freq 130 are both 30 away and
            // the amplitude of 160 is returned.
            float deltaFreq = Math.Abs(m_lstItem[0].GetFreq() - freq);
            float stardardMage = m_lstItem[0].GetMage();
            for (int i = 1; i < m_lstItem.Count; i++)
            {
                CalibrateFreqItem item = m_lstItem[i];

                if (Math.Abs(item.GetFreq() - freq) <= deltaFreq)
                {
                    deltaFreq = Math.Abs(item.GetFreq() - freq);
                    stardardMage = item.GetMage();
                }
            }

            // When the selected unit equals text 32275, which GetMageUnitListAndDefaultValue puts
            // first in the acceleration unit list, the stored amplitude is divided by 9.8, so 19.6
            // becomes 2.
            if (m_MageUnit == ObdeVio.MultiLanguage.GetText(32275))
            {
                stardardMage = stardardMage / 9.8f;
            }
            return stardardMage;
        }
        /// <summary>
        /// 克隆一个 CalibrateFreq
        /// </summary>
        /// <returns></returns>
        public CalibrateFreq Clone()
        {
            // MemberwiseClone copies the scalar fields and the unit string but leaves the three
            // lists shared, so each list is replaced with a fresh one below.
            CalibrateFreq ret = this.MemberwiseClone() as CalibrateFreq;
            ret.m_lstItem = new List<CalibrateFreqItem>();
            for (int i = 0; i < m_lstItem.Count; i++)
            {
                // CalibrateFreqItem.Clone copies every field of a point, so the clone's points are
                // independent of these.
                ret.m_lstItem.Add(m_lstItem[i].Clone());
            }

            ret.m_lstMageUnit = new List<string>();
            for (int i = 0; i < m_lstMageUnit.Count; i++)
            {
                ret.m_lstMageUnit.Add(m_lstMageUnit[i]);
            }

            ret.m_lstOctaveValue = new List<int>();
            for (int i = 0; i < m_lstOctaveValue.Count; i++)
            {
                ret.m_lstOctaveValue.Add(m_lstOctaveValue[i]);
            }

            return ret;
        }

        /// <summary>
        /// Builds the default plan: 17 used points from 5 to 20000 with amplitude 1, a range of 5
        /// to 20000, linear spacing and an octave step of 1.
        /// </summary>
        internal CalibrateFreq(string sensorType)
        {
            InitFreqItems(out m_lstItem);

            // Must exist before SetSensorType runs, because that call clears and fills this list
            // and would fail on null.
            m_lstMageUnit = new List<string>();

            // 单位
            // 加速度，m/s2，g；速度，cm/s和mm/s

            SetSensorType(sensorType);
            m_DefaultMage = 1;

            m_StartFreq = 5;
            m_EndFreq = 20000;
            m_CoiefType = CoiefType.Line;
            m_lstOctaveValue = new List<int>();
            m_lstOctaveValue.Add(1);
            m_lstOctaveValue.Add(3);
            m_lstOctaveValue.Add(6);
            m_lstOctaveValue.Add(12);
            m_OctaveValue = 1;
        }

        /// <summary>
        /// Default point table in ascending frequency with ids 1 to 17, all with amplitude 1 and
        /// marked used; the list is created through the out parameter.
        /// </summary>
        private void InitFreqItems(out List<CalibrateFreqItem> lst)
        {
            lst = new List<CalibrateFreqItem>();
            lst.Add(new CalibrateFreqItem(1, 5, 1, true));
            lst.Add(new CalibrateFreqItem(2, 10, 1, true));
            lst.Add(new CalibrateFreqItem(3, 30, 1, true));
            lst.Add(new CalibrateFreqItem(4, 50, 1, true));
            lst.Add(new CalibrateFreqItem(5, 100, 1, true));
            lst.Add(new CalibrateFreqItem(6, 160, 1, true));
            lst.Add(new CalibrateFreqItem(7, 300, 1, true));
            lst.Add(new CalibrateFreqItem(8, 500, 1, true));
            lst.Add(new CalibrateFreqItem(9, 1000, 1, true));
            lst.Add(new CalibrateFreqItem(10, 2000, 1, true));
            lst.Add(new CalibrateFreqItem(11, 3000, 1, true));
            lst.Add(new CalibrateFreqItem(12, 4000, 1, true));
            lst.Add(new CalibrateFreqItem(13, 7000, 1, true));
            lst.Add(new CalibrateFreqItem(14, 8000, 1, true));
            lst.Add(new CalibrateFreqItem(15, 9000, 1, true));
            lst.Add(new CalibrateFreqItem(16, 10000, 1, true));
            lst.Add(new CalibrateFreqItem(17, 20000, 1, true));
        }

        /// <summary>
        /// 获取校准频率及幅值参数项
        /// </summary>
        /// <returns></returns>
        public List<CalibrateFreqItem> GetCalibrateFreqItems()
        {
            // Copies the list but not the points: adding to or removing from the result leaves
            // this plan unchanged, while setters called on a returned point change it.
            return new List<CalibrateFreqItem>(m_lstItem);
        }
        /// <summary>
        /// 获取状态为已使用的校准频率及幅值参数项
        /// </summary>
        /// <returns></returns>
        public List<CalibrateFreqItem> GetUsedCalibrateFreqItems()
        {
            // Keeps list order and returns the same point objects; the result is an empty list
            // when no point is marked used.
            List<CalibrateFreqItem> lstUsed = new List<CalibrateFreqItem>();
            foreach (CalibrateFreqItem item in m_lstItem)
            {
                if (item.GetIsUse())
                {
                    lstUsed.Add(item);
                }
            }
            return lstUsed;
        }
        /// <summary>
        /// 获取频率/幅值数
        /// </summary>
        /// <returns></returns>
        public int GetFreqCount()
        {
            return m_lstItem.Count;
        }
        /// <summary>
        /// 设置频率/幅值数
        /// </summary>
        /// <param name="freqCount"></param>
        public void SetFreqCount(int freqCount)
        {
            // Grows by appending points or shrinks by dropping them from the end, then re-sorts.
            // Example: with the 17 default points, a count of 19 appends two points with frequency
            // 0 and the default amplitude, and sorting moves them to ids 1 and 2, ahead of the
            // point at 5.
            int curCount = this.GetFreqCount();
            // 原有个数小于输入个数
            if (freqCount > curCount)
            {
                int addCount = freqCount - curCount;
                for (int i = 0; i < addCount; i++)
                {
                    m_lstItem.Add(new CalibrateFreqItem(0, 0, m_DefaultMage, true));
                }
            }
            // 原有个数大于输入个数
            else if (freqCount < curCount)
            {
                List<CalibrateFreqItem> lstRemove = new List<CalibrateFreqItem>();
                // Collects positions freqCount onward; because the list is kept sorted these are
                // the highest frequencies, and a count of 0 empties the list.
                for (int i = freqCount; i < curCount; i++)
                {
                    lstRemove.Add(m_lstItem[i]);
                }
                foreach (CalibrateFreqItem item in lstRemove)
                {
                    m_lstItem.Remove(item);
                }
            }

            Sort();//按频率排序
            ChangeId();//修改序列
        }
        /// <summary>
        /// 获取幅值单位
        /// </summary>
        /// <returns></returns>
        public string GetMageUnit()
        {
            return m_MageUnit;
        }
        /// <summary>
        /// 设置幅值单位
        /// </summary>
        /// <returns></returns>
        public void SetMageUnit(string mageUnit)
        {
            m_MageUnit = mageUnit;
        }
        /// <summary>
        /// 获取幅值单位列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetMageUnitList()
        {
            return new List<string>(m_lstMageUnit);
        }
        /// <summary>
        /// 获取默认幅值
        /// </summary>
        /// <returns></returns>
        public float GetDefaultMage()
        {
            return m_DefaultMage;
        }
        /// <summary>
        /// 设置默认幅值
        /// </summary>
        /// <param name="defaultMage"></param>
        public void SetDefaultMage(float defaultMage)
        {
            // Zero and negative amplitudes are ignored and the previous value is kept.
            if (defaultMage <= 0)
            {
                return;
            }
            m_DefaultMage = defaultMage;
        }
        /// <summary>
        /// 获取起始频率
        /// </summary>
        /// <returns></returns>
        public float GetStartFreq()
        {
            return m_StartFreq;
        }
        /// <summary>
        /// 设置起始频率
        /// </summary>
        /// <param name="startFreq"></param>
        public void SetStartFreq(float startFreq)
        {
            // Values of 0 or less are ignored; the start is not checked against the end frequency.
            if (startFreq <= 0)
            {
                return;
            }
            m_StartFreq = startFreq;
        }
        /// <summary>
        /// 获取结束频率
        /// </summary>
        /// <returns></returns>
        public float GetEndFreq()
        {
            return m_EndFreq;
        }
        /// <summary>
        /// 设置结束频率
        /// </summary>
        /// <param name="endFreq"></param>
        public void SetEndFreq(float endFreq)
        {
            // Rejects any end that is not above the current start, so set the start first: with a
            // start of 100, SetEndFreq(50) is ignored.
            if (endFreq <= m_StartFreq)
            {
                return;
            }
            m_EndFreq = endFreq;
        }
        /// <summary>
        /// 获取系数方式
        /// </summary>
        /// <returns></returns>
        public CoiefType GetCoiefType()
        {
            return m_CoiefType;
        }
        /// <summary>
        /// 设置系数方式
        /// </summary>
        /// <param name="coiefType"></param>
        public void SetCoiefType(CoiefType coiefType)
        {
            m_CoiefType = coiefType;
        }
        /// <summary>
        /// 获取倍频或刻度
        /// </summary>
        /// <returns></returns>
        public int GetOctaveValue()
        {
            return m_OctaveValue;
        }
        /// <summary>
        /// 获取倍频或刻度列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetOctaveValueList()
        {
            // Returns the choices as strings, e.g. "1", "3", "6" and "12" for the constructor
            // defaults.
            List<string> lst = new List<string>();
            foreach (int item in m_lstOctaveValue)
            {
                lst.Add(item.ToString());
            }
            return lst;
        }
        /// <summary>
        /// 设置倍频或刻度
        /// </summary>
        /// <returns></returns>
        public void SetOctaveValue(int octaveValue)
        {
            // Not validated and not checked against the choice list; AutoProduce divides by this
            // value.
            m_OctaveValue = octaveValue;
        }
        /// <summary>
        /// 自动生成频率
        /// </summary>
        public void AutoProduce()
        {
            // Keeps the current point count but discards every existing point, so frequencies,
            // amplitudes and used flags set earlier are lost; each new point takes the default
            // amplitude and is marked used.
            int count = this.GetFreqCount();
            m_lstItem.Clear();
            for (int i = 0; i < count; i++)
            {
                float freq;
                switch (m_CoiefType)
                {
                    case CoiefType.Line:
                        {
                            // Linear spacing: count 3 from 5 to 20000 gives 5, 10002.5 and 20000.
                            // A count of 1 gives the start frequency.
                            freq = count > 1 ? m_StartFreq + i * (m_EndFreq - m_StartFreq) / (count - 1) : m_StartFreq;
                            break;
                        }
                    case CoiefType.Octave:
                        {
                            // Octave spacing uses only the start frequency: point i is start ×
                            // 2^(i / step). With start 5, step 3 and 4 points this gives about 5,
                            // 6.30, 7.94 and 10, and the end frequency does not limit it.
                            double temp = m_StartFreq * (Math.Pow(2, (double)i / m_OctaveValue));
                            freq = (float)temp;
                            break;
                        }
                    default:
                        {
                            // Any spacing value other than the two above gives frequency 0 for
                            // every point.
                            freq = 0;
                            break;
                        }
                }

                CalibrateFreqItem item = new CalibrateFreqItem(0, freq, m_DefaultMage, true);
                m_lstItem.Add(item);
            }

            Sort();
            ChangeId();
        }
        /// <summary>
        /// 设置传感器类型
        /// </summary>
        /// <param name="sensorType"></param>
        public void SetSensorType(string sensorType)
        {
            // Replaces the unit list and resets the selected unit to that type's default; an
            // unrecognised type leaves an empty list and an empty unit string.
            GetMageUnitListAndDefaultValue(sensorType, ref m_lstMageUnit, out m_MageUnit);
        }
        /// <summary>
        /// 是否存在参考频率
        /// </summary>
        /// <param name="refFreq"></param>
        /// <returns></returns>
        public bool IsExistRefFreq(float refFreq)
        {
            // Uses exact float equality, so 1000 matches only a point stored as exactly 1000; the
            // check runs over a copy of the list.
            bool result = false;
            List<CalibrateFreqItem> lst = GetCalibrateFreqItems();
            foreach (CalibrateFreqItem item in lst)
            {
                if (item.GetFreq() == refFreq)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// 增加参考频率
        /// </summary>
        /// <param name="refFreq"></param>
        public void AddRefFreq(float refFreq)
        {
            // Adds the point even when one with this frequency already exists; it takes the
            // default amplitude and is placed by frequency.
            CalibrateFreqItem item = new CalibrateFreqItem(0, refFreq, m_DefaultMage, true);
            m_lstItem.Add(item);
            Sort();
            ChangeId();
        }
        /// <summary>
        /// 排序
        /// 按频率从小到大
        /// </summary>
        public void Sort()
        {
            // List.Sort is not stable, so points with equal frequency may swap order; ids are then
            // reassigned 1 to n in the new order.
            m_lstItem.Sort(Sort);
            int count = m_lstItem.Count;
            for (int i = 0; i < count; i++)
            {
                m_lstItem[i].SetId(i + 1);
            }
        }
        private int Sort(CalibrateFreqItem item1, CalibrateFreqItem item2)
        {
            float freq1 = item1.GetFreq();
            float freq2 = item2.GetFreq();
            if (freq1 > freq2)
            {
                return 1;
            }
            else if (freq1 == freq2)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Numbers points 1 to n by list position; each editing method calls it after Sort.
        /// </summary>
        private void ChangeId()
        {
            for (int i = 0; i < m_lstItem.Count; i++)
            {
                m_lstItem[i].SetId(i + 1);
            }
        }

        /// <summary>
        /// 获取 单位列表，默认单位
        /// </summary>
        /// <param name="sensorType"></param>
        /// <param name="lst"></param>
        /// <param name="mageDefaultUnit"></param>
        private static void GetMageUnitListAndDefaultValue(string sensorType, ref List<string> lst, out string mageDefaultUnit)
        {
            // Cleared first so that repeated calls do not pile up units.
            lst.Clear();
            mageDefaultUnit = "";
            // 加速度
            if (sensorType == CommonDefine.JiaSuDu)
            {
                lst.Add(ObdeVio.MultiLanguage.GetText(32275));   //加速度单位g
                lst.Add(ObdeVio.MultiLanguage.GetText(32276));   //加速度单位m/s2
                // Acceleration defaults to its second entry, text 32276, while speed below
                // defaults to its first entry, text 32277.
                mageDefaultUnit = lst[1];
            }
            // 速度
            else if (sensorType == CommonDefine.SuDu)
            {
                lst.Add(ObdeVio.MultiLanguage.GetText(32277));   //速度单位cm/s
                lst.Add(ObdeVio.MultiLanguage.GetText(32278));   //速度单位mm/s
                mageDefaultUnit = lst[0];
            }
        }

        /// <summary>
        /// 保存布局参数
        /// </summary>
        /// <param name="root"></param>
        public void SaveLayOut(XmlElement root)
        {
            // The point container is written only when there are points; LoadLayOut then finds
            // none and leaves the list empty.
            if (m_lstItem.Count > 0)
            {
                XmlElement itemsNode = root.OwnerDocument.CreateElement(CalibrateFreq.XML_CalibrateFreqItems);
                XmlElement itemNode;
                foreach (CalibrateFreqItem item in m_lstItem)
                {
                    itemNode = root.OwnerDocument.CreateElement(CalibrateFreqItem.XML_CalibrateFreqItem);
                    item.SaveLayOut(itemNode);
                    itemsNode.AppendChild(itemNode);
                }
                root.AppendChild(itemsNode);
            }

            ExtFun.AddChild(root, XML_MageUnit, m_MageUnit);

            // Units are joined with commas, e.g. two units become "a,b"; LoadLayOut splits on
            // commas, so a unit text that contains a comma would come back as two entries.
            string unitListStr = "";
            for (int i = 0; i < m_lstMageUnit.Count; i++)
            {
                unitListStr = unitListStr + m_lstMageUnit[i];
                if (i != m_lstMageUnit.Count - 1)
                {
                    unitListStr += ",";
                }
            }

            ExtFun.AddChild(root, XML_MageUnitList, unitListStr);
            ExtFun.AddChild(root, XML_DefaultMage, m_DefaultMage);
            ExtFun.AddChild(root, XML_StartFreq, m_StartFreq);
            ExtFun.AddChild(root, XML_EndFreq, m_EndFreq);
            // The spacing mode is stored as its integer value and cast back to CoiefType on load.
            ExtFun.AddChild(root, XML_CoiefType, (int)m_CoiefType);
            ExtFun.AddChild(root, XML_OctaveValue, m_OctaveValue);

        }

        /// <summary>
        /// 加载布局参数
        /// </summary>
        /// <param name="root"></param>
        public void LoadLayOut(XmlNode root)
        {
            // Points are cleared before reading and then taken in document order with their saved
            // ids; nothing here sorts or renumbers them.
            m_lstItem.Clear();
            XmlNode itemsNode = root.SelectSingleNode(CalibrateFreq.XML_CalibrateFreqItems);
            if (itemsNode != null)
            {
                XmlNodeList itemNodes = itemsNode.SelectNodes(CalibrateFreqItem.XML_CalibrateFreqItem);
                for (int i = 0; i < itemNodes.Count; i++)
                {
                    CalibrateFreqItem item = CalibrateFreqItem.LoadLayOut(itemNodes[i]);
                    m_lstItem.Add(item);
                }
            }



            ExtFun.GetValue(root, XML_MageUnit, ref m_MageUnit);

            string str = "";
            ExtFun.GetValue(root, XML_MageUnitList, ref str);
            m_lstMageUnit.Clear();
            // An empty unit-list string leaves the unit list empty rather than holding one empty
            // entry.
            if (!string.IsNullOrEmpty(str))
            {
                string[] numbers = str.Split(new char[] { ',' });
                foreach (string item in numbers)
                {
                    m_lstMageUnit.Add(item);
                }

            }

            ExtFun.GetValue(root, XML_DefaultMage, ref m_DefaultMage);
            ExtFun.GetValue(root, XML_StartFreq, ref m_StartFreq);
            ExtFun.GetValue(root, XML_EndFreq, ref m_EndFreq);

            int intValue = 0;
            ExtFun.GetValue(root, XML_CoiefType, ref intValue);
            // Cast without a range check, so any stored integer becomes a CoiefType value;
            // AutoProduce gives frequency 0 for values other than Line and Octave.
            m_CoiefType = (CoiefType)intValue;
            ExtFun.GetValue(root, XML_OctaveValue, ref m_OctaveValue);
        }
    }
}
