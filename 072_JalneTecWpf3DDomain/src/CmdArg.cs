/*
 * Base for bindable argument objects holding submit and cancel commands; ChangedValue raises
 * ValueChanged with null event args, and ClearValue does nothing here, leaving subclasses to
 * override it.
 */
using System;
using ObdeVio;
using System.Windows.Input;

namespace JalneTec.Wpf3D.Domain
{
    public class CmdArg : NotifyPropertyChanged
    {
        public event EventHandler ValueChanged;

        public virtual ICommand SubmitCommand
        {
            get;
            set;
        }

        public virtual ICommand CancelCommand
        {
            get;
            set;
        }

        public virtual void ClearValue()
        {
        }

        public void ChangedValue()
        {
            if (ValueChanged != null)
                ValueChanged(this, null);
        }
    }

}
