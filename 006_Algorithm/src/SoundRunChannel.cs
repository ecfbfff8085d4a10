/*
 * A bindable channel entry holding a display name, a test name and a signal; its setters raise a
 * change notification only when the value actually changes, and two channels are equal when their
 * display names and signals are equal.
 */
using System;

namespace Algorithm
{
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
			// A channel is never equal to null; a null name or signal only matches a null one.
			if (other == null)
				return false;
			if (ReferenceEquals(this, other))
				return true;
			// TestName is not compared, so channels differing only in it are equal.
			return object.Equals(displayName, other.displayName) && object.Equals(currentSignal, other.currentSignal);
		}

		public override int GetHashCode()
		{
			// The hash comes from the same fields that Equals compares.
			unchecked
			{
				// unchecked lets the multiply wrap on overflow; because the hash follows mutable
				// fields, changing DisplayName or CurrentSignal while a channel sits in a hash set
				// or dictionary key makes it unfindable.
				return ((displayName != null ? displayName.GetHashCode() : 0) * 397) ^ (currentSignal != null ? currentSignal.GetHashCode() : 0);
			}
		}

		#endregion
	}
}
