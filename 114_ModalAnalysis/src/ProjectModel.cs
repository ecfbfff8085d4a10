/*
 * Root node of the check tree, holding the run nodes; it pushes its check state down to every run
 * and has no parent to notify.
 */
using System.Linq;
using ObdeVio;
using System.Collections.ObjectModel;

namespace ModalAnalysis
{
    public class ProjectModel : TreeModel
    {
        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (value != name)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        internal bool isChecked = false;
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // There is no equality guard: each assignment resets IsDownDirection to null and
                // pushes the value to all runs again.
                IsDownDirection = null;
                IsNotifyChecked = value;
            }
        }
        internal bool IsNotifyChecked
        {
            set
            {
                isChecked = value;
                if (IsDownDirection == null || (IsDownDirection == true && IsDownDirection.HasValue))
                {
                    if (runs != null)
                    {
                        for (int i = 0; i < runs.Count; i++)
                        {
                            // Runs are marked as downward updates, so they apply the value to
                            // their machines without calling back into CheckChildrenState here.
                            runs[i].IsDownDirection = true;
                            runs[i].IsNotifyChecked = isChecked;
                        }
                    }
                }
                OnPropertyChanged("IsChecked");
            }
        }

        internal void CheckChildrenState()
        {
            if (runs == null)
                return;
            // The project is checked only when every run is checked; an empty run list matches the
            // first branch and yields false. A run reporting upward sets this node's
            // IsDownDirection to false first, so the recount does not push back down.
            if (runs.All(F => (F.IsChecked == false)))
            {
                IsNotifyChecked = false;
            }
            else if (runs.All(F => (F.IsChecked == true)))
            {
                IsNotifyChecked = true;
            }
            else
            {
                IsNotifyChecked = false;
            }
        }

        private ObservableCollection<RunModel> runs = new ObservableCollection<RunModel>();
        public ObservableCollection<RunModel> RunModels
        {
            get
            {
                return runs;
            }
            set
            {
                if (value != runs)
                {
                    runs = value;
                    OnPropertyChanged("RunModels");

                }
            }
        }
    }
}
