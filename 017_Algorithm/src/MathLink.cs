/*
 * Keeps a list of directed links between groups, each a pair of serial strings, and writes it into
 * an XML node beside a block of designer markup. Save puts the designer text in a Designer element
 * and the pairs in a Relation element, and Load reads both back. Link and DelLink change the list
 * and the base class's state together, then raise the AddLink or DeleteLink event. Clone rebuilds
 * the list and designer text against each group's associated group, so a copied layout points at
 * the copied groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using ObdeVio;
using TalveDor;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 数学计算公式连接
    /// </summary>
    public class MathLink : CustomLink
    {
        /// <summary>
        /// Element names shared by Save and Load; renaming any of them means earlier saved nodes
        /// are no longer recognised.
        /// </summary>
        const string DesignerString = "Designer";
        const string RelationString = "Relation";
        const string GroupSerialString = "GroupSerial";
        const string LinkString = "Link";

        /// <summary>
        /// Directed pairs of source and destination serials; Save, the queries and Clone all read
        /// this list.
        /// </summary>
        private List<CustomLine> m_linelist;
        /// <summary>
        /// Raw inner XML of the Designer element, kept so it can be written back unchanged when no
        /// SaveLink handler is attached.
        /// </summary>
        private string m_designerXml;

        /// <summary>
        /// 保存连接关系时调用此委托，返回的内容保存在Designer结点中
        /// </summary>
        public event Func<string> SaveLink;

        /// <summary>
        /// 加载数据时将自动调用此事件，传入Designer结点的内容
        /// </summary>
        public event Action<MathLink, string> LoadFromContent;

        /// <summary>
        /// 删除连接后将调用此事件
        /// </summary>
        public event Func<string,string,bool> DeleteLink;
        
        /// <summary>
        /// 添加连接时，添加后此事件将会被调用
        /// </summary>
        public event Func<string,string,bool> AddLink;

        /// <summary>
        /// 链接克隆事件
        /// </summary>
        public event Action<MathLink, Func<string, string>> CloneLink;

        /// <summary>
        /// Starts with an empty list and empty designer text so Save and the queries work before
        /// any Load.
        /// </summary>
        public MathLink(ILinkServer server)
        {
            m_linelist = new List<CustomLine>();
            m_designerXml = "";            
            LinkServer = server;
        }

        /// <summary>
        /// 更改保存行为 已使用列表记录，不再加入xml链接
        /// </summary>
        public override bool Save(XmlElement node)
        {
            // Any exception is only logged, and the method still returns true.
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("<{0}>", DesignerString);
                string xml = "";
                // A SaveLink handler, when attached, replaces the stored designer text as the
                // Designer content.
                if (SaveLink != null)
                {
                    string str = SaveLink();
                    sb.Append(str);
                }
                else
                {
                    sb.Append(m_designerXml);
                }
                sb.AppendFormat("</{0}>", DesignerString);
                xml = SaveToXml();

                // With no lines the Relation element is left out entirely, so a later Load leaves
                // the list untouched.
                if (!string.IsNullOrWhiteSpace(xml))
                {
                    sb.AppendFormat("<{0}>{1}</{0}>", RelationString, xml);
                }
                // Replaces all existing children of the node with the Designer and Relation
                // elements.
                node.InnerXml = sb.ToString();
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            return true;
        }

        public override bool Load(XmlNode node)
        {
            if (node == null)
            {
                // A missing node counts as a successful load and leaves the current state as it
                // is.
                return true;
            }

            try
            {
                XmlNode designer;
                XmlNode relation;
                GetNodes(node, out designer, out relation);

                if (relation != null)
                {
                    // The list is cleared and refilled only when a Relation element exists.
                    LoadFromXml(relation);
                }
                //保存源XML
                if (designer != null)
                {
                    m_designerXml = designer.InnerXml;
                }
                //加载解析XML
                if (LoadFromContent != null && designer != null)
                {
                    // Handler failures are caught here so they are logged without making Load
                    // return false.
                    try
                    {
                        LoadFromContent(this, designer.InnerXml);
                    }
                    catch (Exception ex)
                    {
                        Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            // Reached only when reading the node itself throws.
            return false;
        }

        /// <summary>
        /// Clone
        /// </summary>
        public override CustomLink Clone(ILinkServer linkServer)
        {
            MathLink link = new MathLink(linkServer);
            link.m_linelist = new List<CustomLine>();
            // Each line is mapped through the associated groups; if either end has no group or no
            // associated group, that line is dropped from the clone.
            for (int i = 0; i < m_linelist.Count; i++)
            {
                CustomLine line = new CustomLine();

                // Lookups use this link's own server, not the server passed in for the clone.
                Group s = LinkServer.FindGroup(m_linelist[i].SourceSerial);
                Group d = LinkServer.FindGroup(m_linelist[i].DestSerial);

                if (s == null || d == null || s.m_AssociateGroup == null || d.m_AssociateGroup == null)
                {
                    continue;
                }
                line.SourceSerial = s.m_AssociateGroup.SerialNumber;
                line.DestSerial = d.m_AssociateGroup.SerialNumber;

                link.m_linelist.Add(line);

            }

            //克隆时，将源组串号换成目的组串号
            Func<string, string> func = new Func<string, string>(OnCloneHanler);

            link.m_designerXml = m_designerXml;

            //读取克隆关系，对扩展xml中的串号进行替换
            foreach (Group group in LinkServer.GetAllGroup())
            {
                string desSerial = func(group.SerialNumber);
                if (desSerial != null)
                {
                    link.m_designerXml = link.m_designerXml.Replace(group.SerialNumber, desSerial);
                }
            }

            return link;
        }

        /// <summary>
        /// 删除两组之间的连接
        /// </summary>
        public override bool DelLink(string sourceSerial, string destSerial)
        {
               
            //获取两组之间的线条
            var querylines =  m_linelist.Where(r => r.SourceSerial == sourceSerial && r.DestSerial == destSerial).ToList();

            //删除线条
            foreach (var item in querylines)
            {
                m_linelist.Remove(item);
            }

            // The base class removes its own record after the local lines are gone, and the
            // DeleteLink event fires last; the event's return value is ignored.
            base.DelLink(sourceSerial, destSerial);

            if (DeleteLink != null)
            {
                DeleteLink(sourceSerial, destSerial);
            }

            return true;
        }

        public override int Link(string sourceSerial, string destSerial)
        {
            int result = 0;
            CustomLine line = null;

            //判断两组之间是否已存在，如存在，则直接返回2
            for (int i = 0; i < m_linelist.Count; i++)
            {
                // A pair that already exists returns 2 without calling the base class or raising
                // AddLink.
                if (m_linelist[i].SourceSerial == sourceSerial && m_linelist[i].DestSerial == destSerial)
                {
                    return 2;
                }
            }

            result = base.Link(sourceSerial, destSerial);
            // The line is stored only when the base class returns 1; any other code is passed
            // straight back and nothing is recorded.
            if (result != 1)
            {
                return result;
            }

            line = new CustomLine();
            line.SourceSerial = sourceSerial;
            line.DestSerial = destSerial;
            m_linelist.Add(line);
            
            if (AddLink != null)
            {
                // Raised after the line is added, so handlers see it in Lines; the handler's
                // result does not change the return value.
                AddLink(sourceSerial, destSerial);
            }

            return result;
        }

        /// <summary>
        /// 查询DB串号
        /// </summary>
        public override List<string> GetDesGroup(string groupSerialNumber)
        {
            List<string> lists = new List<string>();

            if (m_linelist == null)
            {
                return lists;
            }

            // Returns destinations in list order; duplicate pairs loaded from XML would appear
            // more than once.
            foreach (var item in m_linelist)
            {
                if (item.SourceSerial == groupSerialNumber)
                {
                    lists.Add(item.DestSerial);
                }
            }
            return lists;
        }

        /// <summary>
        ///查询sourceDB串号
        /// </summary>
        public override List<string> GetSourceGroup(string groupSerialNumber)
        {
            List<string> lists = new List<string>();

            if (m_linelist == null)
            {
                return lists;
            }

            foreach (var item in m_linelist)
            {
                // Same as GetDesGroup, but in the opposite direction: it collects the sources
                // whose destination matches.
                if (item.DestSerial == groupSerialNumber)
                {
                    lists.Add(item.SourceSerial);
                }
            }

            return lists;
        }

        /// <summary>
        /// 获取所有的连接
        /// </summary>
        public List<CustomLine> Lines
        {
            get
            {
                // Returns the live list, so changes a caller makes to it appear in the next Save
                // and in the queries.
                return this.m_linelist;
            }
        }

        /// <summary>
        /// xml原始文件
        /// </summary>
        public string DesignerXml
        {
            get { return m_designerXml; }
        }

        private string SaveToXml()
        {
            StringBuilder sb = null;

            sb = new StringBuilder();
            
            if (m_linelist == null)
            {
                return sb.ToString();
            }

            foreach (CustomLine line in m_linelist)
            {
                // Each pair becomes one element holding "source,dest". For example, lines A→B and
                // C→D give <Link>A,B</Link><Link>C,D</Link>.
                sb.AppendFormat("<{0}>{1},{2}</{0}>", LinkString, line.SourceSerial, line.DestSerial);
            }
            return sb.ToString(); 
        }

        private void LoadFromXml(XmlNode node)
        {
            if (node == null || node.ChildNodes == null)
            {
                return;
            }

            m_linelist.Clear();

            CustomLine line = new CustomLine();
            foreach (XmlNode item in node.ChildNodes)
            {
                if (item.Name == LinkString)
                {
                    // Text with more or fewer than two comma-separated parts is skipped. "A,B,C"
                    // and "A" are both ignored, and "A, B" keeps the space, giving the destination
                    // " B".
                    string[] str = item.InnerText.Split(',');
                    if (str.Length != 2)
                    {
                        continue;
                    }
                    line.SourceSerial = str[0];
                    line.DestSerial = str[1];
                    m_linelist.Add(line);
                    // A fresh object is created after each add so that entries do not share one
                    // instance.
                    line = new CustomLine();
                }
            }
        }

        /// <summary>
        /// 获取Designer结点和Relation结点，没有则为null
        /// </summary>
        private void GetNodes(XmlNode node,out XmlNode designer, out XmlNode relation)
        {
            designer = null;
            relation = null;
            // If several children share a name, the last one wins.
            if (node.ChildNodes.Count > 0)
            {
                foreach (XmlNode item in node.ChildNodes)
                {
                    if (item.Name == DesignerString)
                    {
                        designer = item;
                    }
                    else if (item.Name == RelationString)
                    {
                        relation = item;
                    }
                }
            }
        }

        /// <summary>
        /// 保存设计界面原来的文档信息
        /// </summary>
        public void SaveDesigner(string xml)
        {
            // Replaces the designer text that Save writes when no SaveLink handler is attached.
            m_designerXml = xml;
        }

        /// <summary>
        /// 系统调用此方法获取关系线克隆后的终点串号
        /// </summary>
        string OnCloneHanler(string r)
        {
            // Returns null when the serial has no group or the group has no associated group;
            // Clone then leaves that serial unchanged.
            Group group = LinkServer.FindGroup(r);

            if (group != null && group.m_AssociateGroup != null)
            {
                return group.m_AssociateGroup.SerialNumber;
            }

            return null;
        }
    }

}
