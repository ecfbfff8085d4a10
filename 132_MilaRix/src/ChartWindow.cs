/*
 * Hosts a WinForms control inside a borderless, non-resizable WPF window that stays out of the
 * taskbar, by way of a WindowsFormsHost wrapping a panel that fills it. SetContent adds the
 * control to that panel, gives it a fixed size and sizes the window to match. For a CommonControl
 * the window keeps following the control's SizeChanged events. Closing the window detaches that
 * handler, empties the panel and disposes the host.
 */
using System;
using System.Windows;
using System.Windows.Forms.Integration;

namespace MilaRix
{
    public class ChartWindow : Window
    {
        private ViewControl.CommonControl m_ChartControl;
        private WindowsFormsHost m_Host;
        public System.Windows.Forms.Panel m_Panel;
        public ChartWindow()
        {
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.ShowInTaskbar = false;
            m_Panel = new System.Windows.Forms.Panel();
            m_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_Host = new WindowsFormsHost();
            m_Host.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            m_Host.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            m_Host.Child = m_Panel;
            // The panel keeps a reference to its host in Tag.
            m_Panel.Tag = m_Host;
            this.Content = m_Host;
            this.Closed += ChartWindow_Closed;
        }

        void ChartWindow_Closed(object sender, EventArgs e)
        {
            Dispose();
        }
       
        void SetWindowSize()
        {
            // The handler is detached while the window is resized, so a size change raised by that
            // resize cannot call back into this method recursively.
            m_ChartControl.SizeChanged -= control_SizeChanged;
            this.Width = m_ChartControl.Width;
            this.Height = m_ChartControl.Height;
            m_ChartControl.SizeChanged += control_SizeChanged;
        }

        public void SetContent(System.Windows.Forms.Control control)
        {
            // A control that is not a CommonControl leaves m_ChartControl null, and the window
            // then takes the control's size once, without tracking later changes.
            m_ChartControl = control as ViewControl.CommonControl;
            // Every control starts at 500 by 400 before it is added. For example, a CommonControl
            // that keeps that size gives a 500 by 400 window.
            control.Width = 500;
            control.Height = 400;
            m_Panel.Controls.Add(control);
            if (m_ChartControl != null)
            {
                SetWindowSize();
            }
            else
            {
                this.Width = control.Width;
                this.Height = control.Height;
            }
        }

        private void control_SizeChanged(object sender, EventArgs e)
        {
            SetWindowSize();
        }

        private void Dispose()
        {
            // m_ChartControl is null before SetContent has run or when the content is not a
            // CommonControl.
            if (m_ChartControl != null)
            {
                m_ChartControl.SizeChanged -= control_SizeChanged;
            }
            // The panel is emptied first, then the host's child is cleared and the host disposed,
            // so the host is no longer holding the panel or control when it is torn down.
            m_Panel.Controls.Clear();
            m_Host.Child = null;
            m_Host.Dispose();
        }
    }
}
