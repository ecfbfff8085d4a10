/*
 * Models a set of shock steps. ShockMageCal converts between g and m/s² with a factor of 9.8.
 * ShockMage holds a list of ShockMageItem steps plus a top value kept in both units. The top-value
 * setters keep the two units consistent, AutoProduce spreads the steps evenly up to the top g
 * value, and Sort orders steps by m/s² and renumbers ids from 1. CopyData and Clone duplicate
 * every step, while SaveLayOut and LoadLayOut write and read the steps and top value as XML
 * children of a caller-supplied element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace CalibrateSystem
{
    /// <summary>
    /// 冲击台阶计算
    /// </summary>
    class ShockMageCal
    {
        /// <summary>
        /// Converts g to m/s² by multiplying by 9.8, e.g. 2000 g gives 19600 m/s².
        /// </summary>
        public static float GetMs2(float gValue)
        {
            return 9.8f * gValue;
        }

        /// <summary>
        /// Inverse of GetMs2: 19600 m/s² divided by 9.8 gives 2000 g; float rounding means a round
        /// trip can differ slightly.
        /// </summary>
        public static float GetG(float ms2Value)
        {
            return ms2Value / 9.8f;
        }
    }
    /// <summary>
    /// 冲击台阶
    /// </summary>
    public class ShockMage
    {
        #region XmlKey

        private const string Xml_ShockMageItem = "ShockMageItems";
        private const string Xml_Ms2Value = "Ms2Value";
        private const string Xml_GValue = "GValue";

        #endregion

        #region Member Variable
        
        /// <summary>
        /// After Sort or SetMageCount the steps are ascending by m/s² with ids 1 to n.
        /// </summary>
        private List<ShockMageItem> m_lstShockMageItem = null;
        /// <summary>
        /// Top value in m/s² and in g; the setters keep them in the 9.8 ratio, but LoadLayOut reads
        /// each one as stored.
        /// </summary>
        private float m_Ms2Value = 0;
        private float m_GValue = 0;

        #endregion

        internal ShockMage()
        {
            m_lstShockMageItem = new List<ShockMageItem>();
            // Four default steps, step n being n×9800 m/s² and n×1000 g, which keeps the 9.8
            // ratio; the top value defaults to the second step, 19600 m/s² and 2000 g.
            m_lstShockMageItem.Add(new ShockMageItem(1, 1f * 9800, 1f * 1000));
            m_lstShockMageItem.Add(new ShockMageItem(2, 2f * 9800, 2f * 1000));
            m_lstShockMageItem.Add(new ShockMageItem(3, 3f * 9800, 3f * 1000));
            m_lstShockMageItem.Add(new ShockMageItem(4, 4f * 9800, 4f * 1000));

            m_Ms2Value = 2 * 9800;
            m_GValue = 2f * 1000;
        }

        /// <summary>
        /// 拷贝数据
        /// </summary>
        /// <param name="shockMage"></param>
        public void CopyData(ShockMage shockMage)
        {
            // Reuses this object's list and fills it with clones, so later edits to either
            // object's steps do not affect the other.
            m_lstShockMageItem.Clear();
            for (int i = 0; i < shockMage.m_lstShockMageItem.Count; i++)
            {
                m_lstShockMageItem.Add(shockMage.m_lstShockMageItem[i].Clone());
            }

            this.m_Ms2Value = shockMage.m_Ms2Value;
            this.m_GValue = shockMage.m_GValue;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public ShockMage Clone()
        {
            ShockMage newItem = MemberwiseClone() as ShockMage;
            // MemberwiseClone copies the two float fields but would share the list, so a new list
            // of cloned steps replaces it.
            newItem.m_lstShockMageItem = new List<ShockMageItem>();
            for (int i = 0; i < m_lstShockMageItem.Count; i++)
            {
                newItem.m_lstShockMageItem.Add(m_lstShockMageItem[i].Clone());
            }
            return newItem;
        }

        /// <summary>
        /// 获取m/s^2信息
        /// </summary>
        /// <returns></returns>
        public float GetMs2Value()
        {
            return m_Ms2Value;
        }

        /// <summary>
        /// 设置m/s^2信息
        /// </summary>
        /// <param name="ms2Value"></param>
        public void SetMs2Value(float ms2Value)
        {
            // Zero or negative values are ignored; otherwise g is derived, e.g. 9800 m/s² sets
            // 1000 g.
            if (ms2Value <= 0)
            {
                return;
            }
            m_Ms2Value = ms2Value;
            m_GValue = ShockMageCal.GetG(ms2Value);
        }

        public float GetGValue()
        {
            return m_GValue;
        }

        public void SetGValue(float gValue)
        {
            if (gValue <= 0)
            {
                return;
            }
            m_GValue = gValue;
            m_Ms2Value =ShockMageCal.GetMs2(gValue);
        }

        /// <summary>
        /// 获取冲击台阶数目
        /// </summary>
        /// <returns></returns>
        public int GetMageCount()
        {
            return m_lstShockMageItem.Count;
        }

        /// <summary>
        /// 设置台阶数目
        /// </summary>
        /// <param name="mageCount"></param>
        public void SetMageCount(int mageCount)
        {
            int oldCount = GetMageCount();
            if (mageCount > oldCount)
            {
                int addCount = mageCount - oldCount;
                for (int i = 0; i < addCount; i++)
                {
                    // Added steps start at 9800 m/s² and 1000 g with id 0; Sort then places them
                    // by value and gives them their final ids.
                    m_lstShockMageItem.Add(new ShockMageItem(0,9800, 1f * 1000));
                }
            }
            else if (mageCount < oldCount)
            {
                List<ShockMageItem> lstDel = new List<ShockMageItem>();
                // Shrinking drops the trailing steps at indices mageCount to oldCount-1, e.g.
                // going from 4 steps to 2 removes the third and fourth.
                for (int i = mageCount; i < oldCount; i++)
                {
                    lstDel.Add(m_lstShockMageItem[i]);
                }
                foreach (ShockMageItem item in lstDel)
                {
                    m_lstShockMageItem.Remove(item);
                }
            }
            Sort();
            ChangeId();
        }

        /// <summary>
        /// 自动生成冲击台阶，
        /// 例如：10  40  70  100
        /// </summary>
        public void AutoProduce()
        {
            // Only the count survives; every step is rebuilt as an equal fraction of the top g
            // value, e.g. 4 steps with 2000 g give 500, 1000, 1500 and 2000 g (4900 to 19600
            // m/s²), with ids 1 to 4 and already ascending.
            int count = GetMageCount();
            m_lstShockMageItem.Clear();
            //计算冲击台阶的比例
            for (int i = 0; i < count; i++)
            {
                // With zero steps the loop never runs, so count is never used as a divisor.
                float gValue = (i + 1) * this.m_GValue / count;
                float ms2Value = ShockMageCal.GetMs2(gValue);
                m_lstShockMageItem.Add(new ShockMageItem(i + 1,ms2Value,gValue));
            }
        }

        /// <summary>
        /// 获取冲击台阶
        /// </summary>
        /// <returns></returns>
        public List<ShockMageItem> GetShockMageItem()
        {
            // A new list of the same ShockMageItem objects: adding to or removing from it leaves
            // this set alone, but changing a step's values changes it here too.
            return new List<ShockMageItem>(m_lstShockMageItem);
        }

        /// <summary>
        /// 进行排序
        /// </summary>
        public void Sort()
        {
            // List.Sort is not stable, so steps with equal m/s² may swap; ids are then reassigned
            // from position.
            m_lstShockMageItem.Sort(Sort);
            for (int i = 0; i < m_lstShockMageItem.Count; i++)
            {
                m_lstShockMageItem[i].SetId(i + 1);
            }
        }

        /// <summary>
        /// 进行排序
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private int Sort(ShockMageItem item1,ShockMageItem item2)
        {
            float ms2Value1 = item1.GetMs2Value();
            float ms2Value2 = item2.GetMs2Value();
            // Ascending by m/s², with equal values comparing as 0.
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

        private void ChangeId()
        {
            for (int i = 0; i < m_lstShockMageItem.Count; i++)
            {
                m_lstShockMageItem[i].SetId(i + 1);
            }
        }

        #region ILayOut 成员

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="root"></param>
        public void SaveLayOut(XmlElement root)
        {
            // The ShockMageItems element is written only when there are steps. Each step becomes
            // an Item child, the same name that ShockMageItem.Xml_ShockMageItem gives LoadLayOut
            // to search for.
            if (m_lstShockMageItem.Count > 0)
            {
                XmlElement elem = root.OwnerDocument.CreateElement(Xml_ShockMageItem);
                XmlElement itemElem = null;
                foreach (ShockMageItem item in m_lstShockMageItem)
                {
                    itemElem = root.OwnerDocument.CreateElement("Item");
                    item.SaveLayOut(itemElem);
                    elem.AppendChild(itemElem);
                }
                root.AppendChild(elem);
            }

            // The top value is stored in both units as direct children of root.
            ExtFun.AddChild(root, ShockMage.Xml_Ms2Value, m_Ms2Value);
            ExtFun.AddChild(root, ShockMage.Xml_GValue, m_GValue);

        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="root"></param>
        public void LoadLayOut(XmlNode root)
        {
            // A missing ShockMageItems element leaves no steps; loaded steps keep the ids and
            // order from the file, with no Sort.
            m_lstShockMageItem.Clear();
            XmlNode shockMageItemNode = root.SelectSingleNode(ShockMage.Xml_ShockMageItem);
            if (shockMageItemNode != null)
            {
                XmlNodeList lstNode = shockMageItemNode.SelectNodes(ShockMageItem.Xml_ShockMageItem);
                if (lstNode != null && lstNode.Count > 0)
                {
                    for (int i = 0; i < lstNode.Count; i++)
                    {
                        m_lstShockMageItem.Add(ShockMageItem.LoadLayOut(lstNode[i]));
                    }
                }
            }
            // Both units are read independently, so the file's values are not reconciled to the
            // 9.8 ratio.
            ExtFun.GetValue(root, ShockMage.Xml_Ms2Value, ref m_Ms2Value);
            ExtFun.GetValue(root, ShockMage.Xml_GValue, ref m_GValue);
        }

        #endregion
    }
}
