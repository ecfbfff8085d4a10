/*
 * Holds the blade settings a view binds to: a blade count that starts at 7, the chosen direction
 * text, and the list of direction choices. Each setter raises PropertyChanged only when the value
 * really changes, so a bound view refreshes once for each real edit. Setting BladeDirection also
 * stores that text's position in the list in BlandDirectionTypeNum. BladeDirectionList must
 * therefore be assigned before BladeDirection, because the lookup runs on the list field.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
using Channel;
using Algorithm;
using Common;
using AnalysisInterface;

namespace ParamSetup
{
    public class BladeParam : INotifyPropertyChanged
    {
        /// <summary>
        /// Blade count shown before any value is set.
        /// </summary>
        private int _tbnPropellerBlade = 7;

        string _conBladeDirection;
        List<string> _conBladeDirectionList;

        /// <summary>
        /// Auto-property with no change notification. It follows BladeDirection: the index of the
        /// shown text in BladeDirectionList.
        /// </summary>
        public int BlandDirectionTypeNum { get; set; }

        public int PropellerBlade
        {
            get
            {
                return _tbnPropellerBlade;
            }
            set
            {
                if (_tbnPropellerBlade != value)
                {
                    _tbnPropellerBlade = value;
                    OnPropertyChanged("PropellerBlade");
                }
            }
        }

        public string BladeDirection
        {
            get { return _conBladeDirection; }
            set
            {
                if (_conBladeDirection != value)
                {
                    _conBladeDirection = value;
                    // Position of the text in the list: with the list {"A","B"}, setting "B" gives
                    // 1, and text that is not in the list gives -1. The list must already be set,
                    // or the lookup throws.
                    BlandDirectionTypeNum = _conBladeDirectionList.IndexOf(value);
                    OnPropertyChanged("BladeDirection");
                }
            }
        }

        public List<string> BladeDirectionList
        {
            get { return _conBladeDirectionList; }
            set
            {
                if (_conBladeDirectionList != value)
                {
                    _conBladeDirectionList = value;
                    OnPropertyChanged("BladeDirectionList");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when a handler is attached; with no subscribers a set just stores
        /// the value.
        /// </summary>
        void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
