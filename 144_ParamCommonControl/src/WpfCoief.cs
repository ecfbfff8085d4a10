/*
 * Bindable row for one coefficient entry. Each property setter raises PropertyChanged with the
 * property's name. CreateWpfCoief copies a Channel_Key_Value into a new row, and GetCoiefs filters
 * rows by their Status text. The static Yes and No strings are overwritten with localized text by
 * every constructor call, so they hold current text only after at least one instance exists.
 */
using System.Collections.Generic;
using System.Linq;
using Channel;
using ObdeVio;
using System.ComponentModel;

namespace ParamCommonControl
{
    class WpfCoief : INotifyPropertyChanged
    {
        /// <summary>
        /// 开启
        /// </summary>
        public static string Yes;
        /// <summary>
        /// 关闭
        /// </summary>
        public static string No;

        private int _Id;
        private string _Status;
        private string _Record;
        private int _Code;
        private float _Coief;
        public Channel_Key_Value m_KeyValue;
        /// <summary>
        /// Each instance gets its own two-item list, Yes then No, and starts with Status set to
        /// Yes.
        /// </summary>
        public WpfCoief()
        {
            lstStatus = new List<string>();
            Yes = ObdeVio.MultiLanguage.GetText((int)IDs.Id_Yes);
            No = ObdeVio.MultiLanguage.GetText((int)IDs.Id_No);
            lstStatus.Add(Yes);
            lstStatus.Add(No);
            this.Status = Yes;
        }

        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
                this.OnPropertyChanged("Id");
            }
        }

        public List<string> lstStatus
        {
            get;
            set;
        }
        public string Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                this._Status = value;
                this.OnPropertyChanged("Status");
            }
        }

        public string Record
        {
            get
            {
                return this._Record;
            }
            set
            {
                this._Record = value;
                this.OnPropertyChanged("Record");
            }
        }

        public int Code
        {
            get
            {
                return this._Code;
            }
            set
            {
                this._Code = value;
                this.OnPropertyChanged("Code");
            }
        }

        public float Coief
        {
            get
            {
                return this._Coief;
            }
            set
            {
                this._Coief = value;
                this.OnPropertyChanged("Coief");
            }
        }

        /// <summary>
        /// Compares Status by exact string, so callers pass WpfCoief.Yes or WpfCoief.No as read
        /// after construction. A null or empty input list gives a new empty list. The result is a
        /// new list holding the same row objects.
        /// </summary>
        public static List<WpfCoief> GetCoiefs(List<WpfCoief> list, string str)
        {
            if (list == null || list.Count == 0)
            {
                return new List<WpfCoief>();
            }
            List<WpfCoief> lstData = list.Where(s => s.Status == str).ToList();
            if (lstData == null)
            {
                lstData = new List<WpfCoief>();
            }
            return lstData;
        }

        public static WpfCoief CreateWpfCoief(Channel_Key_Value keyValue)
        {

            // The initializer runs after the constructor, so a created row always starts with
            // Status Yes. The value is narrowed to float for Coief.
            WpfCoief coief = new WpfCoief()
            {
                m_KeyValue = keyValue,
                Record = keyValue.m_strPath,
                Code = keyValue.m_bStatus,
                Coief = (float)keyValue.m_fltValue
            };
            return coief;
        }

        /// <summary>
        /// Callers pass literal names that must match the property names exactly for bindings to
        /// refresh.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
