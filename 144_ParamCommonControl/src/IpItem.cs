/*
 * A bindable row for one IP address and domain under a header. IpAddress and DomainName raise
 * change notifications. ConfigIpAddress and ConfigDomain keep the constructor's values until they
 * are set directly.
 */
using System.ComponentModel;
using System.Windows;

namespace ParamCommonControl
{
    internal class IpItem : INotifyPropertyChanged
    {
        public string ConfigIpAddress;
        public string ConfigDomain;
        private string _IpAddress;
        private string _DomainName;

        public IpItem(string header, string ipAddress, string domain)
        {
            Header = header;
            IpAddress = ipAddress;
            DomainName = domain;
            // The Config fields start equal to the editable values but are plain fields. Later
            // edits to IpAddress or DomainName leave them unchanged.
            ConfigIpAddress = ipAddress;
            ConfigDomain = domain;
            Show = Visibility.Visible;
        }

        /// <summary>
        /// Header, IsEnabled and Show raise no notification, so a binding only sees the values they
        /// had when it read them. IsEnabled starts false.
        /// </summary>
        public string Header { get; set; }

        public bool IsEnabled { get; set; }

        public Visibility Show { get; set; }

        public string IpAddress
        {
            get { return _IpAddress; }
            set { _IpAddress = value; OnPropertyChanged("IpAddress"); }
        }

        public string DomainName
        {
            get { return _DomainName; }
            set { _DomainName = value; OnPropertyChanged("DomainName"); }
        }

        public void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
