using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    /// <summary>
    /// One selectable balance quality grade. Only IsSelected raises a change notice, so a view
    /// bound to Label, Level, Remark or Index does not refresh when those values change after
    /// binding.
    /// </summary>
    public class BalanceLevel : ObdeVio.NotifyPropertyChanged
    {
        private string label;
        private float level;
        private bool _isSelected;
        public string Label
        {
            get { return label; }
            // Setting Label also sets Level from the label text after its first character. For
            // example, "G2.5" gives Level 2.5.
            set
            {
                label = value;
                // Throws on a null or empty label. If the remainder does not parse, TryParse sets
                // level to 0, so an earlier Level value is lost. Parsing tries the invariant culture
                // first and then the current culture, so "G2,5" parses only where the comma is the
                // decimal separator.
                if (!float.TryParse(label.Substring(1), NumberStyles.Float, CultureInfo.InvariantCulture, out level))
                    float.TryParse(label.Substring(1), out level);
            }
        }
        /// <summary>
        /// Can be set on its own, so Level may differ from the number in Label until Label is set
        /// again.
        /// </summary>
        public float Level
        {
            get { return level; }
            set { level = value; }
        }

        private string remark;
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }
        private int index;
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                // Raises the notice only on a real change, which avoids repeated updates in the
                // view.
                if (!value.Equals(_isSelected))
                {
                    this._isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        public BalanceLevel()
        {
            // The field already starts false, so this call does not change the value and raises no
            // notice.
            IsSelected = false;
        }
    }
}
