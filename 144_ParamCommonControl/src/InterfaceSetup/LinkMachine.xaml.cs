/*
 * Tile that shows a machine name and a picture looked up from m_InstrumentType. SetBitmap must be
 * called after m_InstrumentType is set, and it keeps the previous image if loading returns null.
 */
using Channel;
using Common;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParamCommonControl.InterfaceSetup
{
    /// <summary>
    /// LinkMachine.xaml 的交互逻辑
    /// </summary>
    public partial class LinkMachine : UserControl
    {
        public int m_InterfaceType;
        public int m_InstrumentType;

        public LinkMachine()
        {
            InitializeComponent();
        }

        public string Text
        {
            set { machine.Text = value; }
        }

        public void SetBitmap()
        {
            ImageSource image = null;

            string strImageName = IniCfgQuery.GetInstrumentImage(m_InstrumentType);
            image = DHNode.LoadBitmap(1, strImageName);
            if (image != null)
                this.image1.Source = image;
        }
    }
}
