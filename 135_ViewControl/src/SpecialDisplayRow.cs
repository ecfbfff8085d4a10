/*
 * Holds one table row that shows up to three points side by side, each with a label, amplitude,
 * phase and real value that notify bindings when changed. SetValue fills one of the three groups.
 * SaveData writes each non-null value as a child element named by its key. The numeric values are
 * nullable, so a group never filled stays empty and is left out of the saved XML.
 */
using System.Xml;
using ObdeVio;

namespace ViewControl
{
    public class SpecialDisplayRow : NotifyPropertyChanged
    {
        /// <summary>
        /// Number of point groups per row, matching the three sets of Item_n properties below.
        /// </summary>
        public const int Columns = 3;
        /// <summary>
        /// Element names written by SaveData, one per property. Changing a key changes the name of
        /// the element written for that value.
        /// </summary>
        private string Item_1_SerialNumberKey = "Item_1_SerialNumber";
        private string Item_1_AmpKey = "Item_1_Amp";
        private string Item_1_PhaKey = "Item_1_Pha";
        private string Item_1_RealKey = "Item_1_Real";
        private string Item_2_SerialNumberKey = "Item_2_SerialNumber";
        private string Item_2_AmpKey = "Item_2_Amp";
        private string Item_2_PhaKey = "Item_2_Pha";
        private string Item_2_RealKey = "Item_2_Real";
        private string Item_3_SerialNumberKey = "Item_3_SerialNumber";
        private string Item_3_AmpKey = "Item_3_Amp";
        private string Item_3_PhaKey = "Item_3_Pha";
        private string Item_3_RealKey = "Item_3_Real";

        #region Properties
        /// <summary>
        /// Label for the first group, which SetValue builds from the serial number and the
        /// direction.
        /// </summary>
        string item_1_SerialNumber;
        public string Item_1_SerialNumber
        {
            get
            {
                return this.item_1_SerialNumber;
            }
            set
            {
                // Strings compare by value, so setting the same text again raises no notification.
                if (value != this.item_1_SerialNumber)
                {
                    this.item_1_SerialNumber = value;
                    OnPropertyChanged("Item_1_SerialNumber");
                }
            }
        }

        /// <summary>
        /// Stays null until SetValue fills group 1, and a null value is skipped when saving.
        /// </summary>
        float? item_1_Amp;
        public float? Item_1_Amp
        {
            get
            {
                return this.item_1_Amp;
            }
            set
            {
                // Nullable comparison: going from null to a number counts as a change, while null
                // to null does not.
                if (value != this.item_1_Amp)
                {
                    this.item_1_Amp = value;
                    OnPropertyChanged("Item_1_Amp");
                }
            }
        }

        float? item_1_Pha;
        public float? Item_1_Pha
        {
            get
            {
                return this.item_1_Pha;
            }
            set
            {
                if (value != this.item_1_Pha)
                {
                    this.item_1_Pha = value;
                    OnPropertyChanged("Item_1_Pha");
                }
            }
        }

        float? item_1_Real;
        public float? Item_1_Real
        {
            get
            {
                return this.item_1_Real;
            }
            set
            {
                if (value != this.item_1_Real)
                {
                    this.item_1_Real = value;
                    OnPropertyChanged("Item_1_Real");
                }
            }
        }

        /// <summary>
        /// Group 2 follows the same fields and rules as group 1.
        /// </summary>
        string item_2_SerialNumber;
        public string Item_2_SerialNumber
        {
            get
            {
                return this.item_2_SerialNumber;
            }
            set
            {
                if (value != this.item_2_SerialNumber)
                {
                    this.item_2_SerialNumber = value;
                    OnPropertyChanged("Item_2_SerialNumber");
                }
            }
        }

        float? item_2_Amp;
        public float? Item_2_Amp
        {
            get
            {
                return this.item_2_Amp;
            }
            set
            {
                if (value != this.item_2_Amp)
                {
                    this.item_2_Amp = value;
                    OnPropertyChanged("Item_2_Amp");
                }
            }
        }

        float? item_2_Pha;
        public float? Item_2_Pha
        {
            get
            {
                return this.item_2_Pha;
            }
            set
            {
                if (value != this.item_2_Pha)
                {
                    this.item_2_Pha = value;
                    OnPropertyChanged("Item_2_Pha");
                }
            }
        }

        float? item_2_Real;
        public float? Item_2_Real
        {
            get
            {
                return this.item_2_Real;
            }
            set
            {
                if (value != this.item_2_Real)
                {
                    this.item_2_Real = value;
                    OnPropertyChanged("Item_2_Real");
                }
            }
        }
        /// <summary>
        /// Group 3 is the group that SetValue fills when num is 0.
        /// </summary>
        string item_3_SerialNumber;
        public string Item_3_SerialNumber
        {
            get
            {
                return this.item_3_SerialNumber;
            }
            set
            {
                if (value != this.item_3_SerialNumber)
                {
                    this.item_3_SerialNumber = value;
                    OnPropertyChanged("Item_3_SerialNumber");
                }
            }
        }

        float? item_3_Amp;
        public float? Item_3_Amp
        {
            get
            {
                return this.item_3_Amp;
            }
            set
            {
                if (value != this.item_3_Amp)
                {
                    this.item_3_Amp = value;
                    OnPropertyChanged("Item_3_Amp");
                }
            }
        }

        float? item_3_Pha;
        public float? Item_3_Pha
        {
            get
            {
                return this.item_3_Pha;
            }
            set
            {
                if (value != this.item_3_Pha)
                {
                    this.item_3_Pha = value;
                    OnPropertyChanged("Item_3_Pha");
                }
            }
        }

        float? item_3_Real;
        public float? Item_3_Real
        {
            get
            {
                return this.item_3_Real;
            }
            set
            {
                if (value != this.item_3_Real)
                {
                    this.item_3_Real = value;
                    OnPropertyChanged("Item_3_Real");
                }
            }
        }
        #endregion Properties

        /// <summary>
        /// Selects a group by num: 1 and 2 select the first and second groups, 0 selects the third,
        /// and any other value changes nothing. For example, SetValue(2, 7, "X", a, p, r) sets
        /// Item_2_SerialNumber to "7 X" and Item_2_Amp, Item_2_Pha and Item_2_Real to a, p and r.
        /// </summary>
        public void SetValue(int num, int sn, string dir, float amp, float pha, float real)
        {
            switch(num)
            {
                case 1:
                    // For example, sn 5 with dir "Z" gives "5 Z". A null dir formats as empty,
                    // giving "5 " with a trailing space.
                    this.Item_1_SerialNumber = string.Format("{0} {1}", sn, dir);
                    this.Item_1_Amp = amp;
                    this.Item_1_Pha = pha;
                    this.Item_1_Real = real;
                    break;
                case 2:
                    this.Item_2_SerialNumber = string.Format("{0} {1}", sn, dir);
                    this.Item_2_Amp = amp;
                    this.Item_2_Pha = pha;
                    this.Item_2_Real = real;
                    break;
                case 0:
                    this.Item_3_SerialNumber = string.Format("{0} {1}", sn, dir);
                    this.Item_3_Amp = amp;
                    this.Item_3_Pha = pha;
                    this.Item_3_Real = real;
                    break;
            }
        }

        #region Persist data
        /// <summary>
        /// Appends children to the given element and returns the same element. A null element
        /// writes nothing and returns null. Values are written in the order group 1, 2, 3, and
        /// within each group as label, amplitude, phase, real.
        /// </summary>
        public XmlElement SaveData(XmlElement node)
        {
            if (null == node)
                return null;

            AddChild(node, Item_1_SerialNumberKey, Item_1_SerialNumber);
            AddChild(node, Item_1_AmpKey, Item_1_Amp);
            AddChild(node, Item_1_PhaKey, Item_1_Pha);
            AddChild(node, Item_1_RealKey, Item_1_Real);

            AddChild(node, Item_2_SerialNumberKey, Item_2_SerialNumber);
            AddChild(node, Item_2_AmpKey, Item_2_Amp);
            AddChild(node, Item_2_PhaKey, Item_2_Pha);
            AddChild(node, Item_2_RealKey, Item_2_Real);

            AddChild(node, Item_3_SerialNumberKey, Item_3_SerialNumber);
            AddChild(node, Item_3_AmpKey, Item_3_Amp);
            AddChild(node, Item_3_PhaKey, Item_3_Pha);
            AddChild(node, Item_3_RealKey, Item_3_Real);
            return node;
        }

        /// <summary>
        /// Generic so that strings and nullable floats share one path. A float? with no value
        /// compares equal to null and is skipped, as is a null string. Every other value is passed
        /// to ExtFun.AddChild under the given key.
        /// </summary>
        private void AddChild<T>(XmlElement node, string key, T value)
        {
            if (null != value)
            {
                ObdeVio.ExtFun.AddChild(node, key, value);
            }
        }
        #endregion Persist data
    }
}
