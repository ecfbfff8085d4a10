/*
 * Shows a battery-style level indicator for one strain signal port, with a label giving the
 * machine number and percent. The constructor adds one to the port it receives and looks up the
 * hardware machine ID for that port. SetValidCount then colours and sizes the fill from a 0–100
 * count.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using ObdeVio;
using System.Windows.Controls.Primitives;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// BatteryControl.xaml 的交互逻辑
    /// </summary>
    public partial class BatteryControl : UserControl
    {
        List<Rectangle> lstRectangle = new List<Rectangle>();
        /// <summary>
        /// The stored port is the received value plus one, and that value is the one passed to the
        /// hardware lookup. The looked-up machine ID is also raised by one before the label shows
        /// it, starting at 0%.
        /// </summary>
        public BatteryControl(int Port)
        {
            InitializeComponent();
            m_Port = Port + 1;
            DemarcateEnv.Instance.HardWare.GetStrainSignalMachineID(m_Port, out m_MachineId);
            m_MachineId = m_MachineId + 1;
            percentControl.Content = string.Format(MultiLanguage.GetText(36020), m_MachineId) + "0%";
        }
        int m_Port = 0;
        public int GetPort()
        {
            return m_Port;
        }

        int m_MachineId = 0;
        public int GetMachineId()
        {
            return m_MachineId;
        }

        /// <summary>
        /// The fill width is nCount percent of the control Width, and a count of 10 or less turns
        /// it red. Example: Width 200 and nCount 30 give a green rectangle 60 wide. At 100, or when
        /// the width passes 100, the rectangle is hidden and the outline path takes the colour
        /// instead.
        /// </summary>
        public void SetValidCount(int nCount)
        {
            Color color = Color.FromArgb(255, 4, 236, 120);
            if (nCount <= 10)
            {
                color = Colors.Red;
            }
            double dwidth = nCount*Width/100.0f;

            if (nCount == 100 || dwidth>100)
            {
                rectFill.Visibility = Visibility.Hidden;
                path.Fill = new SolidColorBrush(color);
                
            }
            else
            {
                rectFill.Visibility = Visibility.Visible;
                rectFill.Width = dwidth;
                rectFill.Fill = new SolidColorBrush(color);
            }
            percentControl.Content =  string.Format(MultiLanguage.GetText(36020), m_MachineId) + string.Format("{0}%",(int)(nCount / 100.0f * 100.0f));
        }

        private Rectangle CreateRectangle()
        {
            return new Rectangle();
        }
    }
}
