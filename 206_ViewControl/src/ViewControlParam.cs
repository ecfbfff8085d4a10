/*
 * Describes which chart a view control belongs to and which signal types it accepts, with a helper
 * that reads those signal ids from XML.
 */
using Display;
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// 视图控件的信息
    /// </summary>
    public struct ViewControlParam
    {
        public const string VIEWCONTROLID = "ViewControlID";
        /// <summary>
        /// 视图控件对应哪个视图的GUID
        /// </summary>
        public string ChartGuid { get; set; }
        /// <summary>
        /// 支持的通道类型
        /// </summary>
        public int[] SupportSignalType { get; set; }

        public static int[] GetChatInputSignalID(XmlNode node, string chartShortName)
        {
            if (node == null)
            {
                return new int[] { };
            }
            // The "//" prefix searches the whole owning document, not just below node; each
            // match's id attribute is parsed, and an id that does not parse becomes 0.
            XmlNodeList list = node.SelectNodes("//" + chartShortName + "ShowSignal");
            if (list == null || list.Count == 0)
            {
                return new int[] { };
            }

            int[] ids = new int[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                int.TryParse(list[i].Attributes["id"].Value, out ids[i]);
            }
            list = null;
            return ids;
        }
    }
}
