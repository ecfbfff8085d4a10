/*
 * Holds one frequency-response calibration run: the start and end frequency, a sweep direction
 * stored as text, three reference values kept as strings, and a list of FreqRespondResultItem
 * points. Callers fill the list through the live reference from GetCalibrateFreqResult, and Sort
 * orders it by frequency. SaveLayOut writes the scalar fields as children of an element the caller
 * supplies, followed by an Items element with one Item per point. LoadLayOut reads that layout
 * back and replaces the current points. Reset, also run by the constructor, restores the defaults
 * and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace CalibrateSystem
{
    public class FreqRespondResult
    {
        /// <summary>
        /// Public tag name for the element that holds this result; neither SaveLayOut nor
        /// LoadLayOut uses it, since both work inside an element the caller already supplies.
        /// </summary>
        public const string Xml_FreqRespondResult = "FreqRespondResult";

        /// <summary>
        /// Child element names shared by SaveLayOut and LoadLayOut; they must stay identical in
        /// both methods, and renaming one stops files saved earlier from matching it.
        /// </summary>
        const string Xml_StartFreq = "StartFreq";
        const string Xml_EndFreq = "EndFreq";
        const string Xml_SweptDirection = "SweptDirection";
        const string Xml_RefSensitive = "RefSensitive";
        const string Xml_RefPhaseDiffer = "RefPhaseDiffer";
        const string Xml_RefSourcePhaseDifferToStandardFreqTable = "RefSourcePhaseDifferToStandardFreqTable";

        const string Xml_FreqRespondResultItems = "Items";

        /// <summary>
        /// These texts are fetched once, when the class is first used, from
        /// ObdeVio.MultiLanguage.GetText with this key; the sweep direction is stored and compared
        /// as this exact text.
        /// </summary>
        public static readonly string ZhengXiang = ObdeVio.MultiLanguage.GetText(@"CalibrateSystem\CalibrateSystem\FreqRespondResult", "扫频正向");
        public static readonly string FanXiang = ObdeVio.MultiLanguage.GetText(@"CalibrateSystem\CalibrateSystem\FreqRespondResult", "扫频反向");

        float m_StartFreq;
        float m_EndFreq;
        string m_SweptDirection;

        string m_RefSensitive;
        string m_RefPhaseDiffer;
        string m_RefSourcePhaseDifferToStandardFreqTable;

        /// <summary>
        /// The point list is created once and afterwards only cleared, never replaced, so the
        /// reference handed out by GetCalibrateFreqResult stays valid across Reset and LoadLayOut.
        /// </summary>
        List<FreqRespondResultItem> m_lstResult;

        public FreqRespondResult()
        {
            m_lstResult = new List<FreqRespondResultItem>();
            Reset();
        }

        /// <summary>
        /// 扫频方向是否是正向
        /// </summary>
        public bool IsZhengXiang
        {
            // Plain string equality, so any other text counts as not forward, including FanXiang
            // and null.
            get { return m_SweptDirection == ZhengXiang; }
        }

        /// <summary>
        /// 是否存在数据
        /// </summary>
        public bool IsExistResult
        {
            get { return m_lstResult.Count > 0; }
        }

        public void Reset()
        {
            m_StartFreq = 0;
            m_EndFreq = 1;
            m_SweptDirection = ZhengXiang;
            m_RefSensitive = "";
            m_RefPhaseDiffer = "";
            m_RefSourcePhaseDifferToStandardFreqTable = "";
            m_lstResult.Clear();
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
            m_EndFreq = endFreq;
        }

        /// <summary>
        /// 获取扫频方向
        /// </summary>
        /// <returns></returns>
        public string GetSweptDirection()
        {
            return m_SweptDirection;
        }

        /// <summary>
        /// 设置扫频方向
        /// </summary>
        /// <param name="sweptDirection"></param>
        public void SetSweptDirection(string sweptDirection)
        {
            m_SweptDirection = sweptDirection;
        }

        /// <summary>
        /// 获取参考灵敏度
        /// </summary>
        /// <returns></returns>
        public string GetRefSensitive()
        {
            return m_RefSensitive;
        }

        /// <summary>
        /// 设置参考灵敏度
        /// </summary>
        /// <param name="refSensitive"></param>
        public void SetRefSensitive(string refSensitive)
        {
            m_RefSensitive = refSensitive;
        }

        /// <summary>
        /// 获取参考相位差
        /// </summary>
        /// <returns></returns>
        public string GetRefPhaseDiffer()
        {
            return m_RefPhaseDiffer;
        }

        /// <summary>
        /// 设置参考相位
        /// </summary>
        /// <param name="refPhase"></param>
        public void SetRefPhaseDiffer(string refPhase)
        {
            m_RefPhaseDiffer = refPhase;
        }

        /// <summary>
        /// 获取参考源相位差
        /// </summary>
        /// <returns></returns>
        public string GetRefSourcePhaseDifferToStandardFreqTable()
        {
            return m_RefSourcePhaseDifferToStandardFreqTable;
        }

        /// <summary>
        /// 设置参考源相位差
        /// </summary>
        /// <param name="phaseDiffer"></param>
        public void SetRefSourcePhaseDifferToStandardFreqTable(string phaseDiffer)
        {
            m_RefSourcePhaseDifferToStandardFreqTable = phaseDiffer;
        }

        /// <summary>
        /// Returns the live list, not a copy: adding, removing or reordering through it changes
        /// this result and what SaveLayOut writes.
        /// </summary>
        public List<FreqRespondResultItem> GetCalibrateFreqResult()
        {
            return m_lstResult;
        }

        public void Sort()
        {
            // The method group resolves to the static Sort comparator below, so points are
            // reordered in place by ascending frequency; List.Sort is not stable, so points with
            // equal frequency may swap places.
            m_lstResult.Sort(Sort);
        }

        /// <summary>
        /// 保存属性
        /// </summary>
        /// <param name="element"></param>
        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, Xml_StartFreq, m_StartFreq);
            ObdeVio.ExtFun.AddChild(element, Xml_EndFreq, m_EndFreq);
            ObdeVio.ExtFun.AddChild(element, Xml_SweptDirection, m_SweptDirection);
            ObdeVio.ExtFun.AddChild(element, Xml_RefSensitive, m_RefSensitive);
            ObdeVio.ExtFun.AddChild(element, Xml_RefPhaseDiffer, m_RefPhaseDiffer);
            ObdeVio.ExtFun.AddChild(element, Xml_RefSourcePhaseDifferToStandardFreqTable, m_RefSourcePhaseDifferToStandardFreqTable);
            // Elements are created through element.OwnerDocument because AppendChild rejects nodes
            // made by a different XmlDocument.
            XmlElement ele = element.OwnerDocument.CreateElement(Xml_FreqRespondResultItems);
            foreach (FreqRespondResultItem item in m_lstResult)
            {
                XmlElement eleNew = element.OwnerDocument.CreateElement(FreqRespondResultItem.Xml_FreqRespondResultItem);
                item.SaveLayOut(eleNew);
                ele.AppendChild(eleNew);
            }
            // The Items container is appended even when the list is empty, and LoadLayOut reads an
            // empty Items element back as no points.
            element.AppendChild(ele);
        }

        /// <summary>
        /// 读取属性
        /// </summary>
        /// <param name="node"></param>
        public void LoadLayOut(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, Xml_StartFreq, ref m_StartFreq);
            ObdeVio.ExtFun.GetValue(node, Xml_EndFreq, ref m_EndFreq);
            ObdeVio.ExtFun.GetValue(node, Xml_SweptDirection, ref m_SweptDirection);
            ObdeVio.ExtFun.GetValue(node, Xml_RefSensitive, ref m_RefSensitive);
            ObdeVio.ExtFun.GetValue(node, Xml_RefPhaseDiffer, ref m_RefPhaseDiffer);
            ObdeVio.ExtFun.GetValue(node, Xml_RefSourcePhaseDifferToStandardFreqTable, ref m_RefSourcePhaseDifferToStandardFreqTable);

            // Clearing first makes a load replace the points rather than add to them, while the
            // list object itself stays the same.
            m_lstResult.Clear();
            XmlNode eleData = node.SelectSingleNode(Xml_FreqRespondResultItems);
            // SelectNodes with a bare name matches only the direct Item children of Items, in
            // document order, so the loaded list keeps the saved order.
            XmlNodeList nodeList = eleData.SelectNodes(FreqRespondResultItem.Xml_FreqRespondResultItem);
            if (nodeList != null && nodeList.Count > 0)
            {
                for (int i = 0; i < nodeList.Count; i++)
                {
                    FreqRespondResultItem item = new FreqRespondResultItem();
                    item.LoadLayOut(nodeList[i]);
                    m_lstResult.Add(item);
                }
            }
        }

        /// <summary>
        /// Comparison for List.Sort that looks only at GetFreq and returns 1, -1 or 0; points with
        /// frequencies 1000, 20 and 500 end up ordered 20, 500, 1000.
        /// </summary>
        public static int Sort(FreqRespondResultItem item1, FreqRespondResultItem item2)
        {
            if (item1.GetFreq() > item2.GetFreq())
                return 1;
            else if (item1.GetFreq() < item2.GetFreq())
                return -1;
            else
                return 0;
        }
    }
}
