/*
 * Holds the precision, sampling and standard-range settings of a single-voltage template and maps
 * them to and from XML. Precision settings go under a "Precision" child and sampling settings
 * under a "Sample" child. Reading falls back to the node itself when a child is missing, so a flat
 * layout can also be loaded. Writing reuses existing children instead of adding duplicates.
 */
using System.Xml;
using DH.Xml;
namespace DORVAREN.Demarcate.VoltageValueError {
	/// <summary>
	/// 单电压
	/// </summary>
	internal sealed class VoltageExtendTemplate : ExtendTemplateParameter {
		private int _resultPrecision = 2;
		private int _errorPrecision = 3;
		private bool _reversedDemarcateEnabled = false;
		private int _batchCount = 1;
		private bool _allowManualStandard = true;
		private int _autoStandardDevides = 5;
		private int _minimumStandard = 0;
		private int _maximumStandard = 0;
    private bool _standardDiffVisible = false;
    private int _delay = 1000;
    private int _averageCount = 100;
    /// <summary>
    /// Marks a dynamic AC signal.
    /// </summary>
    private bool _UseAC = false;//是否是动态信号（交流）

		#region Properties...

    public bool ReversedDemarcateEnabled
    {
      get { return _reversedDemarcateEnabled; }
      set { _reversedDemarcateEnabled = value; }
    }

    public bool StandardDiffVisible
    {
      get { return _standardDiffVisible; }
      set { _standardDiffVisible = value; }
    }

		public bool AllowManualStandard {
			get { return _allowManualStandard; }
			set { _allowManualStandard = value; }
		}

		public int AutoStandardDevideCount {
			get { return _autoStandardDevides; }
			set { _autoStandardDevides = value; }
		}

		public int MinimumStandard {
			get { return _minimumStandard; }
			set { _minimumStandard = value; }
		}

		public int MaximumStandard {
			get { return _maximumStandard; }
			set { _maximumStandard = value; }
		}

		public int BatchCount {
			get { return _batchCount; }
			set { _batchCount = value; }
		}

		//精度
		public int ResultPrecision {
			get { return this._resultPrecision; }
			set { this._resultPrecision = value; }
		}
		//精度
		public int ErrorPrecision {
			get { return this._errorPrecision; }
			set { this._errorPrecision = value; }
		}

		public int Delay {
			get { return _delay; }
			set { _delay = value; }
		}

		public int AverageCount {
			get { return _averageCount; }
			set { _averageCount = value; }
    }

    public bool UseAC
    {
      get { return _UseAC; }
      set { _UseAC = value; }
    }
		#endregion

		public override void FromXmlNode(XmlNode node) {
			// A null node leaves every field at its current value.
			if (node == null) return;
			var v = node.SelectSingleNode("Precision");
			if (v == null) {
				v = node;
			}
			// When the key is absent, ErrorPrecision becomes 3 and ResultPrecision 2, the same as
			// the field initializers.
			this._errorPrecision = v.ReadInt32("ErrorPrecision", 3);
			this._resultPrecision = v.ReadInt32("ResultPrecision", 2);
			var s = node.SelectSingleNode("Sample");
			if (s == null) {
				s = node;
			}
      // With no stored values, Average is 100, Delay 1000, Batch 1, AutoStandardDevideCount 5 and
      // both standard bounds 0.
      this._averageCount = s.ReadInt32("Average", 100);
      this._delay = s.ReadInt32("Delay", 1000);
			this._batchCount = s.ReadInt32("Batch", 1);
			this._allowManualStandard = s.ReadBoolean("AllowManualStandard", false);
			this._autoStandardDevides = s.ReadInt32("AutoStandardDevideCount", 5);
			this._maximumStandard = s.ReadInt32("MaximumStandard", 0);
			this._minimumStandard = s.ReadInt32("MinimumStandard", 0);
      this._reversedDemarcateEnabled = s.ReadBoolean("ReversedDemarcateEnabled", false);
      this._standardDiffVisible = s.ReadBoolean("StandardDiffVisible", false);
      this._UseAC = s.ReadBoolean("UseAC", false);
		}

		public override void FillXmlNode(ref XmlNode node) {
			// The base data is written first; the children below are added only when the node has
			// an owner document, since CreateElement needs one.
			base.FillXmlNode(ref node);
			if (node == null || node.OwnerDocument == null)
				return;
			XmlNode nodeChild = node.SelectSingleNode("Precision");
			// An existing Precision child is reused, so filling the same node twice does not
			// duplicate it.
			if (nodeChild == null) {
				nodeChild = node.OwnerDocument.CreateElement("Precision");
				node.AppendChild(nodeChild);
			}
			nodeChild.WriteValue("ResultPrecision", this._resultPrecision);
			nodeChild.WriteValue("ErrorPrecision", this._errorPrecision);
			XmlNode child = node.SelectSingleNode("Sample");
			// The Sample child is reused or created in the same way, and FromXmlNode reads these
			// keys back from it.
			if (child == null) {
				child = node.OwnerDocument.CreateElement("Sample");
				node.AppendChild(child);
			}
			child.WriteValue("Delay", _delay);
			child.WriteValue("Average", this._averageCount);
			child.WriteValue("Batch", this._batchCount);
			child.WriteValue("AllowManualStandard", this._allowManualStandard);
			child.WriteValue("AutoStandardDevideCount", this._autoStandardDevides);
			child.WriteValue("MaximumStandard", this._maximumStandard);
			child.WriteValue("MinimumStandard", this._minimumStandard);
      child.WriteValue("ReversedDemarcateEnabled", this._reversedDemarcateEnabled);
      child.WriteValue("StandardDiffVisible", this._standardDiffVisible);
      child.WriteValue("UseAC", this._UseAC);
		}
	}
}
