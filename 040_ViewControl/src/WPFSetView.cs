/*
 * Two bindable flags, CanPickDatas and CanTestEnable, each raising PropertyChanged with its own
 * name on every set, even when the value is unchanged.
 */
using System.ComponentModel;

namespace ViewControl
{
   public  class WPFSetView : INotifyPropertyChanged
    {
       /// <summary>
       /// Both flags start false, as bool fields default to false, so both stay off until a caller
       /// sets them.
       /// </summary>
       private bool bCanPickDatas; // 采集数据   默认为假值
       public bool CanPickDatas
       {
           get { return bCanPickDatas; }
           set
           {
               bCanPickDatas = value;
               OnPropertyChanged("CanPickDatas");
           }
       }
       private bool bCanTestEnable; // 启用测试   默认为假值
       public bool CanTestEnable
       {
           get { return bCanTestEnable; }
           set
           {
               bCanTestEnable = value;
               OnPropertyChanged("CanTestEnable");
           }
       }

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
