/*
 * Holds a LineMage: a list of steps, each with an acceleration in m/s² and the same value in g,
 * plus one overall maximum in both units. LineMageCal converts between the units with the factor
 * 9.8, and the setters go through it so each pair of values stays in step. SetMageCount and
 * AutoProduce resize or regenerate the step list, Sort keeps it ordered by m/s² with Ids 1..n, and
 * SaveLayOut/LoadLayOut move the whole model to and from XML elements. Clone and CopyData give
 * copies whose step lists are independent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Data;
using System.Xml;
using ObdeVio;

namespace CalibrateSystem
{
    /// <summary>
    /// Uses 1 g = 9.8 m/s²; for example GetG(19.6) returns 2 and GetMs2(3) returns 29.4, within
    /// float rounding.
    /// </summary>
    internal class LineMageCal
    {
        /// <summary>
        /// 通过g获取ms2值。
        /// </summary>
        /// <param name="gValue"></param>
        /// <returns></returns>
        public static float GetMs2(float gValue)
        {
            return 9.8f * gValue;
        }

        /// <summary>
        /// 通过ms2值获取g值
        /// </summary>
        /// <param name="ms2Value"></param>
        /// <returns></returns>
        public static float GetG(float ms2Value)
        {
            return ms2Value / 9.8f;
        }
    }

    public class LineMage
    {
        /// <summary>
        /// 节点。
        /// </summary>
        private const string Xml_LineMageItem = "LineMageItems";
        private const string Xml_Ms2Value = "Ms2Value";
        private const string Xml_GValue = "GValue";

        /// <summary>
        /// Steps, kept in ascending m/s² order with Ids 1..n after Sort or SetMageCount.
        /// </summary>
        private List<LineMageItem> m_lstLineMageItem;
        /// <summary>
        /// Overall maximum; AutoProduce spreads the steps evenly up to m_GValue.
        /// </summary>
        private float m_Ms2Value;
        private float m_GValue;

        /// <summary>
        /// 构造函数。
        /// </summary>
        internal  LineMage()
        {
            m_lstLineMageItem = new List<LineMageItem>();
            m_lstLineMageItem.Add(new LineMageItem(1, 9.8f, 1));
            m_lstLineMageItem.Add(new LineMageItem(2, 19.6f, 2));
            m_lstLineMageItem.Add(new LineMageItem(3, 29.4f, 3));
            m_lstLineMageItem.Add(new LineMageItem(4, 39.2f, 4));
            m_Ms2Value = 39.2f;
            m_GValue = 4;

        }

        /// <summary>
        /// 拷贝数据。
        /// </summary>
        /// <param name="lineMage"></param>
        public void CopyData(LineMage lineMage)
        {
            // Replaces this object's steps with clones of the source's, so later edits to either
            // side do not reach the other.
            m_lstLineMageItem.Clear();
            for (int i = 0; i < lineMage.m_lstLineMageItem.Count; i++)
            {
                m_lstLineMageItem.Add(lineMage.m_lstLineMageItem[i].Clone());
            }
            m_Ms2Value = lineMage.m_Ms2Value;
            m_GValue = lineMage.m_GValue;
        }
        /// <summary>
        /// 获取ms2值。
        /// </summary>
        /// <returns></returns>
        public float GetMs2Value()
        {
            return m_Ms2Value;
        }

        /// <summary>
        /// 设置ms2值。
        /// </summary>
        /// <param name="ms2Value"></param>
        public void SetMs2Value(float ms2Value)
        {
            // Zero or negative input is ignored and leaves both values as they were; otherwise the
            // g value is recomputed, e.g. 19.6 gives 2.
            if (ms2Value <= 0)
            {
                return;
            }
            m_Ms2Value = ms2Value;
            m_GValue = LineMageCal.GetG(ms2Value);
        }

        /// <summary>
        /// 获取g值。
        /// </summary>
        /// <returns></returns>
        public float GetGValue()
        {
            return m_GValue;
        }

        /// <summary>
        /// 设置g值。
        /// </summary>
        /// <param name="gValue"></param>
        public void SetGValue(float gValue)
        {
            // Same rule as SetMs2Value in the other direction: non-positive input is ignored, and
            // 2 g sets m/s² to 19.6.
            if (gValue <= 0)
            {
                return;
            }
            m_GValue = gValue;
            m_Ms2Value = LineMageCal.GetMs2(gValue);
        }

        /// <summary>
        /// 获取档位数量。
        /// </summary>
        /// <returns></returns>
        public int GetMageCount()
        {
            return m_lstLineMageItem.Count;
        }

        /// <summary>
        /// 设置档位数量档位数量。
        /// </summary>
        /// <param name="newMageCount"></param>
        public void SetMageCount(int newMageCount)
        {
            // newMageCount is expected to be 0 or more; a negative count makes the removal loop
            // read a negative index and List throws ArgumentOutOfRangeException.
            int curMageCount = GetMageCount();
            if (newMageCount > curMageCount)
            {
                int iCount = newMageCount - curMageCount;
                for (int i = 0; i < iCount; i++)
                {
                    // New steps start at 1 g with Id 0; the Sort below moves them into m/s² order
                    // and gives them real Ids.
                    m_lstLineMageItem.Add(new LineMageItem(0,9.8f,1));
                }
            }
            else if (newMageCount < curMageCount)
            {
                // The items from position newMageCount onward are collected first and then removed
                // by reference, so the first newMageCount steps survive.
                List<LineMageItem> lstTmp = new List<LineMageItem>();
                for (int i = newMageCount; i < curMageCount; i++)
                {
                    lstTmp.Add(m_lstLineMageItem[i]);
                }
                foreach (LineMageItem item in lstTmp)
                {
                    m_lstLineMageItem.Remove(item);
                }
            }
            // Sort already renumbers the Ids; ChangeId then numbers them 1..n again in the same
            // order.
            Sort();
            ChangeId();
        }

        /// <summary>
        /// 自动生成。
        /// </summary>
        public void AutoProduce()
        {
            // The count is read before Clear, so the number of steps is kept while every value is
            // rebuilt. Step i gets (i+1)/count of the maximum: with 4 steps and m_GValue 2 the
            // steps are 0.5, 1, 1.5 and 2 g (4.9 to 19.6 m/s²). With zero steps nothing is added.
            int mageCount = GetMageCount();
            m_lstLineMageItem.Clear();
            for (int i = 0; i < mageCount; i++)
            {
                float gValue =  ((i + 1) * m_GValue / mageCount);
                float ms2Value = LineMageCal.GetMs2(gValue);
                m_lstLineMageItem.Add(new LineMageItem(i + 1, ms2Value, gValue));
            }
        }

        /// <summary>
        /// 获取档位信息。
        /// </summary>
        /// <returns></returns>
        public List<LineMageItem> GetLineMageItem()
        {
            // The list is new but holds the same LineMageItem objects, so setting a value on a
            // returned item changes this LineMage, while adding to or removing from the returned
            // list does not.
            return new List<LineMageItem>(m_lstLineMageItem);
        }

        /// <summary>
        /// 克隆自己。
        /// </summary>
        /// <returns></returns>
        public LineMage Clone()
        {
            // MemberwiseClone copies the two floats but would share the list, so the list is
            // replaced with one of cloned items.
            LineMage lineMage = MemberwiseClone() as LineMage;
            lineMage.m_lstLineMageItem = new List<LineMageItem>();
            for (int i = 0; i < m_lstLineMageItem.Count; i++)
            {
                lineMage.m_lstLineMageItem.Add(m_lstLineMageItem[i].Clone());
            }
            return lineMage;
        }

        /// <summary>
        /// 排序。
        /// </summary>
        public void Sort()
        {
            // Orders steps by ascending m/s² and then numbers them 1..n. List.Sort is not stable,
            // so steps with equal m/s² may swap places.
            m_lstLineMageItem.Sort(Sort);
            for (int i = 0; i < m_lstLineMageItem.Count; i++)
            {
                m_lstLineMageItem[i].SetId(i + 1);
            }
        }

        private int Sort(LineMageItem item1, LineMageItem item2)
        {
            float ms2Value1 = item1.GetMs2Value();
            float ms2Value2 = item2.GetMs2Value();
            if (ms2Value1 > ms2Value2)
            {
                return 1;
            }
            else if (ms2Value1 == ms2Value2)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 更改Id。
        /// </summary>
        private void ChangeId()
        {
            for (int i = 0; i < m_lstLineMageItem.Count; i++)
            {
                m_lstLineMageItem[i].SetId(i + 1);
            }
        }

        /// <summary>
        /// 保存布局。
        /// </summary>
        /// <param name="root"></param>
        public void SaveLayOut(XmlElement root)
        {
            // An empty step list writes no LineMageItems element at all; LoadLayOut then finds
            // none and leaves the list empty.
            if (m_lstLineMageItem.Count > 0)
            {
                XmlElement child = root.OwnerDocument.CreateElement(Xml_LineMageItem);
                foreach (LineMageItem item in m_lstLineMageItem)
                {
                    XmlElement childItem = root.OwnerDocument.CreateElement("Item");
                    item.SaveLayOut(childItem);
                    child.AppendChild(childItem);
                }
                root.AppendChild(child);
            }
            // The maximum values are written as siblings of the LineMageItems element, directly
            // under root.
            ExtFun.AddChild(root, Xml_Ms2Value, m_Ms2Value);
            ExtFun.AddChild(root, Xml_GValue, m_GValue);
        }

        /// <summary>
        /// 读取布局。
        /// </summary>
        /// <param name="root"></param>
        public void LoadLayOut(XmlNode root)
        {
            // Clears first, so a node without LineMageItems yields an empty step list rather than
            // keeping the old steps. Items are read in file order and are not re-sorted.
            m_lstLineMageItem.Clear();
            XmlNode child = root.SelectSingleNode(Xml_LineMageItem);
            if (child != null)
            {
                XmlNodeList lineMageItems = child.SelectNodes("Item");
                if (lineMageItems != null &&
                    lineMageItems.Count > 0)
                {
                    for (int i = 0; i < lineMageItems.Count; i++)
                    {
                        m_lstLineMageItem.Add(LineMageItem.LoadLayOut(lineMageItems[i]));
                    }
                }
            }
            ExtFun.GetValue(root, Xml_Ms2Value, ref m_Ms2Value);
            ExtFun.GetValue(root, Xml_GValue, ref m_GValue);
        }
    }

    public class LineMageItem
    {
       /// <summary>
       /// Matches the "Item" element name that LineMage writes and reads for each step.
       /// </summary>
       public const string Xml_LineMageItem = "Item";
        private const string XML_Id = "Id";
        private const string Xml_Ms2Value = "Ms2Value";
        private const string Xml_GValue = "GValue";

        private int m_Id;
        private float m_Ms2Value;
        private float m_GValue;

        /// <summary>
        /// 构造函数。
        /// </summary>
        internal LineMageItem(int id, float ms2Value, float gValue)
        {
            m_Id = id;
            m_Ms2Value = ms2Value;
            m_GValue = gValue;
        }

        /// <summary>
        /// 克隆自己。
        /// </summary>
        /// <returns></returns>
        public LineMageItem Clone()
        {
            // All fields are value types, so the shallow MemberwiseClone is already a fully
            // independent copy.
            return (LineMageItem)MemberwiseClone();
        }

        /// <summary>
        /// 获取Id。
        /// </summary>
        /// <returns></returns>
        public int GetId()
        {
            return m_Id;
        }

        /// <summary>
        /// 设置Id。
        /// </summary>
        /// <param name="id"></param>
        public void SetId(int id)
        {
            m_Id = id;
        }

        /// <summary>
        /// 获取ms2值。
        /// </summary>
        /// <returns></returns>
        public float GetMs2Value()
        {
            return m_Ms2Value;
        }

        /// <summary>
        /// 设置ms2值。
        /// </summary>
        /// <param name="ms2Value"></param>
        public void SetMs2Value(float ms2Value)
        {
            if (ms2Value <= 0)
            {
                return;
            }
            m_Ms2Value = ms2Value;
            m_GValue = LineMageCal.GetG(ms2Value);
        }

        /// <summary>
        /// 获取g值。
        /// </summary>
        /// <returns></returns>
        public float GetGValue()
        {
            return m_GValue;
        }

        /// <summary>
        /// 设置g值。
        /// </summary>
        /// <param name="gValue"></param>
        public void SetGValue(float gValue)
        {
            if (gValue <= 0)
            {
                return;
            }
            m_GValue = gValue;
            m_Ms2Value = LineMageCal.GetMs2(gValue);
        }

        /// <summary>
        /// 保存布局。
        /// </summary>
        /// <param name="root"></param>
        public void SaveLayOut(XmlElement root)
        {
            ExtFun.AddChild(root, XML_Id, m_Id);
            ExtFun.AddChild(root, Xml_Ms2Value, m_Ms2Value);
            ExtFun.AddChild(root, Xml_GValue, m_GValue);
        }

        /// <summary>
        /// 读取布局。
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static LineMageItem LoadLayOut(XmlNode node)
        {
            // Values go straight to the constructor, not through the setters, so stored pairs are
            // kept as written: a stored zero is not rejected and m/s² is not recomputed from g.
            int id = 0;
            ExtFun.GetValue(node, XML_Id, ref id);

            float ms2Value = 0;
            ExtFun.GetValue(node, Xml_Ms2Value, ref ms2Value);

            float gValue = 0;
            ExtFun.GetValue(node, Xml_GValue, ref gValue);

            return new LineMageItem(id, ms2Value, gValue);
        }
    }
}
