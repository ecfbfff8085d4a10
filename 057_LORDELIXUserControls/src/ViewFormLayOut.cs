/*
 * Keeps named panel layouts as XML elements in a dictionary keyed by layout name, captures the
 * live layout from a container's child panels, and moves the whole set to and from a parent XML
 * node. SaveViewFormLayout builds a fresh ViewForm element through SaveLayout, which has each
 * CommonControl child write a Panel element and then raises EventGetPanelLayout with chart types
 * and fractional rectangles. UpdateLayoutToNode replaces the dictionary from a parent node, and
 * ConvertLayoutToNode re-saves the current layout before writing every entry back. ForceLoadLayOut
 * switches the current name and hands back a stored entry's panels and size. SaveLastViewLayout
 * and LoadLastViewLayout keep a single one-panel snapshot that a successful load consumes.
 * m_SplitContainerLayout must be assigned before any save path, since its size and controls are
 * read there.
 */
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using ViewControl;
namespace LORDELIX.UserControls
{
    public class ViewFormLayOut
    {
        #region XMLTag
        protected const string XML_VIEWFORM = "ViewForm";
        protected const string XML_LAYOUTTYPE = "LayoutType";
        protected const string XML_HEIGHT = "Height";
        protected const string XML_WIDTH = "Width";
        #endregion
       
        /// <summary>
        /// Raised at the end of SaveLayout with the layout name, each panel's chart type and a
        /// matching [left, top, width, height] array of fractions of the container size; index i in
        /// both lists is the same panel.
        /// </summary>
        public event Action<string, List<string>, List<float[]>> EventGetPanelLayout;
        public Control m_SplitContainerLayout;
        /// <summary>
        /// Each value is a ViewForm element carrying LayoutType, Height and Width attributes with
        /// Panel children.
        /// </summary>
        protected Dictionary<string, XmlElement> m_Diclayout = new Dictionary<string, XmlElement>();
        /// <summary>
        /// One-shot snapshot written by SaveLastViewLayout and cleared by LoadLastViewLayout or
        /// ClearCurrentLayOut.
        /// </summary>
        protected XmlElement m_LastPanelLayout;
        protected string m_LayoutName;

        /// <summary>
        /// ContainsKey avoids KeyNotFoundException, so an unknown id yields null.
        /// </summary>
        public XmlElement GetValueByMenuId(string id)
        {
            if (m_Diclayout.ContainsKey(id))
            {
                return m_Diclayout[id];
            }
            return null;
        }
        public void SetValueByName(string strName, XmlElement node)
        {
            m_Diclayout[strName] = node;
        }
        /// <summary>
        /// m_LayoutName is kept, so the next ConvertLayoutToNode re-saves the live layout under the
        /// same name.
        /// </summary>
        public void ClearCurrentLayOut()
        {
            Remove(m_LayoutName);
            m_LastPanelLayout = null;
        }
        public  void Remove(string strName)
        {
            // Dictionary.Remove throws on a null key, hence the guard.
            if(string.IsNullOrEmpty(strName))
            {
                return;
            }
            m_Diclayout.Remove(strName);
        }

        public string GetLayOutName()
        {
            return m_LayoutName;
        }

        public void SaveViewFormLayout(string strLayOutName)
        {
            XmlElement viewFormEle;
            // A null name changes nothing; otherwise the name becomes current and its stored entry
            // is replaced.
            if(strLayOutName == null)
            {
                return;
            }
            m_LayoutName = strLayOutName;
            // SaveLayout creates Panel children through this element's OwnerDocument.
            Utility.NewXmlDoc(XML_VIEWFORM, out viewFormEle);
            SaveLayout(viewFormEle);
            if (m_LayoutName == null)
            {
                return;
            }
            m_Diclayout[m_LayoutName] = viewFormEle;
        }

        /// <summary>
        /// Clears the dictionary first, then loads each ViewForm child; a child lacking LayoutType,
        /// Height or Width is skipped. TryParse leaves 0 on failure, so Height="abc" is stored as
        /// "0". A later child with the same LayoutType overwrites an earlier one.
        /// </summary>
        public void UpdateLayoutToNode(XmlNode parentnode)
        {
            int nWidth = 0;
            int nHeigth = 0;
            m_Diclayout.Clear();
            for (int i = 0; i < parentnode.ChildNodes.Count; i++)
            {
                XmlNode viewFormNode = parentnode.ChildNodes[i];
                if (viewFormNode.Name != XML_VIEWFORM)
                {
                    continue;
                }

                XmlNode node = viewFormNode.Attributes.GetNamedItem(XML_LAYOUTTYPE);
                if (node == null)
                {
                    continue;
                }
                String name = node.InnerText;
                nWidth = 0;
                nHeigth = 0;

                node = viewFormNode.Attributes.GetNamedItem(XML_HEIGHT);
                if (node == null)
                {
                    continue;
                }
                int.TryParse(node.InnerText, out nHeigth);

                node = viewFormNode.Attributes.GetNamedItem(XML_WIDTH);
                if (node == null)
                {
                    continue;
                }
                int.TryParse(node.InnerText, out nWidth);

                XmlElement copynode;
                Utility.NewXmlDoc(XML_VIEWFORM, out copynode);
                copynode.SetAttribute(XML_LAYOUTTYPE, name);
                copynode.SetAttribute(XML_HEIGHT, nHeigth.ToString());
                copynode.SetAttribute(XML_WIDTH, nWidth.ToString());
                // Copying InnerXml as text keeps the stored entry from sharing nodes with the
                // source document.
                copynode.InnerXml = viewFormNode.InnerXml;
                m_Diclayout[name] = copynode;

            }

            // Loaded data never sets the current name; a default is used only when none exists
            // yet.
            if (m_LayoutName == null)
            {
                m_LayoutName = "recorder";
            }
        }

        public void ConvertLayoutToNode(XmlElement parentnode)
        {
            // Saving first puts the live layout into the dictionary. Each entry is then rebuilt in
            // parentnode's own document, because a node from another document cannot be appended
            // directly.
            SaveViewFormLayout(m_LayoutName);

            foreach (KeyValuePair<string, XmlElement> objKV in m_Diclayout)
            {
                XmlElement viewFormEle = parentnode.OwnerDocument.CreateElement(XML_VIEWFORM);
                viewFormEle.SetAttribute(XML_LAYOUTTYPE, objKV.Key);
                XmlNode node = objKV.Value.Attributes.GetNamedItem(XML_HEIGHT);
                if (node != null)
                {
                    viewFormEle.SetAttribute(XML_HEIGHT, node.InnerText);
                }
                node = objKV.Value.Attributes.GetNamedItem(XML_WIDTH);
                if (node != null)
                {
                    viewFormEle.SetAttribute(XML_WIDTH, node.InnerText);
                }

                viewFormEle.InnerXml = objKV.Value.InnerXml;
                parentnode.AppendChild(viewFormEle);
            }
        }


        /// <summary>
        /// A null control leaves any earlier snapshot untouched.
        /// </summary>
        public void SaveLastViewLayout(CommonControl baseControl)
        {
            if (baseControl == null)
            {
                return;
            }
            // A separate XmlDocument keeps the snapshot independent of the stored layouts.
            m_LastPanelLayout = new XmlDocument().CreateElement("Layout");
            m_LastPanelLayout.SetAttribute(XML_LAYOUTTYPE, m_LayoutName);
            m_LastPanelLayout.SetAttribute(XML_HEIGHT, m_SplitContainerLayout.Height.ToString());
            m_LastPanelLayout.SetAttribute(XML_WIDTH, m_SplitContainerLayout.Width.ToString());
            XmlElement ele = m_LastPanelLayout.OwnerDocument.CreateElement("Panel");
            Display.ReplaceOnlineSignalInfo replacexmlnode = new Display.ReplaceOnlineSignalInfo();
            baseControl.SaveLayOut(ele, m_SplitContainerLayout.Height, m_SplitContainerLayout.Width,replacexmlnode);
            m_LastPanelLayout.AppendChild(ele);
        }
        /// <summary>
        /// Width and height are parsed before the other checks, so they are filled even when false
        /// is returned. An empty snapshot is discarded; a first child that is not a Panel returns
        /// false but keeps the snapshot. Success clears it, so an immediate second call returns
        /// false.
        /// </summary>
        public bool LoadLastViewLayout(out XmlNode panelnode, out int nWidth, out int nHeigth)
        {
            panelnode = null;
            nWidth = 0;
            nHeigth = 0;
            XmlElement ele = m_LastPanelLayout;
            if (ele == null)
            {
                return false;
            }
            XmlNode node = ele.Attributes[XML_WIDTH];
            if (node != null)
            {
                int.TryParse(node.InnerText, out nWidth);
            }
            node = ele.Attributes[XML_HEIGHT];
            if (node != null)
            {
                int.TryParse(node.InnerText, out nHeigth);
            }
            if (ele.ChildNodes.Count == 0)
            {
                m_LastPanelLayout = null;
                return false;
            }
            panelnode = ele.ChildNodes[0];
            if (panelnode.Name != "Panel")
            {
                return false;
            }
            m_LastPanelLayout = null;
            return true;
        }
        public void SaveLayout(XmlElement node)
        {
            // With no current name nothing is written and the event is not raised.
            if (m_LayoutName == null)
            {
                return;
            }
            node.SetAttribute(XML_LAYOUTTYPE, m_LayoutName);
            node.SetAttribute(XML_HEIGHT, m_SplitContainerLayout.Height.ToString());
            node.SetAttribute(XML_WIDTH, m_SplitContainerLayout.Width.ToString());
            List<string> lstString = new List<string>();
            List<float[]> lstFloat = new List<float[]>();
            // WinForms puts index 0 at the front of the z-order, so walking down from the last
            // index writes panels from back to front.
            int nIndex = m_SplitContainerLayout.Controls.Count - 1;

            
            for (; nIndex >= 0; nIndex--)
            {
                CommonControl comcontrol = m_SplitContainerLayout.Controls[nIndex] as CommonControl;

                if (comcontrol == null)
                {
                    continue;
                }
                XmlElement savenode = node.OwnerDocument.CreateElement("Panel");
                Display.ReplaceOnlineSignalInfo replacexmlnode = new Display.ReplaceOnlineSignalInfo();
                comcontrol.SaveLayOut(savenode, m_SplitContainerLayout.Height, m_SplitContainerLayout.Width, replacexmlnode);
                node.AppendChild(savenode);
                lstString.Add(comcontrol.GetChartType());
                float[] pos = new float[4];
                // Example: container 800x600, control at Left 200, Top 150, size 400x300 gives
                // [0.25, 0.25, 0.5, 0.5]. Float division by a zero-size container yields Infinity
                // or NaN rather than throwing.
                pos[0] = comcontrol.Left / (float)m_SplitContainerLayout.Width;
                pos[1] = comcontrol.Top / (float)m_SplitContainerLayout.Height;
                pos[2] = comcontrol.Width / (float)m_SplitContainerLayout.Width;
                pos[3] = comcontrol.Height / (float)m_SplitContainerLayout.Height;
                lstFloat.Add(pos);
            }

            if (EventGetPanelLayout != null)
            {
                EventGetPanelLayout(m_LayoutName, lstString, lstFloat);
            }
        }
        /// <summary>
        /// m_LayoutName takes the requested name even when no entry is found; on a hit the stored
        /// LayoutType attribute overrides it.
        /// </summary>
        public bool ForceLoadLayOut(string name, out XmlNodeList lstpanelnode, out int nWidth, out int nHeigth)
        {
            XmlNode node = null, sizenode = null;
            m_LayoutName = name;
            lstpanelnode = null;
            nWidth = 0;
            nHeigth = 0;
            node = GetValueByMenuId(name);
            if (node == null)
            {
                return false;
            }
            sizenode = node.Attributes[XML_LAYOUTTYPE];
            if (sizenode != null)
            {
                m_LayoutName = sizenode.InnerText;
            }
            sizenode = node.Attributes[XML_WIDTH];
            if (sizenode != null)
            {
                int.TryParse(sizenode.InnerText, out nWidth);
            }
            sizenode = node.Attributes[XML_HEIGHT];
            if (sizenode != null)
            {
                int.TryParse(sizenode.InnerText, out nHeigth);
            }
            // The live ChildNodes of the stored element are returned, so edits through this list
            // change the dictionary entry.
            lstpanelnode = node.ChildNodes;
            return true;
        }
    }
}
