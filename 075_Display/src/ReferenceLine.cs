/*
 * Stores reference lines, each a name, a color and a list of DbPOS points, and saves a list of
 * them to an XML file or loads it back. SaveToFile puts one ReferenceLine element per line under a
 * Root element and lets each line write its own children through SaveToXML. LoadFromFile reverses
 * this by handing each such element to LoadXML on a new instance. ShowSampleEvent is a separate
 * holder of sample events that this file does not use.
 */
using Algorithm;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Xml;

namespace Display
{
 
    /// <summary>
    /// Pairs a list of SampleEvent items with a pixel count per sample; nothing in this file fills
    /// or reads it.
    /// </summary>
    public class ShowSampleEvent
    {
        public int m_pels;//一个采样点代表的像素个数

        public List<SampleEvent> m_lstEvent = new List<SampleEvent>();
    }

    public class ReferenceLine
    {
        public const string XML_REFLINE = "ReferenceLine";
        private const string XML_NAME = "Name";
        private const string XML_COLOR = "Color";
        private const string XML_POINTS = "Points";

        string m_name="";
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        System.Drawing.Color m_Color = System.Drawing.Color.Red;
        public System.Drawing.Color LineColor
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        List<DbPOS> m_points = new List<DbPOS>();
        public List<DbPOS> Points
        {
            get { return m_points; }
            set { m_points = value; }
        }

        /// <summary>
        /// The copy gets its own list holding the same point entries, so adding or removing points
        /// on the copy leaves the original's list unchanged.
        /// </summary>
        public ReferenceLine Clone()
        {
              ReferenceLine tmp = new ReferenceLine();

              tmp.Name = Name;
              tmp.LineColor = LineColor;
              tmp.Points.AddRange(Points);

              return tmp;
        }

        /// <summary>
        /// The lines are written in list order, and an empty list gives a Root with no children;
        /// any exception while building or saving gives false instead of being thrown.
        /// </summary>
        public static bool SaveToFile(string filepath, List<ReferenceLine> lines)
        {
            try
            {
                XmlDocument  doc = new XmlDocument();
                XmlElement root = doc.CreateElement("Root");

                doc.AppendChild(root);
                for (int i = 0; i < lines.Count; ++i)
                {
                    XmlElement nodedata = root.OwnerDocument.CreateElement(XML_REFLINE);
                    lines[i].SaveToXML(nodedata);
                    root.AppendChild(nodedata);
                }

                doc.Save(filepath);
                
                return true;
            }
            catch (System.Exception)
            {
                return false;
                
            }
        }

        /// <summary>
        /// Exceptions are not caught here, unlike SaveToFile, and lines come back in document
        /// order.
        /// </summary>
        public static List<ReferenceLine> LoadFromFile(string filepath)
        {
            List<ReferenceLine> lines = new List<ReferenceLine>();
            XmlNode root = ObdeVio.Utility.GetXmlNode(filepath, "Root");
            XmlNodeList list = root.SelectNodes(XML_REFLINE);
            for (int i = 0; i < list.Count; ++i)
            {
                ReferenceLine item = new ReferenceLine();
                item.LoadXML(list[i]);
                lines.Add(item);
            }
            return lines;
        }

        /// <summary>
        /// Points go out as one flat list x0,y0,x1,y1 with no trailing comma, the layout LoadXML
        /// splits back into pairs.
        /// </summary>
        public void SaveToXML(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_NAME, Name);            
            // The color is stored as its ARGB integer, and LoadXML rebuilds it with FromArgb.
            ObdeVio.ExtFun.AddChild(node, XML_COLOR, LineColor.ToArgb());
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this.Points.Count; ++i)
            {
                sb.Append(Points[i].x);
                sb.Append(",");
                sb.Append(Points[i].y);
                if (i != this.Points.Count - 1)
                {
                    sb.Append(",");
                }
            }
            ObdeVio.ExtFun.AddChild(node, XML_POINTS, sb.ToString());
        }

        public void LoadXML(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_NAME, ref m_name);
            int dw = 0;
            ObdeVio.ExtFun.GetValue(node, XML_COLOR, ref dw);
            LineColor = System.Drawing.Color.FromArgb(dw);
            // Clearing first makes a reload replace the points instead of adding to them.
            Points.Clear();
            string v = "";
            ObdeVio.ExtFun.GetValue(node, XML_POINTS, ref v);
            string[] sp = v.Split(',');
            if (sp != null)
            {
                // An odd trailing value is dropped, so "1,2,3" gives one point (1,2), and an empty
                // string splits to one part and gives no points.
                int count = sp.Length / 2;
                double x;
                double y = 0;
                bool bok;
                for (int i = 0; i < count; ++i)
                {
                    bok = false;
                    if (double.TryParse(sp[i * 2], out x))
                    {
                        if (double.TryParse(sp[i * 2 + 1], out y))
                        {
                            bok = true;
                        }
                    }
                    // A pair with an unparsable value is skipped as a whole, and later pairs keep
                    // their alignment because indexing always steps by two.
                    if (bok)
                    {
                        DbPOS pt = new DbPOS();
                        pt.x = x;
                        pt.y = y;
                        Points.Add(pt);
                    }
                }
            }
        }
    }

}
