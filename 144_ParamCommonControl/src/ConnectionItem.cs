/*
 * Bindable row describing one connection entry. Most setters raise change notifications through
 * the NotifyPropertyChanged base. IsRemoveEnable, ChannelKey, IPAddress, IPInfo, IsExistSameMacNo,
 * IsFirst, IsLast and ToolTip are plain properties, so later changes to them are not announced.
 * ChannelGroupID keeps its previous value in OldChannelGroupID. Setting Status also overwrites
 * LinkStatus. InitFistLast marks the ends of a collection.
 */
using System.Collections.Generic;
using System.Windows.Media;
using ObdeVio;

namespace ParamCommonControl
{
    public class ConnectionItem : NotifyPropertyChanged
    {
        /// <summary>
        /// Public field that the views fill in. ConnectMacItem's remove button calls StopSample on
        /// it and does nothing while it is null.
        /// </summary>
        public Common.IMainController m_MainController;

        private int _channelGroupID;
        public int OldChannelGroupID
        {
            get;
            set;
        }
        /// <summary>
        /// OldChannelGroupID is updated on every set, even to the same value. For example, starting
        /// at 0, setting 3 gives Old 0, and then setting 5 gives Old 3.
        /// </summary>
        public int ChannelGroupID { get { return _channelGroupID; } set { OldChannelGroupID = _channelGroupID;/*修改IP时，记录上次所属的主机程序ID*/ _channelGroupID = value; OnPropertyChanged("ChannelGroupID"); } }

        /// <summary>
        /// Looked up once when the item is constructed, so a later language switch does not change
        /// this text.
        /// </summary>
        private string _reLinkName = MultiLanguage.GetText((int)ModuleMsgID.ReLinkChannel);
        public string ReLinkName
        {
            get { return _reLinkName; }
        }
        private string _removeName = MultiLanguage.GetText((int)ModuleMsgID.RemoveChannel);
        public string RemoveName
        {
            get { return _removeName; }
        }
        private bool _isRemove;
        /// <summary>
        /// Set to true by ConnectMacItem's remove button after sampling has been stopped.
        /// </summary>
        public bool IsRemove { get { return _isRemove; } set { _isRemove = value; OnPropertyChanged("IsRemove"); } }

        public bool IsRemoveEnable
        {
            get;
            set;
        }

        private bool? _status;
        /// <summary>
        /// Copies the new value into LinkStatus, which raises its own notification. Because the
        /// slider also changes LinkStatus on its own, the two can differ afterwards.
        /// </summary>
        public bool? Status { get { return _status; } set { _status = value; LinkStatus = value; OnPropertyChanged("Status"); } }
        public Channel.Channel_Key ChannelKey
        { get; set; }
        public string IPAddress
        { get; set; }
        public string IPInfo
        { get; set; }

        private bool _IsExistSameMacNo = false;
        public bool IsExistSameMacNo
        {
            get { return _IsExistSameMacNo; }
            set { _IsExistSameMacNo = value; }
        }

        private bool? _Change = false;
        public bool? Change
        {
            get { return _Change; }
            set { _Change = value; OnPropertyChanged("Change"); }
        }

        private bool? _linkStatus = null;
        /// <summary>
        /// Starts as null. ConnectMacItem's leftward drag sets it to true only from null, and a
        /// rightward drag puts it back to null.
        /// </summary>
        public bool? LinkStatus
        {
            get { return _linkStatus; }
            set { _linkStatus = value; OnPropertyChanged("LinkStatus"); }
        }

        private List<string> _macNumbers;
        /// <summary>
        /// Only assigning a new list raises a notification; adding to or removing from the existing
        /// list does not.
        /// </summary>
        public List<string> MacNumbers
        {
            get
            {
                return _macNumbers;
            }
            set
            {
                _macNumbers = value;
                OnPropertyChanged("MacNumbers");
            }
        }
        private string _strMachineNumber;
        public string StrMachineNumber
        {
            get { return _strMachineNumber; }
            set
            {
                _strMachineNumber = value;
                OnPropertyChanged("StrMachineNumber");
            }
        }

        private ImageSource _imageResource;
        public ImageSource ImageResource
        {
            get
            {
                return _imageResource;
            }
            set
            {
                _imageResource = value;
                OnPropertyChanged("ImageResource");
            }
        }

        public ConnectionItem()
        {
            // A null ToolTip is what ToolTipVisibleConverter turns into Collapsed.
            ToolTip = null;
        }

        public bool IsFirst { get; set; }
        public bool IsLast { get; set; }

        private bool _IsEnable = true;
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { _IsEnable = value; OnPropertyChanged("IsEnable"); }
        }

        private bool _IsRemoveVisible =true;
        public bool IsRemoveVisible
        {
            get{ return _IsRemoveVisible;}
            set{_IsRemoveVisible=value;OnPropertyChanged("IsRemoveVisible");}
        }

        private bool _IsReConnectEnable = true;

        public bool IsReConnectEnable
        {
            get { return _IsReConnectEnable; }
            set { _IsReConnectEnable = value; OnPropertyChanged("IsReConnectEnable"); }
        }

        public string ToolTip { get; set; }
        /// <summary>
        /// Only ever sets flags to true and never clears them. With three items, items[0] gets
        /// IsFirst and items[2] gets IsLast, and the middle item is left untouched. With one item,
        /// that item gets both flags. A null or empty collection is ignored.
        /// </summary>
        public static void InitFistLast(System.Collections.ObjectModel.ObservableCollection<ConnectionItem> items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }
            if (items.Count == 1)
            {
                items[0].IsFirst = true;
                items[0].IsLast = true;
            }
            else
            {
                items[0].IsFirst = true;
                items[items.Count - 1].IsLast = true;
            }
        }
    }
}
