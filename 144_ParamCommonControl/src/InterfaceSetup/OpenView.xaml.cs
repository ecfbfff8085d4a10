/*
 * Interface-setup view that lists two fixed connection entries, DH43015 and TTC, rebuilding them
 * on every RefreshUI. The TTC setting button is shown only when the hardware controller reports
 * support for the current group's instrument and interface type. Clicking it passes that same pair
 * to SetupInterface.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FenbeVel;
using ParamCommonControl.MachineFloat;
namespace ParamCommonControl.InterfaceSetup
{
    /// <summary>
    /// OpenView.xaml 的交互逻辑
    /// </summary>
    public partial class OpenView : BaseView
    {
        System.Collections.ObjectModel.ObservableCollection<ConnectionItem> m_ConnectionItems;
        public OpenView()
        {
            InitializeComponent();
            this.m_ConnectionItems = new System.Collections.ObjectModel.ObservableCollection<ConnectionItem>();
            // Bound once here; later updates go through Clear and Add on this same
            // ObservableCollection, so the list follows them.
            this.Openitems.ItemsSource = this.m_ConnectionItems;
        }

        protected override void Init()
        {
            base.Init();
            this.btnTTCSetting.Visibility = GetVisibility(this.m_HardWareCtrl.IsSupportSetupInterface(this.GetCurrentGroupConfigInstrumentType(), GetCurrentGroupConfigInterfaceType()));

        }

        private void btnTTCSetting_Click(object sender, RoutedEventArgs e)
        {
            m_HardWareCtrl.SetupInterface(this.GetCurrentGroupConfigInstrumentType(), this.GetCurrentGroupConfigInterfaceType());
        }

        public override void RefreshUI()
        {
            OpenInit();
        }

        private void OpenInit()
        {

            // Clearing first keeps repeated RefreshUI calls from duplicating the two entries.
            ClearItems();

            
            // FindResource throws if the key is not found in the resource lookup chain.
            ImageSource image = (ImageSource)this.FindResource("43018Mac");
            ConnectionItem item = new ConnectionItem { ImageResource = image, StrMachineNumber = "DH43015", m_MainController = this.m_MainController, IPAddress = "", ChannelGroupID = 0, MacNumbers = MacNO, Change = false };
            m_ConnectionItems.Add(item);

            image = (ImageSource)this.FindResource("TTCMac");
            item = new ConnectionItem { ImageResource = image, StrMachineNumber = "TTC", m_MainController = this.m_MainController, IPAddress = "", ChannelGroupID = 0, MacNumbers = MacNO, Change = false };
            m_ConnectionItems.Add(item);

            // After the two adds, the DH43015 entry gets IsFirst and the TTC entry gets IsLast.
            ConnectionItem.InitFistLast(m_ConnectionItems);
        }

        private void ClearItems()
        {
            foreach (ConnectionItem item in m_ConnectionItems)
            {
            }
            m_ConnectionItems.Clear();
        }

        public override void Dispose()
        {
            ClearItems();
        }

    }
}
