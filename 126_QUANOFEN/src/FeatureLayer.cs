/*
 * Canvas base for overlay layers on a host chart. Attach adds the layer to the host's
 * canvasesContainer, and Render redraws a DrawingVisual that a VisualBrush shows as the canvas
 * background. Subclasses supply their drawing by overriding DrawContent, which Render calls after
 * drawing a full-size transparent rectangle.
 */
using System.Windows.Media;

namespace QUANOFEN
{
    //特征图层类：用于频域数据绘图模块（选中标记节点和游标）
    //D2 与D3 一致
    public class FeatureLayer : System.Windows.Controls.Canvas
    {
        protected BaseChat host;//图表来源
        protected VisualBrush canvasVisualBrush;//虚拟画笔

        //分箱图层：将长周期数据进行处理区绘图
        //分箱图层：于图表模块中边界Size和DataSize[start，end]时间等一一对应 
        public FeatureLayer() : base()
        {
            canvasVisualBrush = new VisualBrush();
            Background = canvasVisualBrush;
        }

        //选中标记图层：分箱+叠加
        public virtual void Attach(BaseChat chart)//载入父类 默认父类元素添加此图层
        {
            host = chart;
            // The Contains check keeps repeated Attach calls from adding the layer twice.
            if (host != null && !host.canvasesContainer.Children.Contains(this))
                host.canvasesContainer.Children.Add(this);
        }

        public virtual void Detach()//解除父类
        {
            if (host != null && host.canvasesContainer.Children.Contains(this))
                host.canvasesContainer.Children.Remove(this);
            host = null;
        }

        public void Render()
        {
            // If Visual was replaced with something other than a DrawingVisual, Render returns
            // without drawing.
            if (canvasVisualBrush.Visual == null)
                canvasVisualBrush.Visual = new DrawingVisual();
            DrawingVisual visul = canvasVisualBrush.Visual as DrawingVisual;
            if (visul == null)
                return;
            DrawingContext dc = visul.RenderOpen();

            //对于图表进行重绘更新
            DrawFixedBackground(dc);
            DrawContent(dc);

            dc.Close();
        }

        private Pen outlinePen = new Pen(Brushes.Transparent, 1);
        /// <summary>
        /// Spans the whole canvas so the visual's bounds match the layer size, and the brush, which
        /// stretches its content to fit, does not rescale smaller drawings.
        /// </summary>
        private void DrawFixedBackground(DrawingContext drawingContext)
        {

            //（起点坐标）画图 背景填充颜色 背景边框颜色 绘制边界范围 
            drawingContext.DrawRectangle(Brushes.Transparent, outlinePen, new System.Windows.Rect(new System.Windows.Size(ActualWidth, ActualHeight)));//对于父类进行一个填充 大小为来自图表的边界大小
        }

        protected virtual void DrawContent(DrawingContext drawingContext)
        {

        }
    }
}
