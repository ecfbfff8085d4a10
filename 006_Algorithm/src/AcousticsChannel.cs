/*
 * Holds one channel's identity, display name, unit and freshness flag for data binding. Each
 * setter raises a property-change notice only when the value really changes, and a rename is also
 * passed on to the linked Signal.
 */
using System;
using Common;
using ObdeVio;

namespace Algorithm
{
    public class AcousticsChannel : NotifyPropertyChanged
    {
		private Guid id = Guid.Empty;
		/// <summary>
		/// The GUID is made lazily on first read, so an unset id never gets out as Guid.Empty;
		/// assigning Guid.Empty makes the next read create a new one.
		/// </summary>
		public Guid KeyID
		{
			get
			{
				if (id == Guid.Empty)
				{
					id = Guid.NewGuid();
				}
				return id;
			}
			set
			{
				id = value;
			}
		}

		private string name = null;

		public string ShowName
		{
			get 
			{
				return name; 
			}
			set 
			{ 
				// The name is stored trimmed and compared trimmed, so " A " after "A" changes
				// nothing. Target must be set before a real rename, since the new name is pushed
				// to it.
				if (!value.Trim().Equals(name))
				{
					name = value.Trim();
				
					OnPropertyChanged("ShowName");

					Target.ChangeSignalName(name);
				}	
			}
		} 

        public Signal Target
        {
            get;
            set;
        }
		
		private string unit = null;

		public string Unit
		{
			get { return unit; }
			set
			{
				if (unit != value)
				{
					unit = value;
					OnPropertyChanged("Unit");
				}
			}
		}

		private bool isFresh = false;

		public bool IsFresh
		{
			get { return isFresh; }
			set
			{
				if (isFresh != value)
				{
					isFresh = value;
					OnPropertyChanged("IsFresh");
				}
			}
		}
    }
}
