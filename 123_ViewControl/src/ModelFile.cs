/*
 * A bindable pair of file path and display name whose setters raise a named property-change
 * notification; ToString returns the display name.
 */
using ObdeVio;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace ViewControl
{
    public class ModelFile : NotifyPropertyChanged
    {
        string path = null;
        public string Path
        {
            get { return path; }
            set
            {
                // Notifies only when the new path differs from the stored one.
                if (!value.Equals(path))
                {
                    path = value;
                    OnPropertyChanged("Path");
                }
            }
        }

        string displayName = null;
        public string DisplayName
        {
            get { return displayName; }
            set
            {
                // While the stored name is null or empty, every assignment notifies, even an equal
                // one; after that, only a different value does.
                if (string.IsNullOrEmpty(displayName) || !displayName.Equals(value))
                {
                    displayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
