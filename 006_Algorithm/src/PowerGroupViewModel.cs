/*
 * Presents one sound power group for editing. Five measurement-method proxies are created in a
 * fixed order, each given its owning view model and initialised, and the group's stored settings
 * are then loaded into them. Loading picks the method from the group's measurement way, selects
 * the stored surface, and rebuilds that surface's input rows from semicolon-separated parameter
 * strings. Selecting through SelectedMethod deselects the other methods and writes the method's ID
 * back to the group. InternalSelectedMethod only marks the method selected, which is how loading
 * avoids writing back what it has just read.
 */
using WPFControls_DH.AnalysisAcoustics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Algorithm
{
    public class PowerGroupViewModel : ObdeVio.NotifyPropertyChanged
    {
        SPWGroup group;
        protected BaseMethodProxy selectedMethod;

        protected ObservableCollection<BaseMethodProxy> methods=new ObservableCollection<BaseMethodProxy>();
        public PowerGroupViewModel(SPWGroup g)
        {
            Group = g;
            // The order of these calls fixes the list positions that LoadGroup maps measurement
            // ways 1 to 5 onto.
            AddMethod(new ProjectMethodProxy());
            AddMethod(new SimpleMethodProxy());
            AddMethod(new PreciseMethodProxy());
            AddMethod(new DiscreteMethodProxy());
            AddMethod(new ScanMethodProxy());
            foreach (BaseMethodProxy m in Methods)
            {
                m.Initialization();
            }

            LoadGroup(g);
        }
        private void LoadGroup(SPWGroup p)
        {

            if (methods.Count > 0)
            {
                int nStartIndex = 0;
                // Ways 1 to 5 map to positions 0 to 4; any other value keeps position 0, the first
                // method added.
                switch (Group.MesureWayID)
                {
                    case 1:
                        nStartIndex = 0;
                        break;
                    case 2:
                        nStartIndex = 1;
                        break;
                    case 3:
                        nStartIndex = 2;
                        break;
                    case 4:
                        nStartIndex = 3;
                        break;
                    case 5:
                        nStartIndex = 4;
                        break;
                }

                // The internal setter is used so that the group's MesureWayID is not rewritten and
                // no surface update runs during loading.
                InternalSelectedMethod = methods[nStartIndex];
            }

            // The stored surface or path ID is looked up among the selected method's surfaces;
            // without a match, the method keeps its current surface.
            BaseSurfaceProxy mesureSurface = SelectedMethod.Surfaces.FirstOrDefault(F => F.ID == group.SurfaceOrPathID);
            if (mesureSurface != null && SelectedMethod != null)
            {
                SelectedMethod.InternalNotifySelectedSurface = mesureSurface;
            }

            // The group is marked frozen while its input rows are rebuilt and released again at
            // the end.
            group.IsFrozen = true;

            // Each set holds one entry per input, separated by ';', and entry i of every set
            // belongs to input row i. Each set needs at least InputItemCount entries, or the
            // indexing below throws.
            string[] serialNumbers = Group.Parameters.SerialNumberSet.Split(new char[] { ';' });
            string[] numbers = Group.Parameters.NumberSet.Split(new char[] { ';' });
            string[] descriptions = Group.Parameters.DescriptionSet.Split(new char[] { ';' });
            string[] areas = Group.Parameters.AreaSet.Split(new char[] { ';' });
            string[] backgroundSerialNumbers = Group.Parameters.BackgroudNoiseSet.Split(new char[] { ';' });
            string[] surfaceSets = Group.Parameters.SurfaceHostSet.Split(new char[] { ';' });

            bool bOnly = false;
            string strOnly = "";
            // Split never returns null and yields at least one entry, so for input type 1 the
            // check reduces to whether every background serial is the same. For "S1;S1;S1", bOnly
            // stays true with S1; for "S1;S2", it turns false at the second entry.
            if (1 == Group.Parameters.InputType &&
                backgroundSerialNumbers != null &&
                backgroundSerialNumbers.Length > 0)
            {
                bOnly = true;
                strOnly = backgroundSerialNumbers[0];
                for (int i = 1; i < backgroundSerialNumbers.Length; ++i)
                {
                    if (backgroundSerialNumbers[i] != strOnly)
                    {
                        bOnly = false;
                        break;
                    }
                    strOnly = backgroundSerialNumbers[i];
                }
            }
            if(bOnly)
            {
                // A single shared background serial is set once as the surface's noise signal, in
                // addition to the per-row background signals below.
                selectedMethod.SelectedSurface.SetNosieSignal(strOnly);
            }

            // Existing rows are discarded, so the surface ends up with exactly InputItemCount rows
            // built from the group.
            SelectedMethod.SelectedSurface.SurfaceInputs.Clear();
            for (int i = 0; i < group.InputItemCount; ++i)
            {
                SurfaceInputModel model = new SurfaceInputModel(selectedMethod.SelectedSurface);
                selectedMethod.SelectedSurface.SurfaceInputs.Add(model);
                // Type 1 reads the two lists as signal and background noise; any other type reads
                // the same two lists as the sensor A and sensor B signals.
                if (1 == Group.Parameters.InputType)
                {
                    model.InternalSignal = this.Find(serialNumbers[i]);
                    model.InternalBackgroundNoiseSignal = this.Find(backgroundSerialNumbers[i]);
                }
                else
                {
                    model.InternalSensorASignal = Find(serialNumbers[i]);
                    model.InternalSensorBSignal = Find(backgroundSerialNumbers[i]);
                }
                // int.Parse throws on an empty or malformed entry. The area is read with a decimal
                // comma or point, whichever locale saved it, and a malformed one gives 0.
                model.InternalFace = int.Parse(numbers[i]);
                model.InternalTestInfo = descriptions[i];
                model.InternalTestArea = SPWHelper.ReadNumber(areas[i]);
                // InternalSurface receives the raw text of the matching SurfaceHostSet entry.
                model.InternalSurface = surfaceSets[i];
            }

            group.IsFrozen = false;
        }
        private SignalOfRun Find(string sn)
        {
            // Searches every signal of the run for an exact serial match and returns the first
            // one. It returns null when none matches, which leaves that input unassigned.
            return Array.Find(PowerMgr.AllSignals.ToArray(), item => item.GetSignal().GetSerialNumber().Equals(sn));
        }
        public ObservableCollection<BaseMethodProxy> Methods
        {
            get
            {
                return methods;
            }
        }

        /// <summary>
        /// 选中的方法
        /// </summary>
        public BaseMethodProxy SelectedMethod
        {
            get
            {
                return selectedMethod;
            }
            set
            {
                if (selectedMethod != value)
                {
                    selectedMethod = value;
                    // Unlike the internal setter, a change here also deselects the other methods
                    // and records the choice in the group.
                    selectedMethod.IsSelected = true;
                    Method_SelectedChanged(value);
                    OnPropertyChanged("SelectedMethod");
                }
            }
        }
        public BaseMethodProxy InternalSelectedMethod
        {
            get { return selectedMethod; }
            set
            {
                if (selectedMethod != value)
                {
                    selectedMethod = value;
                    selectedMethod.IsSelected = true;
                    OnPropertyChanged("SelectedMethod");
                }
            }
        }

        public SPWGroup Group
        {
            get { return group; }
            private set
            {
                group = value;
            }
        }

        private void AddMethod(BaseMethodProxy method)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method can not be null!");
            }

            // Duplicates are skipped. Each added method gets a back reference to this view model
            // before joining the list.
            if (!methods.Contains(method))
            {
                method.PowerGroup = this;
                methods.Add(method);
            }
        }

        public void ClearMethods()
        {
            methods.Clear();
        }

        public void RemoveMethod(BaseMethodProxy method)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method can not be null!");
            }

            if (methods.Contains(method))
            {
                methods.Remove(method);
            }
        }

        private void Method_SelectedChanged(BaseMethodProxy m)
        {
            if (m == null)
                throw new ArgumentNullException("BaseMethodProxy m can not be null!");

            // The other methods are deselected only when m is selected, which the SelectedMethod
            // setter ensures before calling here.
            if (m.IsSelected)
            {
                foreach (BaseMethodProxy item in Methods)
                {
                    if (m != item)
                    {
                        item.IsSelected = false;
                    }
                }

                if (SelectedMethod != null && Group != null)
                {
                    // MesureWayID takes the method's ID, the value LoadGroup later maps back to a
                    // list position.
                    Group.MesureWayID = SelectedMethod.ID;
                }
            }

            // The method refreshes its selected surface whether or not it was selected.
            m.UpdateSelectedSurface();
        }
    }
}
