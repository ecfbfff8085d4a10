using System;

namespace Algorithm
{
	/// <summary>
	/// Two channels are equal when their display names and current signals are equal.
	/// </summary>
	public class SoundRunChannel : ObdeVio.NotifyPropertyChanged, IEquatable<SoundRunChannel>
	{
		private string displayName;
		public string DisplayName
		{
			get { return displayName; }
			set
			{
				if (displayName != value)
				{
					displayName = value;
					OnPropertyChanged("DisplayName");
				}
			}
		}

		private string testName;
		public string TestName
		{
		    get { return testName;}
			set
			{
                if (testName != value)
                {
                    testName = value;
                    OnPropertyChanged("TestName");
                }
			}
		}

		private Signal currentSignal;
		public Signal CurrentSignal
		{
			get { return currentSignal; }
			set
			{
				if (currentSignal != value)
				{
					currentSignal = value;
					OnPropertyChanged("CurrentSignal");
				}
			}
		}

		#region Override methods
		public override string ToString()
		{
			return displayName;
		}
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			SoundRunChannel sc = obj as SoundRunChannel;
			if (sc == null) return false;
			else return Equals(sc);
		}
		#endregion

		#region IEquatable implementation

		public bool Equals(SoundRunChannel other)
		{
			// A channel with a null name or signal is never equal to anything, not even itself.
			if (other == null || displayName == null || currentSignal == null)
				return false;
			return displayName.Equals(other.displayName) && currentSignal.Equals(other.currentSignal);
		}

		public override int GetHashCode()
		{
			// The hash comes from the object reference, not from the fields that Equals compares.
			return base.GetHashCode();
		}

		#endregion
	}
}
