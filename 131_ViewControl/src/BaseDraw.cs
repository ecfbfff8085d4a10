/*
 * Base for value cells drawn with GDI+: it holds the state a subclass's Draw reads, namely the
 * style, the bounds rectangle, the value, the title, the selection flag, the border brush and the
 * forced-brush switch. A caller places a cell with ChangeLocaltionAndSize, styles it with
 * ChangeStyle, feeds it through SetValue and then calls Draw with a Graphics. IsContainThePoint
 * hit-tests the same rectangle for mouse selection. The static brushes are shared by all instances
 * and are not disposed here.
 */
using System;
using System.Linq;
using Display;
using System.Drawing;

namespace ViewControl
{
    internal abstract class BaseDraw
    {
        /// <summary>
        /// 正常值的画刷
        /// </summary>
        public static readonly SolidBrush m_BrushForNomalValue = new SolidBrush(Color.Lime);

        /// <summary>
        /// Static and shared by every instance, so no single instance may dispose it.
        /// </summary>
        public static readonly SolidBrush m_ForceBrushShenHui = new SolidBrush(Color.Gray);

        /// <summary>
        /// Light gray, RGB 204/201/201; static and shared like the other preset brushes.
        /// </summary>
        public static readonly SolidBrush m_ForceBrushQianHui = new SolidBrush(Color.FromArgb(0xcc, 0xc9, 0xc9));

        /// <summary>
        /// 描绘参数
        /// </summary>
        protected StyleParamter m_StyleParamter;

        /// <summary>
        /// 是否鼠标选中
        /// </summary>
        public bool m_IsSelected;

        /// <summary>
        /// 数值
        /// </summary>
        protected double m_dValue = 0;

        /// <summary>
        /// Title text; SetDisplayString ignores null or empty input, so the last non-empty title
        /// stays.
        /// </summary>
        public string m_DisplayString = "";

        /// <summary>
        /// 显示区域
        /// </summary>
        protected Rectangle m_BackGround;

        /// <summary>
        /// 边缘矩形的画刷
        /// </summary>
        public Brush m_SelectedBorderBrush;

        /// <summary>
        /// While true, DrawDigital.GetBrush paints with m_ForceBrush and skips the limit colours;
        /// the constructor starts it false even though a forced brush is stored.
        /// </summary>
        protected bool m_IsForceUseBurush = false;

        /// <summary>
        /// 强制指定的画刷
        /// </summary>
        protected SolidBrush m_ForceBrush;

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="dValue"></param>
        public abstract bool SetValue(double dValue);

        /// <summary>
        /// 画图
        /// </summary>
        /// <param name="g"></param>
        public abstract void Draw(Graphics g);

        /// <summary>
        /// 构造
        /// </summary>
        public BaseDraw(SolidBrush forceBrush)
        {
            this.m_IsSelected = false;
            this.m_DisplayString = "";
            m_IsForceUseBurush = false;
            m_ForceBrush = forceBrush;
        }

        public void SetDisplayString(string displayString)
        {
            if (string.IsNullOrEmpty(displayString)) return;

            this.m_DisplayString = displayString;
        }

        /// <summary>
        /// 修改画刷
        /// </summary>
        /// <param name="styleParam"></param>
        public virtual void ChangeStyle(StyleParamter styleParam, Brush borderBrush)
        {
            this.m_StyleParamter = styleParam;
            this.m_SelectedBorderBrush = borderBrush;
        }

        /// <summary>
        /// 设置选中状态
        /// </summary>
        /// <param name="isSelect"></param>
        public void SetSelected(bool isSelect)
        {
            this.m_IsSelected = isSelect;
        }

        /// <summary>
        /// 修改大小和位置
        /// </summary>
        /// <param name="rect"></param>
        public void ChangeLocaltionAndSize(Rectangle rect)
        {
            this.m_BackGround = rect;
        }

        /// <summary>
        /// 查看是否选中当前区域
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public bool IsContainThePoint(Point point)
        {
            return this.m_BackGround.Contains(point);
        }

        /// <summary>
        /// Outlines m_BackGround with a 2-pixel pen built from m_SelectedBorderBrush, so
        /// ChangeStyle must have set that brush first; the pen is disposed here but the brush,
        /// owned by the caller, is not.
        /// </summary>
        protected void DrawRect(Graphics g)
        {
            float width = m_BackGround.Width;
            float height = m_BackGround.Height;

            Brush brush = this.m_SelectedBorderBrush;

            Pen pen = new Pen(brush, 2.0f);
            g.DrawRectangle(pen, m_BackGround.X, m_BackGround.Y, width, height);
            pen.Dispose();
        }

        /// <summary>
        /// 设置 是否强制使用特殊画刷
        /// </summary>
        /// <param name="isForceUseBrush"></param>
        public void SetIsForceUseBrush(bool isForceUseBrush)
        {
            this.m_IsForceUseBurush = isForceUseBrush;
        }

        /// <summary>
        /// 设置强制要是的画刷
        /// </summary>
        /// <param name="solidBrush"></param>
        public void SetForceBrush(SolidBrush solidBrush)
        {
            this.m_ForceBrush = solidBrush;
        }

        /// <summary>
        /// Default no-op, as is the min counterpart below; a subclass that needs the range
        /// overrides them.
        /// </summary>
        public virtual void SetSignalMaxCoordValue(double dValue)
        {
        }

        public virtual void SetSignalMinCoordValue(double dValue)
        {
        }

        /// <summary>
        /// Default no-op; DrawDigital overrides it to release the header brush it creates.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
