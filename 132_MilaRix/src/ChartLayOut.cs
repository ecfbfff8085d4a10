/*
 * Keeps a set of named chart layouts as XML and turns the live panel arrangement into that XML and
 * back. Each layout is a ViewForm element whose LayoutType, Height and Width attributes record its
 * name and the container size, and whose Panel children hold one saved control each. A control's
 * position and size are stored as fractions of the container, or of the screen working area when
 * the control sits in a window on another screen. UpdateLayoutToNode rebuilds the dictionary from
 * a parent node, and ConvertLayoutToNode writes it back after first capturing the current view.
 * Both save paths read m_SplitContainerLayout and m_AllControls, so those public fields must be
 * assigned before saving.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using ObdeVio;
using Display;
using ViewControl;

namespace MilaRix
{
    public class ChartLayOut
    {
        #region XML

        /// <summary>
        /// Element name for every stored layout; UpdateLayoutToNode also uses it to pick which
        /// children of the parent node to read.
        /// </summary>
        public const string XML_VIEWFORM = "ViewForm";

        protected const string XML_LAYOUTTYPE = "LayoutType";

        protected  const string XML_HEIGHT = "Height";

        protected const string XML_WIDTH = "Width";

        protected const string XML_SCREENINDEX = "ScreenIndex";

        #endregion


        #region api
        /// <summary>
        /// Adds or replaces the entry under strName with the caller's element object itself, so
        /// later edits to that element show in the stored layout.
        /// </summary>
        public void SetValueByName(string strName, XmlElement node)
        {
            m_Diclayout[strName] = node;
        }

        /// <summary>
        /// Drops only the entry for the current name (nothing happens when that name is null or
        /// empty) and forgets the last panel layout; m_LayoutName itself is kept.
        /// </summary>
        public void ClearCurrentLayOut()
        {
            Remove(m_LayoutName);
            m_LastPanelLayout = null;
        }

        public string GetLayOutName()
        {
            return m_LayoutName;
        }

        /// <summary>
        /// 保存布局
        /// </summary>
        public XmlElement SaveViewFormLayout(string strLayOutName,ReplaceOnlineSignalInfo info = null,bool bNeedSave = true)
        {
            // A null name returns null before m_LayoutName is touched, so the current name stays
            // as it was.
            if (strLayOutName == null)
            {
                return null;
            }
            if (info == null)
            {
                info = new ReplaceOnlineSignalInfo();
            }
            // The name must be current before SaveLayout runs, because SaveLayout writes it as
            // LayoutType and returns early when it is null.
            m_LayoutName = strLayOutName;
            XmlElement node;
            Utility.NewXmlDoc(XML_VIEWFORM, out node);
            // False means panels on every screen are saved, not only those on the primary screen.
            SaveLayout(node,info,false);
            // With bNeedSave false the snapshot is returned without being stored, leaving the
            // dictionary unchanged.
            if (bNeedSave && m_LayoutName != null)
            {
                m_Diclayout[m_LayoutName] = node;
            }
            return node;
        }

        /// <summary>
        /// Appends panels to the caller's root, keeping only in-container panels and those on the
        /// primary screen, then stores that root under the current name; with no current name
        /// nothing is written or stored.
        /// </summary>
        public void AddScreenToCurLayout(XmlElement root)
        {
            SaveLayout(root,new ReplaceOnlineSignalInfo(),true);
            if (m_LayoutName != null)
            {
                m_Diclayout[m_LayoutName] = root;
            }
        }

        /// <summary>
        /// Empties the dictionary first, so only ViewForm children that carry all three attributes
        /// survive; a child missing LayoutType, Height or Width is skipped.
        /// </summary>
        public void UpdateLayoutToNode(XmlNode parentnode)
        {
            m_Diclayout.Clear();
            for (int i = 0; i < parentnode.ChildNodes.Count; i++)
            {
                XmlNode childnode = parentnode.ChildNodes[i];
                if (childnode.Name != XML_VIEWFORM)
                {
                    continue;
                }

                XmlNode xmlnodetemp = childnode.Attributes.GetNamedItem(XML_LAYOUTTYPE);
                if (xmlnodetemp == null)
                {
                    continue;
                }
                string strtype = xmlnodetemp.InnerText;
                int nwidth = 0;
                int nheight = 0;
                xmlnodetemp = childnode.Attributes.GetNamedItem(XML_HEIGHT);
                if (xmlnodetemp == null)
                {
                    continue;
                }
                // A value that does not parse leaves 0, so a Height of "abc" is stored as "0".
                int.TryParse(xmlnodetemp.InnerText, out nheight);

                xmlnodetemp = childnode.Attributes.GetNamedItem(XML_WIDTH);
                if (xmlnodetemp == null)
                {
                    continue;
                }
                int.TryParse(xmlnodetemp.InnerText, out nwidth);

                XmlElement innernode;
                // A new element is built and the inner XML is copied as text, so stored layouts do
                // not hold nodes from parentnode's document.
                Utility.NewXmlDoc(XML_VIEWFORM, out innernode);
                innernode.SetAttribute(XML_LAYOUTTYPE, strtype);
                innernode.SetAttribute(XML_HEIGHT, nheight.ToString());
                innernode.SetAttribute(XML_WIDTH, nwidth.ToString());
                innernode.InnerXml = childnode.InnerXml;
                // When two children share a LayoutType, the later one replaces the earlier; an
                // empty LayoutType is stored under the empty-string key.
                m_Diclayout[strtype] = innernode;
                if (!string.IsNullOrEmpty(strtype) && !string.IsNullOrEmpty(innernode.InnerXml))
                {
                    // The current name becomes the last layout that has both a name and panel
                    // content. It is not reset at the start, so an earlier name survives when no
                    // child qualifies.
                    m_LayoutName = strtype;
                }
               
            }
            if (m_LayoutName == null)
            {
                // Fallback name, used only when no name existed before or after the load.
                m_LayoutName = @"recorder";
            }
        }

        public void ConvertLayoutToNode(XmlElement parentnode)
        {
            // Captures the live arrangement under the current name so the written output reflects
            // the screen as it is now; with a null name nothing is captured.
            SaveViewFormLayout(m_LayoutName);
            foreach (KeyValuePair<string, XmlElement> keyValuePair in m_Diclayout)
            {
                // Elements are created in parentnode's owner document, so parentnode must belong
                // to a document.
                XmlElement node = parentnode.OwnerDocument.CreateElement(XML_VIEWFORM);
                node.SetAttribute(XML_LAYOUTTYPE, keyValuePair.Key);
                // Height and Width are copied only when the stored element has them; LayoutType
                // always comes from the dictionary key.
                var nodetmp = keyValuePair.Value.Attributes.GetNamedItem(XML_HEIGHT);
                if (nodetmp != null)
                {
                    node.SetAttribute(XML_HEIGHT, nodetmp.InnerText);
                }

                nodetmp = keyValuePair.Value.Attributes.GetNamedItem(XML_WIDTH);
                if (nodetmp != null)
                {
                    node.SetAttribute(XML_WIDTH, nodetmp.InnerText);
                }
                node.InnerXml = keyValuePair.Value.InnerXml;
                parentnode.AppendChild(node);
            }
        }

        /// <summary>
        /// Appends one Panel per CommonControl, all tagged with the given screen index and measured
        /// against the container, regardless of where each control currently is.
        /// </summary>
        public void SaveLayoutForScreen(int screenIndex, XmlNode m_Root)
        {
            for (int i = m_AllControls.Count - 1; i >= 0; i--)
            {
                var control = m_AllControls[i] as CommonControl;
                if (control == null)
                {
                    continue;
                }

                float[] panelSize = new float[4];

                // Example: a control at Left 200 in a container 800 wide gives 0.25.
                panelSize[0] = (float)control.Left / m_SplitContainerLayout.Width;
                panelSize[1] = (float)control.Top / m_SplitContainerLayout.Height;
                panelSize[2] = (float)control.Width / m_SplitContainerLayout.Width;
                panelSize[3] = (float)control.Height / m_SplitContainerLayout.Height;

                XmlElement childNode = m_Root.OwnerDocument.CreateElement("Panel");
                // Set to true only for the SaveLayOut call and then set to false, whatever its
                // earlier value.
                control.IsOtherScreen = true;
                control.SaveLayOut(childNode, m_SplitContainerLayout.Height, m_SplitContainerLayout.Width, new ReplaceOnlineSignalInfo());
                m_Root.AppendChild(childNode);
                ChatLayOutManage.SavePercentScreenIndexAttri(childNode, panelSize, screenIndex);
                control.IsOtherScreen = false;
                childNode = null;
                panelSize = null;
            }
        }

        /// <summary>
        /// Walks the controls from last to first and appends one Panel each. Controls on another
        /// screen are measured against that screen's working area and record their screen index;
        /// controls inside the container record their child index.
        /// </summary>
        public void SaveLayout(XmlElement node,ReplaceOnlineSignalInfo info,bool bOnlySavePrimaryScreenAndPannel)
        {
            if (m_LayoutName == null)
            {
                return;
            }
            var nPrimaryScreenIndex = MultiScreenPanelMove.GetPrimaryScreenIndex();
            node.SetAttribute(XML_LAYOUTTYPE, m_LayoutName);
            node.SetAttribute(XML_HEIGHT, m_SplitContainerLayout.Height.ToString());
            node.SetAttribute(XML_WIDTH, m_SplitContainerLayout.Width.ToString());
            for (int i = m_AllControls.Count - 1; i >= 0; i--)
            {
                var control = m_AllControls[i] as CommonControl;
                if (control == null)
                {
                    continue;
                }
                var childIndex = 0;
                var nScreenIndex = 0;
                float[] panelSize = new float[4];
                if (control.IsOtherScreen)
                {
                    // Other-screen controls with no hosting window, or whose window maps to screen
                    // -1, are left out of the saved layout.
                    var wnd = MultiChatManage.GetChartWindow(control);
                    if (wnd == null)
                    {
                        continue;
                    }
                    nScreenIndex = MultiScreenPanelMove.GetScreenIndex(wnd);
                    if (nScreenIndex == -1)
                    {
                        continue;
                    }
                    // When bOnlySavePrimaryScreenAndPannel is set, panels on any non-primary
                    // screen are dropped.
                    if (bOnlySavePrimaryScreenAndPannel && nScreenIndex != nPrimaryScreenIndex)
                    {
                        continue;
                    }
                    var scr = MultiScreenPanelMove.GetAllScreens()[nScreenIndex];
                    // x is measured from the working area's left edge, while y uses the window's
                    // Top as is. Example: working area Left 1920 and Width 1920 with the window at
                    // 2400 gives (2400-1920)/1920 = 0.25.
                    panelSize[0] = (float)(wnd.Left - scr.WorkingArea.Left) / scr.WorkingArea.Width;
                    panelSize[1] = (float)wnd.Top / scr.WorkingArea.Height;
                    panelSize[2] = (float)control.Width / scr.WorkingArea.Width;
                    panelSize[3] = (float)control.Height / scr.WorkingArea.Height;
                }
                else
                {
                    // In-container panels are placed back by their child index in the container,
                    // which is what gets recorded for them below.
                    childIndex = m_SplitContainerLayout.Controls.GetChildIndex(control);
                    panelSize[0] = (float)control.Left / m_SplitContainerLayout.Width;
                    panelSize[1] = (float)control.Top / m_SplitContainerLayout.Height;
                    panelSize[2] = (float)control.Width / m_SplitContainerLayout.Width;
                    panelSize[3] = (float)control.Height / m_SplitContainerLayout.Height;
                }

                XmlElement childNode = node.OwnerDocument.CreateElement("Panel");
                // Both kinds of panel pass the container's height and width, not the screen size.
                control.SaveLayOut(childNode, m_SplitContainerLayout.Height, m_SplitContainerLayout.Width,info);
                node.AppendChild(childNode);
                if (control.IsOtherScreen)
                {
                    ChatLayOutManage.SavePercentScreenIndexAttri(childNode, panelSize,nScreenIndex);
                }
                else
                {
                    ChatLayOutManage.SaveChildIndexAttri(childNode, childIndex);
                }
                childNode = null;
                panelSize = null;
            }
        } 
        
        public bool ForceLoadLayOut(string name, out XmlNodeList lstpanelnode, out int nWidth, out int nHeigth)
        {
            // The requested name becomes current even when it is not found. In that case the
            // method returns false with a null list and zero sizes.
            m_LayoutName = name;
            lstpanelnode = null;
            nWidth = 0;
            nHeigth = 0;
            XmlNode node = GetValueByMenuId(name);
            if (node == null)
            {
                return false;
            }
            XmlNode type = node.Attributes.GetNamedItem(XML_LAYOUTTYPE);
            if (type != null)
            {
                // A LayoutType stored on the element overrides the requested name.
                m_LayoutName = type.InnerText;
            }

            type = node.Attributes.GetNamedItem(XML_WIDTH);
            if (type != null)
            {
                int.TryParse(type.InnerText, out nWidth);
            }

            type = node.Attributes.GetNamedItem(XML_HEIGHT);
            if (type != null)
            {
                int.TryParse(type.InnerText, out nHeigth);
            }
            // Returns the stored element's own ChildNodes, not a copy, so the caller reads the
            // stored layout directly.
            lstpanelnode = node.ChildNodes;
            return true;
        }

        #endregion


        #region  

        /// <summary>
        /// 按名称获取布局
        /// </summary>
        private XmlElement GetValueByMenuId(string id)
        {
            // A name that is not stored yields null.
            if (m_Diclayout.ContainsKey(id))
            {
                return m_Diclayout[id];
            }
            return null;
        }

        private void Remove(string strName)
        {
            // Null and empty names are ignored; Dictionary.Remove would throw on null.
            if (string.IsNullOrEmpty(strName))
            {
                return;
            }
            m_Diclayout.Remove(strName);
        }

        #endregion

        #region Member
        //布局集合
        protected Dictionary<string, XmlElement> m_Diclayout = new Dictionary<string, XmlElement>();

        /// <summary>
        /// Container whose size is the base for every fraction; a zero width or height makes the
        /// float divisions yield Infinity or NaN.
        /// </summary>
        public Control m_SplitContainerLayout;

        /// <summary>
        /// Only entries that are CommonControl are saved; others are skipped by both save paths.
        /// </summary>
        public List<IOrientation> m_AllControls;
        //保存的上一个Panel布局
        protected XmlElement m_LastPanelLayout;
        //当前布局名称
        protected string m_LayoutName;
        #endregion
    }
}
