/*
 * One editable row in a property grid. Type chooses the editor style, using the constants 0 (combo
 * box), 1 (editable combo box) and 2 (text box). Values holds the choices for a combo box.
 * CanEdit, Value and Values raise PropertyChanged, while ID, IsEdit, Type and Name are plain
 * auto-properties that raise nothing. The Value setter rejects non-numeric text for rows with ID
 * 4, 5 or 6.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ParamSetup
{
    public class SensorProperty : INotifyPropertyChanged
    {
        public int ID
        {
            get;
            set;
        }

        public bool IsEdit
        {
            get;
            set;
        }

           /// <summary>
        /// 0 combox ,1 editcombox,2 textbox
        /// </summary>
        public int Type
        {
            get;
            set;
        }

        public string Name { get; set; }

        private string _value;  
       
        public bool CanEdit
        {
            get { return _canedit; }
            set { _canedit = value;OnPropertyChanged("CanEdit"); }
        }
        /// <summary>
        /// Rows are editable unless CanEdit is set to false.
        /// </summary>
        private bool _canedit=true;
        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                // Assigning the same string again neither validates nor notifies.
                if (_value != value)
                {

                    // Null and empty are treated as the same value. Example: with the stored value
                    // null, assigning "" returns with no notification.
                    if(string.IsNullOrEmpty(value ) && string.IsNullOrEmpty(_value))
                    { 
                        return ; 
                    }
                    // For ID 4, 5 and 6, text that double.TryParse rejects throws an
                    // ArgumentException before it is stored, so the previous value remains.
                    // Example: changing "3.5" to "" on row 4 fails, because an empty string does
                    // not parse.
                    if (this.ID == 4||this.ID==5||this.ID==6)
                    {
                        double dValue;
                        if (!double.TryParse(value, out dValue))
                        {
                            throw new ArgumentException("必须输入数字");
                        }
                    }
                    this._value = value;
                    this.OnPropertyChanged("Value");
                }
            }
        }

        public const int ComboxStyle = 0;
        public const int EidtComboxStyle = 1;
        public const int TextBoxStyle = 2;
        private List<string> _values;

        public List<string> Values
        {
            get { return _values; }
            set { _values = value; OnPropertyChanged("Values"); }
        }
        

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        private   void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            { 
                PropertyChanged(this,new PropertyChangedEventArgs(name));
            }
        }
        #endregion

    }
}
