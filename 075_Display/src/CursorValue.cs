/*
 * Holds the display state of a chart cursor and of one line's drawing area, and writes part of
 * that state to and reads it back from XML child nodes through ObdeVio.ExtFun. CursorValue keeps
 * the cursor's data position, coordinate values and pixel positions. SingleLineArea keeps the
 * front and back corner points of the plot, its rectangles and offsets, and how its line and
 * markers are drawn. In both classes Save and Load cover only a subset of the fields, and the rest
 * live only in memory.
 */
using System.Drawing;
using System.Xml;

namespace Display
{
    public class CursorValue
    {
        public const string CURSORVALUE = "CursorValue";

        protected const string ACTIVECURSOR = "ActiveCursor";
        protected const string CURSORDATAPOS = "CursorDataPosX";
        protected const string CURSORXVALUE = "CursorXCoordValue";
        protected const string CURSORYVALUE = "CursorYCoordValue";

        /// <summary>
        /// Only the persisted cursor fields and the cursor pixel point are set here; the select
        /// fields and m_dbCursorArrow keep their type defaults, so a Point is (0,0) and a number is
        /// 0.
        /// </summary>
        public CursorValue()
        {
            m_bActiveCursor = false;
            m_nCursorDataPosX = 0;
            m_dpCursorCoordValue.x = 0;
            m_dpCursorCoordValue.y = 0;
            m_ipCursorPelsPosX.X = 0;
            m_ipCursorPelsPosX.Y = 0;
        }

        /// <summary>
        /// Reads the same four keys that Save writes, so a Save then Load round trip restores the
        /// active flag, data position and coordinate value but leaves the pixel and select fields
        /// as they were.
        /// </summary>
        public void Load(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, ACTIVECURSOR, ref m_bActiveCursor);
            ObdeVio.ExtFun.GetValue(node, CURSORDATAPOS, ref m_nCursorDataPosX);
            ObdeVio.ExtFun.GetValue(node, CURSORXVALUE, ref m_dpCursorCoordValue.x);
            ObdeVio.ExtFun.GetValue(node, CURSORYVALUE, ref m_dpCursorCoordValue.y);
        }

        public void Save(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild (node,ACTIVECURSOR, m_bActiveCursor);
            ObdeVio.ExtFun.AddChild(node, CURSORDATAPOS, m_nCursorDataPosX);
            ObdeVio.ExtFun.AddChild(node, CURSORXVALUE, m_dpCursorCoordValue.x);
            ObdeVio.ExtFun.AddChild(node, CURSORYVALUE, m_dpCursorCoordValue.y);
        }

        /// <summary>
        /// MemberwiseClone copies every field at once; the Point fields are structs, so changing a
        /// pixel position on the copy does not change the original.
        /// </summary>
        public CursorValue Clone()
        {
            return (CursorValue)this.MemberwiseClone();
        }
        public bool m_bActiveCursor;
        public long m_nCursorDataPosX;
        public Algorithm.DPOS m_dpCursorCoordValue;
        /// <summary>
        /// Never written to XML, so after Load it keeps whatever value it held before.
        /// </summary>
        public Point m_ipCursorPelsPosX;
        public long m_nSelectDataPosX;
        public Algorithm.DPOS m_dpSelectCoordValue;
        public Point m_ipSelectPelsPosX;
        public double m_dbCursorArrow;
    }

    public class SingleLineArea
    {
        /// <summary>
        /// The defaults give a 1024 by 768 client and single-line rectangle at the origin, a ZX
        /// angle of 45, all corner points at (0,0), line drawing on and marker drawing off.
        /// </summary>
        public SingleLineArea()
        {
            m_rtClientRect.X = 0; m_rtClientRect.Y = 0;
            m_rtClientRect.Width = 1024; m_rtClientRect.Height = 768;
            m_SingleRect.X = 0; m_SingleRect.Y = 0;
            m_SingleRect.Width = 1024; m_SingleRect.Height = 768;
            m_nAngle_ZX = 45;
            m_nXAxisOffset = 0;
            m_nYAxisOffset = 0;
            m_nLineMoveOffset = 0;
            //front
            m_FlbPoint.X = 0; m_FlbPoint.Y = 0;
            m_FltPoint.X = 0; m_FltPoint.Y = 0;
            m_FrbPoint.X = 0; m_FrbPoint.Y = 0;
            m_FrtPoint.X = 0; m_FrtPoint.Y = 0;
            //back
            m_BlbPoint.X = 0; m_BlbPoint.Y = 0;
            m_BltPoint.X = 0; m_BltPoint.Y = 0;
            m_BrbPoint.X = 0; m_BrbPoint.Y = 0;
            m_BrtPoint.X = 0; m_BrtPoint.Y = 0;
            m_showBottom = true;
            m_showTop = true;
            m_rcZoomInOutSize = new Size();
            m_SharpType = SHARP_TYPR.Non;
            m_SharpRenderType = SHARP_RENDERTYPE.Boder;
            m_SharpSize = 5;
            m_SharpColor = Color.Empty;
            m_IsDrawSharp = false;
            m_IsDrawLine = true;
        }

        /// <summary>
        /// By these getters, the front left and bottom come from m_FlbPoint, and the front right
        /// and top come from m_FrtPoint.
        /// </summary>
        public int GetFGraphLeft() { return m_FlbPoint.X; }
        public int GetFGraphBottom() { return m_FlbPoint.Y; }
        public int GetFGraphRight() { return m_FrtPoint.X; }
        public int GetFGraphTop() { return m_FrtPoint.Y; }

        public int GetBGraphLeft() { return m_BlbPoint.X; }
        public int GetBGraphBottom() { return m_BlbPoint.Y; }
        public int GetBGraphRight() { return m_BrtPoint.X; }
        public int GetBGraphTop() { return m_BrtPoint.Y; }

        /// <summary>
        /// Counts pixels inclusively, so m_FlbPoint.X of 10 and m_FrbPoint.X of 109 give a width of
        /// 100.
        /// </summary>
        public int GetGraphWidth() { return m_FrbPoint.X - m_FlbPoint.X + 1; }
        /// <summary>
        /// Subtracts top from bottom, so Y grows downward; a bottom of 300 and a top of 101 give a
        /// height of 200.
        /// </summary>
        public int GetGraphHeight() { return m_FrbPoint.Y - m_FrtPoint.Y + 1; }

        public int GetXAxisOffset() { return m_nXAxisOffset; }
        public int GetYAxisOffset() { return m_nYAxisOffset; }
        public int m_nLineMoveOffset;
        //front
        public Point m_FlbPoint;
        public Point m_FltPoint;
        public Point m_FrbPoint;
        public Point m_FrtPoint;
        //back
        public Point m_BlbPoint;
        public Point m_BltPoint;
        public Point m_BrbPoint;
        public Point m_BrtPoint;
        public Size m_rcZoomInOutSize;
        public bool m_showTop = true;//时域图上面的柱状图
        public bool m_showBottom = true;//频域图下面的柱状图
        public SHARP_TYPR m_SharpType;
        public SHARP_RENDERTYPE m_SharpRenderType;
        public float m_SharpSize;
        public Color m_SharpColor;
        public bool m_IsDrawSharp;
        public bool m_IsDrawLine;

        /// <summary>
        /// Enums are stored as their int values, booleans as 1 or 0 and the color as a packed ARGB
        /// int; rectangles, offsets, corner points and the show flags are not written.
        /// </summary>
        public void Save(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, LINEINDEX, m_nLineIndex);
            ObdeVio.ExtFun.AddChild(node, ANGLEZX, m_nAngle_ZX);
            ObdeVio.ExtFun.AddChild(node, XML_SHARPTYPE, (int)m_SharpType);
            ObdeVio.ExtFun.AddChild(node, XML_SHARPRENDERTYPE, (int)m_SharpRenderType);
            ObdeVio.ExtFun.AddChild(node, XML_SHARPSIZE, m_SharpSize);
            // Color.Empty packs to 0, so a default color is read back by Load as
            // Color.FromArgb(0), which is transparent black and does not compare equal to
            // Color.Empty.
            ObdeVio.ExtFun.AddChild(node, XML_SHARPColor, m_SharpColor.ToArgb());
            ObdeVio.ExtFun.AddChild(node, XML_ISDRAWSHARP,m_IsDrawSharp?1:0);
            ObdeVio.ExtFun.AddChild(node, XML_ISDRAWLINE, m_IsDrawLine? 1 : 0);
        }

        public void Load(XmlNode node)
        {
            // These locals start at 0, so a value that a read leaves unchanged becomes enum value
            // 0, transparent black, or false for the draw flags.
            int shaptype = 0;
            int shaprendtype = 0;
            int argb = 0;
            int isDrawSharp = 0;
            int isDrawLine = 0;
            ObdeVio.ExtFun.GetValue(node, LINEINDEX, ref m_nLineIndex);
            ObdeVio.ExtFun.GetValue(node, XML_SHARPTYPE, ref shaptype);
            ObdeVio.ExtFun.GetValue(node, XML_SHARPRENDERTYPE, ref shaprendtype);
            ObdeVio.ExtFun.GetValue(node, XML_SHARPSIZE, ref m_SharpSize);
            ObdeVio.ExtFun.GetValue(node, XML_ISDRAWSHARP, ref isDrawSharp);
            ObdeVio.ExtFun.GetValue(node, XML_ISDRAWLINE, ref isDrawLine);
            ObdeVio.ExtFun.GetValue(node, XML_SHARPColor, ref argb);

            ObdeVio.ExtFun.GetValue(node, ANGLEZX, ref m_nAngle_ZX);
            // A plain cast stores any int, even one with no matching SHARP_TYPR member, without
            // throwing.
            m_SharpType = (SHARP_TYPR)shaptype;
            m_SharpRenderType = (SHARP_RENDERTYPE)shaprendtype;
            m_SharpColor = Color.FromArgb(argb);
            // Only exactly 1 turns the flag on, and any other stored number reads as false.
            m_IsDrawSharp = isDrawSharp==1;
            m_IsDrawLine = isDrawLine==1;
        }

        public int GetLineIndex() { return m_nLineIndex; }

        public void SetLineIndex(int nLineIndex) { m_nLineIndex = nLineIndex; }

        /// <summary>
        /// Private, so it is reached only through GetLineIndex, SetLineIndex, Save and Load.
        /// </summary>
        int m_nLineIndex;
        public Rectangle m_SingleRect;
        public Rectangle m_rtClientRect;
        public int m_nAngle_ZX;
        public int m_nXAxisOffset;
        public int m_nYAxisOffset;
        protected const string LINEINDEX = "LineIndex";
        protected const string ANGLEZX = "AngleZX";
        protected const string CLIENTRECT = "ClientRect";
        protected const string SINGLERECT = "SingleLineRect";
        protected const string RATIO = "Ratio";
        protected const string ISSHOWPOINT = "IsShowPoint";
        public const string LINEAREA = "LineArea";
        protected const string SHOWSPAN = "ShowSpan";
        protected const string XML_SHARPTYPE = "SharpType";
        protected const string XML_SHARPRENDERTYPE = "SharpRenderType";
        protected const string XML_SHARPSIZE = "SharpSize";
        protected const string XML_SHARPColor = "SharpColor";
        protected const string XML_ISDRAWSHARP = "IsDrawSharp";
        protected const string XML_ISDRAWLINE = "IsDrawLine";//是否绘制图条
    }
}
