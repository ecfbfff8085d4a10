/*
 * Builds the maximize-size responder for one line, combining that line's drawing area and draw
 * information with the window handle, parent chart and MiddleData held by the builder.
 */
using System.Windows.Forms;


namespace Display
{
    public class CreateControlMaxSizeRespond_Common_Builder : ICreateControlMaxSizeRespond_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            ControlMaxSizeRespond controlMaxSizeRespond = new ControlMaxSizeRespond();
            // 指定自身绘图区
            controlMaxSizeRespond.m_LineArea = singleline.GetLineArea();
            // 绘图
            controlMaxSizeRespond.m_DrawInformation = singleline.GetDrawGraph().m_DrawInformation;
            // 设置句柄
            controlMaxSizeRespond.m_hWnd = m_hWnd;
            // 设置父控件
            controlMaxSizeRespond.m_Chat = m_Chat;
            // 指定中间数据
            controlMaxSizeRespond.m_MiddleData = m_MiddleData;

            return controlMaxSizeRespond;
        }
    }
}
