/*
 * Bindable row pairing an ID with a list of Signal choices and the chosen one. Only SelectSignal
 * raises PropertyChanged, so later changes to ID or ListSignal are not pushed to the view.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Algorithm;

namespace ViewControl
{
   public class WPFAdjustPoint : INotifyPropertyChanged
    {
       private Signal signal;
       public int ID { get; set; }

       public Signal SelectSignal
       {
           get { return signal;; }
           set
           {
               signal = value;
               OnPropertyChanged("SelectSignal");
           }
       }

       public List<Signal> ListSignal  { get; set; }
       #region INotifyPropertyChanged 成员

       public event PropertyChangedEventHandler PropertyChanged;
       private void OnPropertyChanged(string name)
       {
           if (PropertyChanged != null)
           {
               PropertyChanged(this, new PropertyChangedEventArgs(name));
           }
       }

       #endregion
    }
}
