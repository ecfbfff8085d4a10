/*
 * A WPF user control that hosts a WinForms TableLayoutPanel inside the m_Panel element declared in
 * its XAML, and hands that panel out so chart controls can be placed in it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using System.Windows.Forms;

namespace ViewControl
{
    public partial class WPFCampleChat : System.Windows.Controls.UserControl
    {
        TableLayoutPanel m_TableLayoutPanel = new TableLayoutPanel();
        public WPFCampleChat()
        {
            InitializeComponent();
            // Runs after InitializeComponent because m_Panel exists only once the XAML has loaded.
            InitControl();
        }
   
        public void InitControl()
        {
            m_TableLayoutPanel.Dock = DockStyle.Fill;
            m_TableLayoutPanel.BorderStyle = BorderStyle.FixedSingle;
            m_Panel.Controls.Add(m_TableLayoutPanel);
        }
        public void Dispose()
        {
            // The hosted child is detached before the host is disposed.
            m_Host.Child = null;
            m_Host.Dispose();  
            m_Panel.Controls.Clear();
        }

        public void SetBackGround(System.Drawing.Color color)
        {
            m_TableLayoutPanel.BackColor = color;
        }

        public TableLayoutPanel GetCurrentPanel()
        {
            return m_TableLayoutPanel;
        }
    }
}
