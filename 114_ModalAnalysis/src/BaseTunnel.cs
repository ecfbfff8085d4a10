/*
 * Leaf node of the check tree, wrapping one measured signal under its machine node. A user check
 * goes through IsChecked, which clears IsDownDirection, so IsNotifyChecked reports the change
 * upward: it marks the parent machine as an upward update and asks it to recount its children. A
 * machine pushing a check down sets IsDownDirection to true first, so the tunnel does not send the
 * change back. Hiding a tunnel unchecks it. TestNumber and IsRefer read and write straight through
 * to TargetSignal.
 */
using ObdeVio;
using System.Xml.Serialization;

namespace ModalAnalysis
{
    public class BaseTunnel:TreeModel
    {
        internal bool isChecked = false;
        /// <summary>
        /// Tunnels start collapsed, and isVisible defaults to false, so a new tunnel is hidden
        /// until something sets IsVisible.
        /// </summary>
        public BaseTunnel(string sn)
        {
            SN = sn;
            isExpanded = false;
        }
        public string SN
        {
            get;
            set;
        }
        /// <summary>
        /// 父节点
        /// </summary>
        public MacModel ParentMac
        {
            get;
            set;
        }

        /// <summary>
        /// 通道名称
        /// </summary>
        public string SignalName
        {
            get;
            set;
        }
        /// <summary>
        /// 内部的Tunnel
        /// </summary>
        public Algorithm.Signal TargetSignal
        {
            get;
            set;
        }
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            // There is no equality check here; IsNotifyChecked ignores a value equal to the
            // current one, but IsDownDirection is still reset.
            set
            {
                IsDownDirection = null;
                IsNotifyChecked = value;
            }
        }
        private bool isVisible;

        /// <summary>
        /// 是否可见，由于选择一个测点的时候，相应的系统自动选择该测点上面的其他通道，而其他测点不是当前选择测点的时候，相应测点上面的通道变成
        /// 不可见
        /// </summary>
        [XmlIgnore]
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                if (isVisible != value)
                {
                    isVisible = value;
                    // A hidden tunnel may not stay checked, and unchecking through IsChecked also
                    // updates the parent machine.
                    if (value == false)
                    {
                        IsChecked = false;
                    }
                    OnPropertyChanged("IsVisible");
                }
            }
        }
        internal bool IsNotifyChecked
        {
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    if ((IsDownDirection == null ||
                       (IsDownDirection == false && IsDownDirection.HasValue)))
                    {
                        if (ParentMac != null)
                        {
                            ParentMac.IsDownDirection = false;
                            ParentMac.CheckChildrenState();
                        }
                    }
                    OnPropertyChanged("IsChecked");
                }
            }
        }
        public int TestNumber
        {
            get
            {
                // TargetSignal must be assigned before this property or IsRefer is read or
                // written.
                return TargetSignal.GetMeaNodeID();
            }
            set
            {
                TargetSignal.SetMeaNodeID(value);
            }
        }
        public bool IsRefer
        {
            get
            {
                return TargetSignal.IsModalRef();
            }
            set
            {
                TargetSignal.SetModalRef(value);
            }
        }
        private string filePath;
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                if (value != filePath)
                {
                    filePath = value;
                    OnPropertyChanged("FilePath");
                }
            }
        }

    }
}
