/*
 * Builds chart objects (common, XY, polar) tied to a window handle. Each factory creates the chart
 * and a matching creation module. It links the module to the handle, the chart's middle data, its
 * line controllers and the chart itself. It then sets the XY flag on the middle data and finally
 * sends the chart a Command with id 0 whose m_wParam holds the rectangle.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Display
{
    public class DisplayFacade
    {
        public DisplayFacade()
        { }

        /// <summary>
        /// Returns the chart typed as the base Chat; all setup is done by InitCommonChat.
        /// </summary>
        public Chat CreateCommonChat(IntPtr hWnd, Rectangle rect)
        {
            CommonChat chat = new CommonChat();
            InitCommonChat(chat, hWnd, rect);
            return chat;
        }

        /// <summary>
        /// Public so a caller can adjust a fresh CommonChat first, as CreateNoZoomBtnCommonChat
        /// does, and then run the standard linking.
        /// </summary>
        public void InitCommonChat(CommonChat chat, IntPtr hWnd, Rectangle rect)
        {
            chat.SetHWnd(hWnd);//设置怎图窗口句柄
            CreateCommonModule create = new CreateCommonModule();
            create.SetHWnd(hWnd);
            create.SetMiddleData(chat.GetMiddleData());
            create.SetListController(chat.GetAllLineController());
            create.SetChat(chat);
            chat.SetCreateModule(create);
            // False marks a non-XY chart; InitXYChat sets the same flag to true.
            chat.GetMiddleData().m_nXYChart = false;
            // Sent last, after the chart and module are linked to each other.
            Command cmd = new Command(0);
            cmd.m_wParam = rect;
            chat.ReceiveOperateID(cmd);
        }

        public Chat CreateXYChat(IntPtr hWnd, Rectangle rect)
        {
            XYChat chat = new XYChat(); 
            InitXYChat(chat, hWnd, rect);
            return chat;
        }

        /// <summary>
        /// Same sequence as InitCommonChat, but with XYCreateModule and the XY flag set.
        /// </summary>
        public void InitXYChat(XYChat chat, IntPtr hWnd, Rectangle rect)
        {
            chat.SetHWnd(hWnd);
            XYCreateModule create = new XYCreateModule();
            create.SetHWnd(hWnd);
            create.SetMiddleData(chat.GetMiddleData());
            create.SetListController(chat.GetAllLineController());
            create.SetChat(chat);
            chat.SetCreateModule(create);
            chat.GetMiddleData().m_nXYChart = true;
            Command cmd = new Command(0);
            cmd.m_wParam = rect;
            chat.ReceiveOperateID(cmd);
        }

        public Chat CreateNoZoomBtnCommonChat(IntPtr hWnd, Rectangle rect)
        {
            CommonChat chat = new CommonChat();
            // The flag is cleared before the chart processes its initial Command(0), so that
            // first command already runs without zoom buttons.
            chat.GetMiddleData().m_bHaveZoomInOutBtn = false;
            InitCommonChat(chat, hWnd, rect);
            return chat;
        }

        /// <summary>
        /// Repeats the linking steps inline with PolarCreateMode; there is no separate init method
        /// for polar charts.
        /// </summary>
        public Chat CreatePolarChat(IntPtr hWnd, Rectangle rect)
        {
            PolarChat chat = new PolarChat();
            chat.SetHWnd(hWnd);
            PolarCreateMode create = new PolarCreateMode();
            create.SetHWnd(hWnd);
            create.SetMiddleData(chat.GetMiddleData());
            create.SetListController(chat.GetAllLineController());
            create.SetChat(chat);
            chat.SetCreateModule(create);
            chat.GetMiddleData().m_nXYChart = false;
            Command cmd = new Command(0);
            cmd.m_wParam = rect;
            chat.ReceiveOperateID(cmd);
            return chat;
        }
    }
}
