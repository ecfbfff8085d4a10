using System.ComponentModel;
using System.Windows.Media;

namespace ParamSetup
{
    /// <summary>
    /// 桥路下拉项：一种桥路接法(参数28的可选文字)及其桥路图序号
    /// </summary>
    public class BridgeWayToolTipItem : INotifyPropertyChanged
    {
        public BridgeWayToolTipItem(WPFChannel channel, int showBridgePictureIndex, string bridgeWay, bool isBridgeFeedback)
        {
            Channel = channel;
            ShowBridgePictureIndex = showBridgePictureIndex;
            IsBridgeFeedback = isBridgeFeedback;
            _bridgeWay = bridgeWay;
        }

        public WPFChannel Channel { get; private set; }

        /// <summary>
        /// 桥路图序号(StrainParam.GetShowBridgePictureIndex)
        /// </summary>
        public int ShowBridgePictureIndex { get; private set; }

        /// <summary>
        /// 是否带反馈(六线制)接法
        /// </summary>
        public bool IsBridgeFeedback { get; private set; }

        private string _bridgeWay;
        /// <summary>
        /// 桥路接法文字
        /// </summary>
        public string BridgeWay
        {
            get { return _bridgeWay; }
            set
            {
                _bridgeWay = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("BridgeWay"));
                }
            }
        }

        // The part ships no bridge pictures (no Images folder), so no picture is shown for any bridge.
        public static ImageSource GetLeftImage(int showBridgePictureIndex) { return null; }
        public static ImageSource GetRightImage(int showBridgePictureIndex) { return null; }
        public static ImageSource GetDownImage(int showBridgePictureIndex, bool isBridgeFeedback) { return null; }

        public override string ToString()
        {
            return _bridgeWay;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
