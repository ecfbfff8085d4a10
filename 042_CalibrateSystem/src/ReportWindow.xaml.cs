/*
 * Dialog for editing a ReportData's certificate title, calibrating organisation, remark, two
 * temperatures, humidity and pressure. Init must be called before the window is used, because it
 * stores the ReportData and copies its fields into the text boxes; OK writes all seven boxes back
 * and closes, Cancel closes without writing.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalibrateSystem
{
    /// <summary>
    /// ReportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReportWindow : Window
    {
        private ReportData m_ReportData ;

        public ReportWindow()
        {
            InitializeComponent();
            btnSure.Click += new RoutedEventHandler(btnSure_Click);
            btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
        }

        /// <summary>
        /// Keeps a reference, not a copy, so OK changes the caller's ReportData directly.
        /// </summary>
        public void Init(ReportData reportData)
        {
            m_ReportData = reportData;
            InitUI();
        }

        private void InitUI()
        {
            txtCertificateTitle.Text = m_ReportData.GetCertificateTitle();
            txtCalibrateOrgan.Text = m_ReportData.GetCalibrateOrgan();
            txtRemark.Text = m_ReportData.GetRemark();
            txtTemperature1.Text = m_ReportData.GetTemperature1();
            txtTemperature2.Text = m_ReportData.GetTemperature2();
            txtHumidity.Text = m_ReportData.GetHumidity();
            txtPreasure.Text = m_ReportData.GetPreasure();
        }

        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            m_ReportData.SetCertificateTitle(txtCertificateTitle.Text);
            m_ReportData.SetCalibrateOrgan(txtCalibrateOrgan.Text);
            m_ReportData.SetRemark(txtRemark.Text);
            // All fields, including temperatures and humidity, are passed back as raw text;
            // nothing here parses or checks them.
            m_ReportData.SetTemperature1(txtTemperature1.Text);
            m_ReportData.SetTemperature2(txtTemperature2.Text);
            m_ReportData.SetHumidity(txtHumidity.Text);
            m_ReportData.SetPreasure(txtPreasure.Text);

            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
