/*
 * Dialog that lets the user pick an export format and a time type from two panels of buttons. The
 * constructor tags each button with the enum value equal to its position in its panel and hooks up
 * its click handler. Picking a time type only records it. Picking an export format records it,
 * sets IsNeedReport and closes the window, so callers read the three properties after the dialog
 * closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using FenbeVel;

namespace MilaRix
{
    public partial class ExportSelectWindow : DHWindow
    {
        private ExportType _ExportType;
        private TimeType _TimeType;

        public ExportType ExportType
        {
            get { return _ExportType; }
        }

        public TimeType TimeType
        {
            get { return _TimeType; }
        }

        /// <summary>
        /// This stays false unless an export-format button was clicked, so closing the dialog any
        /// other way leaves it false.
        /// </summary>
        private bool _isNeedReport;

        public bool IsNeedReport
        {
            get { return _isNeedReport; }
        }

        public ExportSelectWindow()
        {
            InitializeComponent();
            // Excle is the default if the window closes before any format button is clicked.
            _ExportType = ExportType.Excle;
            // Button order decides the enum value: the first child maps to 0, the second to 1, and
            // so on. Reordering the buttons in XAML changes the mapping.
            for (int i = 0; i < m_ExportTypeSelectPanel.Children.Count; i++)
            {
                ButtonBase rad = m_ExportTypeSelectPanel.Children[i] as ButtonBase;
                rad.Tag = (ExportType)i;
                rad.Click += new RoutedEventHandler(ExportType_Click);
            }

            for (int j = 0; j < m_TimeTypeSelectPanel.Children.Count; j++)
            {
                ButtonBase radt = m_TimeTypeSelectPanel.Children[j] as ButtonBase;
                radt.Tag = (TimeType)j;
                radt.Click += new RoutedEventHandler(TimeType_Click);
            }
        }

        private void ExportType_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rad = sender as RadioButton;
            _ExportType = (ExportType)rad.Tag;
            _isNeedReport = true;
            Close();
        }

        private void TimeType_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rad = sender as RadioButton;
            _TimeType = (TimeType)rad.Tag;
        }
    }
}
