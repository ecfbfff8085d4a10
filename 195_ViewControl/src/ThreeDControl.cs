/*
 * Hosts a grid of 3D charts inside a WPF root grid, which can show a background image behind them.
 * Keyboard and mouse events raised elsewhere are passed in through the Fire methods and sent to
 * the base handlers. A selected signal is added or removed only if its type matches the first
 * chart already shown. A context menu with an export item is built only when running in Word or in
 * analysis mode.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Forms;
using Common;
using Algorithm;
using System.Drawing;
using ThreeDGraph;
using Display;

namespace ViewControl
{
    class ThreeDControl : WpfControl
    {

        /// <summary>
        /// The charts live in m_ChartPanel, nested in m_RootPanel. The root's background image
        /// shows through wherever the chart panel is transparent, and the chart panel's opacity and
        /// background are set separately.
        /// </summary>
        private UniformGrid m_ChartPanel = new UniformGrid();
        private Grid m_RootPanel = new Grid();

        public ThreeDControl()
            : base()
        {
            m_CanExportToWord = true;
            m_RootPanel.Background = null;
            m_RootPanel.Children.Add(m_ChartPanel);
            Content = m_RootPanel;
        }

        public void SetBackPic(string fileName)
        {
            // The Uri constructor throws UriFormatException for a relative path, so fileName must
            // be an absolute path or URI.
            Uri imgUri = new Uri(fileName);
            BitmapImage bImage = new BitmapImage(imgUri);
            ImageBrush imgBrush = new ImageBrush(bImage);
            m_RootPanel.Background = imgBrush;
        }

        public void ResetBackground()
        {
            m_RootPanel.Background = null;
            // Resetting restores full opacity but leaves any brush set through SetBackGround on
            // the chart panel.
            m_ChartPanel.Opacity = 1;
        }

        public void SetOpacity(double opacity)
        {
            m_ChartPanel.Opacity = opacity;
        }

        public void SetBackGround(System.Windows.Media.Brush brush)
        {
            m_ChartPanel.Background = brush;
        }

        public void RefreshParamPanel()
        {
            FireResetParamter();
        }

        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            // A signal whose type does not match is ignored silently, so charts of different
            // signal types never get mixed.
            if (CheckSelectSignalType(signainfo.SignalType))
            {
                DelOrAndLine(signainfo);
            }
        }

        /// <summary>
        /// 判断选中的信号是否可以在当前图形中展示：
        /// 图形已有数据时，要求信号类型与第一个图形的信号类型一致；没有数据时总是可以展示
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <returns>当前展示的图形是否可以展示选中的信号</returns>
        private bool CheckSelectSignalType(int signalType)
        {
            // m_Chat is expected to be the ThreeDChatView that ChatPlugin supplies; any other type
            // makes this cast null.
            ThreeDChatView chat = m_Chat as ThreeDChatView;
            if (chat.GetThreeDChats().Count > 0)
            {
                // If the first chart's signal type is 3, a signal of type 3 passes and one of type
                // 5 is rejected.
                return chat.GetThreeDChats()[0].ChatSignal.GetSignalType() == signalType;
            }
            else
            {
                return true;
            }
        }

        public override void SetTimeArea(PreviewInfo info)
        {
            base.SetTimeArea(info);
            ThreeDChatView chat = m_Chat as ThreeDChatView;
            // Once the base has stored the new time range, the chart values are recomputed from
            // the position.
            chat.SetValueByPos();
        }

        public void GetTimeArea(out PreviewInfo info)
        {
            info = m_DataPreView.GetTimeArea();
        }

        public bool IsPlayback()
        {
            return m_MainController.IsPlayback();
        }

        public void FireKeyDownEvent(KeyEventArgs args)
        {
            // Keys go through ProcessDialogKey, the WinForms dialog-key path, rather than a
            // KeyDown event.
            this.ProcessDialogKey(args.KeyData);
        }

        public void FireMouseDownEvent(MouseEventArgs args)
        {
            OnMouseDown(args);
        }

        public void FireMouseMoveEvent(MouseEventArgs args)
        {
            BaseControl_MouseMove(this, args);
        }

        public void FireMouseUpEvent(MouseEventArgs args)
        {
            BaseControl_MouseUp(this, args);
        }

        protected override void InitPopMenu()
        {
            System.Windows.Forms.ContextMenuStrip menu;
            base.InitPopMenu();
            if (m_IsRunInWord)
            {
                menu = new System.Windows.Forms.ContextMenuStrip();
            }
            else
            {
                if (m_IsAnalysis)
                {
                    menu = new System.Windows.Forms.ContextMenuStrip();
                }
                else
                {
                    // Outside Word and analysis mode, the menu from base.InitPopMenu stays and no
                    // export item is added.
                    return;
                }
            }
            m_ViewPopMenu = menu;
            // Both branches that reach this point set up the export entry handled by ToBmpInWord.
            base.SetMenuForExport(10005, 
                "10505", 
                new EventHandler(ToBmpInWord));
        }


        public UniformGrid GetCurrentPanel()
        {
            return m_ChartPanel;
        }

        public bool IsDesign()
        {
            return m_IsDesigner;
        }
        public override void SetDesigner(bool bDesign)
        {
            // The designer flag goes to both the base control and the chat view so they stay in
            // step.
            base.SetDesigner(bDesign);
            (m_Chat as ThreeDChatView).SetDesigner(bDesign);
        }



    }
}
