/*
 * Holds one experiment's index and its list of BaseTrig objects, with deep copying and XML
 * storage. ChangeTrigInfo forwards a change to the first trig of a given type. SaveLayOut writes
 * each trig as a "Trig" element with an integer TrigType attribute. LoadLayOut disposes the
 * current trigs, then rebuilds each one through TrigFactory from that attribute and lets it read
 * its own content, dropping any type the factory does not create.
 */
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace DrateZa
{
    /// <summary>
    /// 触发信息
    /// </summary>
    public class TrigInfo
    {
        /// <summary>
        /// 参数名
        /// </summary>
        public const string Xml_TrigInfo = "TrigInfo";

        /// <summary>
        /// 实验序列
        /// </summary>
        private const string Xml_ExperimentIndex = "ExperimentIndex";

        /// <summary>
        /// 实验序号
        /// </summary>
        public int ExperimentIndex { get; set; }

        /// <summary>
        /// List order is kept through save and load.
        /// </summary>
        public List<BaseTrig> Trigs { get; set; }

        public TrigInfo()
        {
            Trigs = new List<BaseTrig>();
        }

        /// <summary>
        /// 实验中有可能对Trig进行修改，删除信息
        /// </summary>
        /// <param name="trigType"></param>
        /// <param name="obj"></param>
        public void ChangeTrigInfo(TrigType trigType, object obj)
        {
            for (int i = 0; i < Trigs.Count; i++)
            {
                BaseTrig trig = Trigs[i];
                if (trig.TrigType == trigType)
                {
                    trig.ChangeTrigInfo(obj);
                    // Only the first trig of the given type is changed; if none matches, nothing
                    // happens.
                    return;
                }
            }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public TrigInfo Clone()
        {
            TrigInfo info = (TrigInfo)this.MemberwiseClone();

            // The copied list reference is replaced with a new list of trig clones, so the copy
            // and the original never share trigs.
            info.Trigs = new List<BaseTrig>();
            foreach (BaseTrig trig in Trigs)
            {
                info.Trigs.Add(trig.Clone());
            }

            return info;
        }

        public void SaveLayOut(XmlElement element)
        {
            element.AddChild(Xml_ExperimentIndex, ExperimentIndex);

            foreach (BaseTrig trig in Trigs)
            {
                // Each trig gets its own "Trig" child, holding the TrigType attribute followed by
                // whatever the trig writes itself.
                XmlElement trigElement = element.OwnerDocument.CreateElement("Trig");
                element.AppendChild(trigElement);

                //添加TrigType
                XmlAttribute att = trigElement.OwnerDocument.CreateAttribute("TrigType");
                // The enum is stored as its integer value and cast back on load, so renumbering
                // TrigType would change the meaning of saved files.
                att.Value = ((int)trig.TrigType).ToString();
                trigElement.Attributes.Append(att);

                trig.SaveLayOut(trigElement);
            }

        }

        public void LoadLayOut(XmlNode node)
        {
            int tmp = 0;
            node.GetValue(Xml_ExperimentIndex, ref tmp);
            ExperimentIndex = tmp;

            for (int i = 0; i < Trigs.Count; i++)
            {
                BaseTrig trig = Trigs[i];
                if (trig != null)
                {
                    // Existing trigs are disposed before the list is cleared, since newly built
                    // ones replace them.
                    trig.Dispose();
                    trig = null;
                }
            }
            Trigs.Clear();

            XmlNodeList nodeList = node.SelectNodes("Trig");
            if (nodeList != null && nodeList.Count > 0)
            {
                for (int i = 0; i < nodeList.Count; i++)
                {
                    XmlNode trigNode = nodeList[i];

                    //首先获取TrigType
                    TrigType trigType = (TrigType)(trigNode.Attributes["TrigType"].InnerText.ToInt());
                    BaseTrig trig = TrigFactory.CreateTrig(trigType);
                    // Types the factory returns null for are skipped, so Trigs can end up shorter
                    // than the number of Trig elements.
                    if (trig != null)
                    {
                        trig.LoadLayOut(trigNode);
                        Trigs.Add(trig);
                    }
                }
            }

        }



    }
}
