/*
 * Machine node of the check tree, between a RunModel and its tunnels. A check change travels down
 * to visible tunnels only, marked as downward so they do not report back. It travels up by marking
 * the parent run as an upward update before the run recounts its machines.
 */
using System.Linq;
using ObdeVio;
using System.Collections.ObjectModel;

namespace ModalAnalysis
{
    public class MacModel : TreeModel
    {
        internal bool isChecked;
        private ObservableCollection<BaseTunnel> tunnels = new ObservableCollection<BaseTunnel>();

        public MacModel()
        {
            isExpanded = false;
        }
        public int MacID
        {
            get;
            set;
        }
        public string MacName
        {
            get;
            set;
        }
        /// <summary>
        /// 父节点Run
        /// </summary>
        public RunModel ParentRun
        {
            get;
            set;
        }
        public ObservableCollection<BaseTunnel> Tunnels
        {
            get
            {
                return tunnels;
            }
            set
            {
                tunnels = value;
                OnPropertyChanged("Tunnels");
            }
        }
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // Unlike BaseTunnel and ProjectModel, an unchanged value is ignored here, so
                // IsDownDirection is reset only on a real change.
                if (value != isChecked)
                {
                    IsDownDirection = null;
                    IsNotifyChecked = value;
                }
            }
        }
        internal bool IsNotifyChecked
        {
            set
            {

                // There is no change guard: CheckChildrenState calls this on every recount, and
                // the parent run is notified whenever the direction allows it.
                isChecked = value;
                if (IsDownDirection == null
                    || (IsDownDirection == true && IsDownDirection.HasValue))
                {
                    if (tunnels != null)
                    {
                        for (int i = 0; i < tunnels.Count; i++)
                        {
                            if (tunnels[i].IsVisible)
                            {
                                tunnels[i].IsDownDirection = true;
                                tunnels[i].IsNotifyChecked = isChecked;
                            }
                        }
                    }
                }
                if (IsDownDirection == null ||
                    (IsDownDirection == false && IsDownDirection.HasValue))
                {
                    if (ParentRun != null)
                    {
                        ParentRun.IsDownDirection = false;
                        ParentRun.CheckChildrenState();
                    }
                }
                OnPropertyChanged("IsChecked");
            }
        }
        internal void CheckChildrenState()
        {
            if (tunnels == null)
                return;
            // A machine is checked only when every tunnel is visible and checked, so one hidden
            // tunnel keeps it unchecked. Example: three tunnels, two visible and checked and one
            // hidden, fall to the last branch and give false; an empty list matches the first
            // branch and also gives false.
            if (tunnels.All(F => (!F.IsVisible || (F.IsChecked == false))))
            {
                IsNotifyChecked = false;
            }
            else if (tunnels.All(F => (F.IsVisible && (F.IsChecked == true))))
            {
                IsNotifyChecked = true;
            }
            else
            {
                IsNotifyChecked = false;
            }
        }
    }
}
