/*
 * Holds one note's type, text, active flag, position and several coordinate, pixel, size and area
 * values, and copies them to and from XML child elements. Save writes each scalar field as its own
 * child element through ExtFun.AddChild. It joins each multi-part value into one comma-separated
 * string. Load reads the same child names back through ExtFun.GetValue and splits those strings,
 * so the name constants and the order of components must agree on both sides. Clone gives a
 * field-by-field copy of the whole note.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Media.Effects;
using System.Xml.Linq;
using System.Drawing;
using System.Globalization;
using System.Xml;

using ObdeVio;
using System.Xml.Serialization;
namespace Algorithm
{
    /// <summary>
    /// Every stored field is public and has a matching protected constant that gives its XML child
    /// element name; Save and Load both use these constants.
    /// </summary>
    public class NoteMark
    {
        public const string NOTEMARKS = "NotMarks";
        public const string NOTEMARK = "NotMark";
        /// <summary>
        /// The constructor does not set this field, so a new note holds the enum's zero value until
        /// Load runs; Save writes it as its integer value.
        /// </summary>
        public NOTE_TYPE m_NoteType;
        protected const string NOTETYPE = "NoteType";
        public string m_NoteText;
        protected const string NOTETEXT = "NoteText";

        protected const string ACTIVE = "Active";
        public bool m_bActive;
        
        protected const string NOTEPOS = "NotePos";
        public long m_NotePos;
        public DPOS m_dpCoordValue;
        protected const string NOTEDPVALUE = "DpCoordValue";
        public Point m_ipPelsValue;
        protected const string NOTEIPPELS = "IpPelsValue";
        public DPOS m_dpRelative;
        /// <summary>
        /// The text of each name constant is what appears in the saved XML, and Load looks values
        /// up by the same constant, so changing a name stops Load from finding values saved under
        /// the old name.
        /// </summary>
        protected const string NOTEDPRELATIVE = "DpReative";
        public SizeF m_bSize;
        protected const string NOTESIZE = "NoteSize";
        public RectangleF m_NoteArea;
        protected const string NOTEAREA = "NoteArea";
        protected const string BLOCATION = "bLocation";
        public bool m_bLocation;
        // Constructors
        public NoteMark()
        {
            // Load leaves a field as it was when its stored text has the wrong number of parts or
            // fails to parse, so these defaults are what a fresh note keeps in that case; the
            // relative value starts at 1,1 rather than 0,0.
            m_bActive = false;
            m_bLocation = false;
            m_bSize = new SizeF();
            m_NotePos = 0;
            m_dpCoordValue.x = 0;
            m_dpCoordValue.y = 0;
            m_ipPelsValue.X = 0;
            m_ipPelsValue.Y = 0;
            m_dpRelative.x = 1;
            m_dpRelative.y = 1;
            m_NoteText = string.Empty;
        }
        /// <summary>
        /// Save the Noteinformation to the file,
        /// </summary>
        /// <param name="node"></param>
        public void Save(XmlElement node)
        {
            // One builder is reused for every composite value, and setting Length to 0 empties it
            // before each new value is built.
            StringBuilder info = new StringBuilder();
            ObdeVio.ExtFun.AddChild(node, NOTETYPE, (int)m_NoteType);
            ObdeVio.ExtFun.AddChild(node, NOTETEXT, m_NoteText);
            ObdeVio.ExtFun.AddChild(node, ACTIVE, m_bActive);
            ObdeVio.ExtFun.AddChild(node, NOTEPOS, m_NotePos);

            info.Length = 0;
            // Invariant culture keeps the decimal separator a period; under a culture with comma
            // decimals, 2.5 would print as "2,5", adding a comma that makes Load's part count
            // check reject the value.
            info.Append(m_dpCoordValue.x.ToString(CultureInfo.InvariantCulture));
            info.Append(",");
            info.Append(m_dpCoordValue.y.ToString(CultureInfo.InvariantCulture));
            ObdeVio.ExtFun.AddChild(node, NOTEDPVALUE, info.ToString());

            info.Length = 0;
            // These integers use the current culture both here and in Load's int.TryParse, so the
            // two sides format and parse the same way on one machine.
            info.Append(m_ipPelsValue.X.ToString());
            info.Append(",");
            info.Append(m_ipPelsValue.Y.ToString());
            ObdeVio.ExtFun.AddChild(node, NOTEIPPELS, info.ToString());

            info.Length = 0;
            info.Append(m_dpRelative.x.ToString(CultureInfo.InvariantCulture));
            info.Append(",");
            info.Append(m_dpRelative.y.ToString(CultureInfo.InvariantCulture));
            ObdeVio.ExtFun.AddChild(node, NOTEDPRELATIVE, info.ToString());

            info.Length = 0;
            info.Append(m_bSize.Width.ToString(CultureInfo.InvariantCulture));
            info.Append(",");
            info.Append(m_bSize.Height.ToString(CultureInfo.InvariantCulture));
            ObdeVio.ExtFun.AddChild(node, NOTESIZE, info.ToString());

            // The area is written as X,Y,Width,Height, for example a rectangle at 10, 20.5 with
            // size 100 by 40 gives "10,20.5,100,40".
            info.Length = 0;
            info.Append(m_NoteArea.X.ToString(CultureInfo.InvariantCulture));
            info.Append(",");
            info.Append(m_NoteArea.Y.ToString(CultureInfo.InvariantCulture));
            info.Append(",");
            info.Append(m_NoteArea.Width.ToString(CultureInfo.InvariantCulture));
            info.Append(",");
            info.Append(m_NoteArea.Height.ToString(CultureInfo.InvariantCulture));
            ObdeVio.ExtFun.AddChild(node, NOTEAREA, info.ToString());
            ObdeVio.ExtFun.AddChild(node, BLOCATION, m_bLocation);
        }
        /// <summary>
        /// Load the mark information from the file 
        /// </summary>
        /// <param name="node"></param>
        public void Load(XmlNode node)
        {
            string str;
            string[] strlist;
            int d = 0;
            double Value;
            // The stored integer is cast to NOTE_TYPE without a range check, so any integer found
            // in the file becomes the note's type.
            ObdeVio.ExtFun.GetValue(node, NOTETYPE, ref d);
            m_NoteType = (NOTE_TYPE)d;
            ObdeVio.ExtFun.GetValue(node, NOTETEXT, ref m_NoteText);

            ObdeVio.ExtFun.GetValue(node, ACTIVE, ref m_bActive);
            ObdeVio.ExtFun.GetValue(node, NOTEPOS, ref m_NotePos);

            // An empty string splits into one empty part, which fails the two-part check and
            // leaves the coordinate unchanged.
            str = string.Empty;
            ObdeVio.ExtFun.GetValue(node, NOTEDPVALUE, ref str);

            // Each part is parsed on its own, for example "3.5,-2" gives x 3.5 and y -2, "3.5"
            // alone changes nothing, and "abc,4" keeps the old x but sets y to 4.
            strlist = str.Split(',');
            if (strlist.Length == 2)
            {
                // The loop and switch assign by position, so part 0 always goes to x and part 1 to
                // y.
                for (int i = 0; i < strlist.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            if (double.TryParse(strlist[i], NumberStyles.Float, CultureInfo.InvariantCulture, out Value))
                                m_dpCoordValue.x = Value;
                            break;
                        case 1:
                            if (double.TryParse(strlist[i], NumberStyles.Float, CultureInfo.InvariantCulture, out Value))
                                m_dpCoordValue.y = Value;
                            break;
                    }
                }
            }

            ObdeVio.ExtFun.GetValue(node, NOTEIPPELS, ref str);

            strlist = str.Split(',');
            if (strlist.Length == 2)
            {
                int nt;
                for (int i = 0; i < strlist.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            // For example, "12,-7" sets X to 12 and Y to -7; a part that is not an
                            // integer leaves that coordinate as it was.
                            if (int.TryParse(strlist[i], out nt))
                                m_ipPelsValue.X = nt;
                            break;
                        case 1:
                            if (int.TryParse(strlist[i], out nt))
                                m_ipPelsValue.Y = nt;
                            break;
                    }
                }
            }

            ObdeVio.ExtFun.GetValue(node, NOTEDPRELATIVE, ref str);

            strlist = str.Split(',');
            if (strlist.Length == 2)
            {
                for (int i = 0; i < strlist.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            if (double.TryParse(strlist[i], NumberStyles.Float, CultureInfo.InvariantCulture, out Value))
                                m_dpRelative.x = Value;
                            break;
                        case 1:
                            if (double.TryParse(strlist[i], NumberStyles.Float, CultureInfo.InvariantCulture, out Value))
                                m_dpRelative.y = Value;
                            break;
                    }
                }
            }

            // Size components are parsed as double and then narrowed to float, so digits beyond
            // float precision are rounded away.
            ObdeVio.ExtFun.GetValue(node, NOTESIZE, ref str);

            strlist = str.Split(',');
            if (strlist.Length == 2)
            {
                for (int i = 0; i < strlist.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            if (double.TryParse(strlist[i], NumberStyles.Float, CultureInfo.InvariantCulture, out Value))
                                m_bSize.Width = (float)Value;
                            break;
                        case 1:
                            if (double.TryParse(strlist[i], NumberStyles.Float, CultureInfo.InvariantCulture, out Value))
                                m_bSize.Height = (float)Value;
                            break;
                    }
                }
            }

            ObdeVio.ExtFun.GetValue(node, NOTEAREA, ref str);

            strlist = str.Split(',');
            // Exactly four parts are required, in the X,Y,Width,Height order that Save writes; any
            // other count leaves the whole area unchanged.
            if (strlist.Length == 4)
            {
                for (int i = 0; i < strlist.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            if (double.TryParse(strlist[i], NumberStyles.Float, CultureInfo.InvariantCulture, out Value))
                                m_NoteArea.X = (float)Value;
                            break;
                        case 1:
                            if (double.TryParse(strlist[i], NumberStyles.Float, CultureInfo.InvariantCulture, out Value))
                                m_NoteArea.Y = (float)Value;
                            break;
                        case 2:
                            if (double.TryParse(strlist[i], NumberStyles.Float, CultureInfo.InvariantCulture, out Value))
                                m_NoteArea.Width = (float)Value;
                            break;
                        case 3:
                            if (double.TryParse(strlist[i], NumberStyles.Float, CultureInfo.InvariantCulture, out Value))
                                m_NoteArea.Height = (float)Value;
                            break;
                    }
                }
            }
            ObdeVio.ExtFun.GetValue(node, BLOCATION, ref m_bLocation);
        }
        /// <summary>
        /// Clone the noteMark object
        /// </summary>
        /// <returns></returns>
        public NoteMark Clone()
        {
            // MemberwiseClone copies every field; the Point, SizeF and RectangleF fields are
            // structs, so the clone gets its own values, and the text string is shared but cannot
            // be altered in place.
            return (NoteMark)this.MemberwiseClone();
        }
    }
}
