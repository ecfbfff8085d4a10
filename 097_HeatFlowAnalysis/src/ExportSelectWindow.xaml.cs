/*
 * Lets the user pick an export method. Each button in the panel maps by its position to an
 * ExportType value, and clicking one records that value, marks the choice as confirmed and closes
 * the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// ExportSelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ExportSelectWindow : FenbeVel.DHWindow
    {
        /// <summary>
        /// 判断是否按了确认键
        /// </summary>
        private bool _IsOk;

        public bool IsOk
        {
            get
            {
                return this._IsOk;
            }
        }

        private ExportType _ExportType;
        /// <summary>
        /// 导出方式
        /// </summary>
        public ExportType ExportType
        {
            get
            {
                return this._ExportType;
            }
        }

        public ExportSelectWindow()
        {
            InitializeComponent(); 

            _IsOk = false;
            // These defaults remain if the window is closed without a click: IsOk stays false and
            // the type stays CopyPaste.
            this._ExportType = ExportType.CopyPaste;
            for (int i = 0; i < m_ExportTypeSelectPanel.Children.Count; i++)
            {
                ButtonBase btn = m_ExportTypeSelectPanel.Children[i] as ButtonBase;
                // The child at position i carries ExportType value i, so the panel order must
                // match the enum order; for example, the first child maps to value 0.
                btn.Tag = (ExportType)i;
                btn.Click += new RoutedEventHandler(ExportType_Click);
            }
        }

        private void ExportType_Click(object sender, RoutedEventArgs e)
        {
            RadioButton btn = sender as RadioButton;
            _IsOk = true;
            this._ExportType = (ExportType)btn.Tag;
            this.Close();
        }
    }
}
