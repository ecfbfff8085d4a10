/*
 * One entry of the export run list, bound to a CheckBox. Index -1 builds the select-all entry
 * labelled from a text resource; any other index carries a run's name and RunInfo. Only IsChecked
 * raises a change notification, which lets select-all changes reach every bound box.
 */
using System;
using Microsoft.Win32;
using ObdeVio;
using FenbeVel;
using System.Windows.Controls;
using Algorithm;
using System.Windows;

namespace MilaRix
{
    public class RunParam : NotifyPropertyChanged
    {
        /// <summary>
        /// Both constructors set this to false, so the true default is never seen.
        /// </summary>
        private bool _IsChecked = true;
        public Algorithm.RunInfo RunInfo;
        public RunParam(int index)
        {
            IsChecked = false;
            Index = DisplayIndex = index;
            RunName = MultiLanguage.GetText(53453);
        }

        public RunParam(int index,RunInfo runinfo)
        { 
            IsChecked = false;
            Index = DisplayIndex =  index;
            RunName = runinfo.Name;
            RunInfo = runinfo;
        }

        public string RunName
        {
            get;
            set;
        }

        public bool IsEnable
        {
            get;
            set;
        }

        public bool IsChecked
        {
            get 
            { 
                return this._IsChecked; 
            }
            set 
            {
                // Notifies on every set, even when the value is unchanged.
                this._IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public int Index
        {
            get;
            set;
        }

        public int DisplayIndex
        {
            get;
            set;
        }
    }

}
