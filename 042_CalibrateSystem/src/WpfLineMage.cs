/*
 * Two view-models of the same shape turn linear and shock magnitude item lists into observable
 * rows for WPF grids. Each row copies an item's id and its two magnitude values, M from
 * GetMs2Value and G from GetGValue, and keeps a reference to the item it came from. Init on either
 * view-model clears and refills its existing collection, so a view bound to LinearAmplitudeList or
 * ShockMageList sees the rebuild without rebinding. Setting a row's M or G only updates the row
 * and raises a change; the referenced item is not touched here.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ObdeVio;

namespace CalibrateSystem
{ 
    public class WpfLineMage:NotifyPropertyChanged
    {
        public ObservableCollection<CalibrateSystemLine> LinearAmplitudeList
        {
            set
            {
                // Replacing the collection raises a change so bound views pick up the new one;
                // later Init calls fill it.
                this.linearAmplitudeList = value;
                OnPropertyChanged("LinearAmplitudeList");

            }
            get { return this.linearAmplitudeList; }
        }
        private ObservableCollection<CalibrateSystemLine> linearAmplitudeList = new ObservableCollection<CalibrateSystemLine>();

        public WpfLineMage(List<LineMageItem> lstItem)
        {
            Init(lstItem);
        }

        public void Init(List<LineMageItem> lstItem)
        {
            // Clears first, so repeated Init calls rebuild the rows rather than append to them.
            this.Dispose();

            foreach (LineMageItem c in lstItem)
            {
                CalibrateSystemLine amplitel = new CalibrateSystemLine();
                amplitel.Id = c.GetId();
                amplitel.M = c.GetMs2Value();
                amplitel.G = c.GetGValue();
                amplitel.LineItem = c;
                this.linearAmplitudeList.Add(amplitel);
            }
        }
        public void Dispose()
        {
            this.linearAmplitudeList.Clear();
        }
    }

    public class WpfShockMage : NotifyPropertyChanged
    {
        public ObservableCollection<CalibrateSystemShock> ShockMageList
        {
            set
            {
                this.shockMageList = value;
                OnPropertyChanged("ShockMageList");

            }
            get { return this.shockMageList; }
        }
        private ObservableCollection<CalibrateSystemShock> shockMageList = new ObservableCollection<CalibrateSystemShock>();

        public WpfShockMage(List<ShockMageItem> lstItem)
        {
            Init(lstItem);
        }

        public void Init(List<ShockMageItem> lstItem)
        {
            // Same clear-then-fill rebuild as WpfLineMage.Init.
            this.Dispose();

            foreach (ShockMageItem c in lstItem)
            {
                CalibrateSystemShock shock = new CalibrateSystemShock();
                shock.Id = c.GetId();
                shock.M = c.GetMs2Value();
                shock.G = c.GetGValue();
                shock.ShockItem = c;
                this.shockMageList.Add(shock);
            }
        }

        public void Dispose()
        {
            this.shockMageList.Clear();
        }
    }

    public class CalibrateSystemLine : NotifyPropertyChanged
    {
        /// <summary>
        /// Item this row was built from; M and G are copies of its values taken at Init.
        /// </summary>
        public LineMageItem LineItem;
        private int id;
        public int Id
        {
            get { return this.id; }
            set
            {
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }

        private float m;
        public float M
        {
            get { return this.m; }
            set
            {
                this.m = value;
                this.OnPropertyChanged("M");
            }
        }

        private float g;
        public float G
        {
            get { return this.g; }
            set
            {
                this.g = value;
                this.OnPropertyChanged("G");
            }
        }
    }

    public class CalibrateSystemShock : NotifyPropertyChanged
    {
        /// <summary>
        /// Item this row was built from; M and G are copies of its values taken at Init.
        /// </summary>
        public ShockMageItem ShockItem;
        private int id;
        public int Id
        {
            get { return this.id; }
            set
            {
                this.id = value;
                this.OnPropertyChanged("Id");
            }
        }

        private float m;
        public float M
        {
            get { return this.m; }
            set
            {
                this.m = value;
                this.OnPropertyChanged("M");
            }
        }

        private float g;
        public float G
        {
            get { return this.g; }
            set
            {
                this.g = value;
                this.OnPropertyChanged("G");
            }
        }
    }
}
