/*
 * Base for objects that paint one signal's value. The chart owner sets the value brush, value,
 * style and bounding rectangle, then calls Draw. Draw and SetDrawValue are empty here for
 * subclasses to override. This class holds the shared state: title brush, colour style, graph type
 * and background rectangle.
 */
using System;
using System.Drawing;
using Display;

namespace ViewControl
{
    public class BaseDrawGraph
    {
        public IntPtr HWnd
        {
            get;
            set;
        }

        //参数信息（是否显示名称，是否显示单位，信号名称，信号单位，信号描述）
        public Boolean IsShowUnit
        {
            get;
            set;
        }
        public Boolean IsShowDiscription
        {
            get;
            set;
        }
        public string SignalName
        {
            get;
            set;
        }
        public string SignalUnit
        {
            get;
            set;
        }
        public string SingleDiscription
        {
            get;
            set;
        }

        public virtual void Draw(Graphics graph)
        {
        }

        public virtual void SetDrawValue(object value1,object value2=null)
        {
        }

        protected Graphics m_Graphics;

        protected SolidBrush m_ValueBrush;
        protected SolidBrush m_HeadStrBrush;
        protected Rectangle m_BackGround;
        protected StyleParamter m_ColorStyle;
        protected int m_GraphType;

        public void SetDrawGraphType(int type)
        {
            m_GraphType = type;
        }

        public void SetValueBrush(SolidBrush brush)
        {
            m_ValueBrush = brush;
        }
        

        /// <summary>
        /// The old title brush is disposed before it is replaced, so repeated style changes do not
        /// pile up GDI brushes. On the first call it is null and a brush is simply created from
        /// ClrTitle.
        /// </summary>
        public virtual void SetStyle(StyleParamter styleParam)
        {
            m_ColorStyle = styleParam;
            if (m_HeadStrBrush != null)
            {
                m_HeadStrBrush.Dispose();
            }
            m_HeadStrBrush = new SolidBrush(m_ColorStyle.ClrTitle);
        }

        /// <summary>
        /// Subclasses that override this can use the stored rectangle as the drawing area for later
        /// Draw calls.
        /// </summary>
        public virtual void ReCalculate(Rectangle rect)
        {
            m_BackGround = rect;
        }
    }
}
