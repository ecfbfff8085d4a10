/*
 * Run node of the check tree, between the project root and its machine nodes. A change is pushed
 * down to every machine as a downward update and up to the parent project as an upward update,
 * using the same IsDownDirection scheme as MacModel.
 */
using System.Linq;
using ObdeVio;
using System.Collections.ObjectModel;
using Project;

namespace ModalAnalysis
{
    public class RunModel : TreeModel
    {
        public Project.Run TargetRun { get; set; }
        /// <summary>
        /// 父节点：
        /// </summary>
        public ProjectModel ParentProject { get; set; }

        public string ShowName { get; set; }
        internal bool isChecked = false;
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // Only a real change resets the direction and propagates.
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
                isChecked = value;
                if (IsDownDirection == null ||
                    (IsDownDirection == true && IsDownDirection.HasValue))
                {
                    if (Machines != null)
                    {
                        foreach (var item in Machines)
                        {
                            // Machines then forward the value to their visible tunnels only.
                            item.IsDownDirection = true;
                            item.IsNotifyChecked = isChecked;
                        }
                    }
                }
                if (IsDownDirection == null ||
                    (IsDownDirection == false && IsDownDirection.HasValue))
                {
                    // The project's recount may change its own state, but it never pushes back
                    // down, because its direction is set to false first.
                    if (ParentProject != null)
                    {
                        ParentProject.IsDownDirection = false;
                        ParentProject.CheckChildrenState();
                    }
                }
                OnPropertyChanged("IsChecked");
            }
        }
        private ObservableCollection<MacModel> machines = new ObservableCollection<MacModel>();
        public ObservableCollection<MacModel> Machines
        {
            get
            {
                return machines;
            }
            set
            {
                // Replacing the collection raises a change notice but does not reparent the
                // machines; ParentRun is set where they are built in ProjectUtil.
                machines = value;
                OnPropertyChanged("Machines");
            }
        }

        internal void CheckChildrenState()
        {
            if (machines == null)
                return;
            // A run is checked only when every machine is checked; an empty list matches the first
            // branch and gives false, as does any mix.
            if (machines.All(F => (F.IsChecked == false)))
            {
                IsNotifyChecked = false;
            }
            else if (machines.All(F => (F.IsChecked == true)))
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
