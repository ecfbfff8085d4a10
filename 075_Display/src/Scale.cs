/*
 * Keeps the scale state for both axes of a view. For each axis it holds a scale type, a coordinate
 * range, a range for the current window and a zoom factor. Setting a fixed range or changing the
 * scale type resets that axis's zoom to 1. CopyNeedInfo, Save and Load all work on the same set of
 * fields: the scale types, the coordinate ranges and the zooms. None of them touches the
 * current-window min and max, so those values are neither persisted nor copied.
 */
using System.Xml;

namespace Display
{
    public class Scale
    {
        /// <summary>
        /// These names are the XML child element names. Save writes them and Load reads them back,
        /// so renaming one breaks files that were already saved.
        /// </summary>
        public const string YSCALETYPE = "YScaleType";
        public const string XSCALETYPE = "XScaleType";

        public const string COORDMAXY = "CoordMaxY";
        public const string COORDMINY = "CoordMinY";
        public const string COORDMAXX = "CoordMaxX";
        public const string COORDMINX = "CoordMinX";

        public const string ZOOMY = "ZoomY";
        public const string ZOOMX = "ZoomX";

        public SCALE_TYPE m_nYScaleType; //Y轴缩放类型

        public SCALE_TYPE m_nXScaleType; //X轴缩放类型

        public double m_dbSingleCoordMaxY; //Y轴坐标最大值

        public double m_dbSingleCoordMinY; //Y轴坐标最小值

        public double m_dbSingleCoordMaxX; //X轴坐标最大值

        public double m_dbSingleCoordMinX; //X轴坐标最小值

        public double m_dbSingleMaxX; //当前窗口计算时x轴最大值

        public double m_dbSingleMinX; //当前窗口计算时x轴最小值

        public double m_dbSingleMaxY; //当前窗口计算时Y轴最大值

        public double m_dbSingleMinY; //当前窗口计算时Y轴最小值

        public double m_fltSingleZoomY; //Y方向缩放系数

        public double m_fltSingleZoomX; //X方向缩放系数

        /// <summary>
        /// Every instance field is a double or a SCALE_TYPE, so a memberwise copy is fully
        /// independent of the source.
        /// </summary>
        public Scale Clone()
        {
            return (Scale) MemberwiseClone();
        }

        /// <summary>
        /// Forces the Y axis to a fixed type and writes the range into both the current-window
        /// fields and the coordinate fields. For example, (-5, 5) gives MinY = CoordMinY = -5 and
        /// MaxY = CoordMaxY = 5, with ZoomY set to 1.
        /// </summary>
        public void ChangeYCoordValue(double dbMin, double dbMax)
        {
            m_nYScaleType = SCALE_TYPE.SCALE_TYPE_FIXED;
            m_dbSingleMinY = dbMin;
            m_dbSingleMaxY = dbMax;
            m_dbSingleCoordMinY = m_dbSingleMinY;
            m_dbSingleCoordMaxY = m_dbSingleMaxY;
            m_fltSingleZoomY = 1;
        }

        public void ChangeXCoordValue(double dbMin, double dbMax)
        {
            m_nXScaleType = SCALE_TYPE.SCALE_TYPE_FIXED;
            m_dbSingleMinX = dbMin;
            m_dbSingleMaxX = dbMax;
            m_dbSingleCoordMinX = dbMin;
            m_dbSingleCoordMaxX = dbMax;
            m_fltSingleZoomX = 1;
        }

        /// <summary>
        /// A null source leaves this scale unchanged. Only the types, the coordinate ranges and the
        /// zooms are taken, so the current-window min and max remain this instance's own.
        /// </summary>
        public void CopyNeedInfo(Scale scale)
        {
            if (scale == null)
                return;

            m_nYScaleType = scale.m_nYScaleType; //Y轴缩放类型
            m_nXScaleType = scale.m_nXScaleType; //X轴缩放类型

            m_dbSingleCoordMaxY = scale.m_dbSingleCoordMaxY; //Y轴坐标最大值
            m_dbSingleCoordMinY = scale.m_dbSingleCoordMinY; //Y轴坐标最小值
            m_dbSingleCoordMaxX = scale.m_dbSingleCoordMaxX; //X轴坐标最大值
            m_dbSingleCoordMinX = scale.m_dbSingleCoordMinX; //X轴坐标最小值
            m_fltSingleZoomY = scale.m_fltSingleZoomY; //Y方向缩放系数
            m_fltSingleZoomX = scale.m_fltSingleZoomX; //X方向缩放系数
        }

        /// <summary>
        /// Any change of type also resets the zoom to 1, so a zoom factor never carries over into
        /// the new scaling mode.
        /// </summary>
        public void ChangeYScaleType(SCALE_TYPE nScaleType)
        {
            m_nYScaleType = nScaleType;
            m_fltSingleZoomY = 1;
        }

        public void ChangeXScaleType(SCALE_TYPE nScaleType)
        {
            m_nXScaleType = nScaleType;
            m_fltSingleZoomX = 1;
        }

        /// <summary>
        /// The scale types are stored as their integer values, and Load casts them back to
        /// SCALE_TYPE.
        /// </summary>
        public void Save(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, YSCALETYPE, (int)m_nYScaleType);
            ObdeVio.ExtFun.AddChild(node, XSCALETYPE, (int)m_nXScaleType);
            ObdeVio.ExtFun.AddChild(node, COORDMAXY, m_dbSingleCoordMaxY);
            ObdeVio.ExtFun.AddChild(node, COORDMINY, m_dbSingleCoordMinY);
            ObdeVio.ExtFun.AddChild(node, COORDMAXX, m_dbSingleCoordMaxX);
            ObdeVio.ExtFun.AddChild(node, COORDMINX, m_dbSingleCoordMinX);
            ObdeVio.ExtFun.AddChild(node, ZOOMY, m_fltSingleZoomY);
            ObdeVio.ExtFun.AddChild(node, ZOOMX, m_fltSingleZoomX);
        }

        public void Load(XmlNode node)
        {
            // The same int is reused to read both scale types before each one is cast.
            int nValue = 0;
            ObdeVio.ExtFun.GetValue(node, YSCALETYPE, ref nValue);
            m_nYScaleType = (SCALE_TYPE) nValue;
            ObdeVio.ExtFun.GetValue(node, XSCALETYPE, ref nValue);
            m_nXScaleType = (SCALE_TYPE) nValue;
            ObdeVio.ExtFun.GetValue(node, COORDMAXY, ref m_dbSingleCoordMaxY);
            ObdeVio.ExtFun.GetValue(node, COORDMINY, ref m_dbSingleCoordMinY);
            ObdeVio.ExtFun.GetValue(node, COORDMAXX, ref m_dbSingleCoordMaxX);
            ObdeVio.ExtFun.GetValue(node, COORDMINX, ref m_dbSingleCoordMinX);
            ObdeVio.ExtFun.GetValue(node, ZOOMY, ref m_fltSingleZoomY);
            ObdeVio.ExtFun.GetValue(node, ZOOMX, ref m_fltSingleZoomX);
        }
    }
}
