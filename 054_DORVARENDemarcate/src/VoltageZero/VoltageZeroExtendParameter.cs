/*
 * Holds the precision, warm-up and sampling settings for a zero-drift check and writes them as
 * flat keys on one XML node, with no child elements. The warm-up minutes are stored under the key
 * "Warmup".
 */
using System.Xml;
using ObdeVio;
using DH.Xml;

namespace DORVAREN.Demarcate.VoltageZero {
	/// <summary>
	/// 零点漂移 拓展参数
	/// </summary>
	public sealed class VoltageZeroExtendParameter : ExtendTemplateParameter {
		private int _Precision = 0;//精度
		private int _delay = 1000;
		private int _averageCount = 100;
		private int _warmupMinutes = 0;

		#region Properties....
		public int Precision {
			get {
				return this._Precision;
			}
			set {
				this._Precision = value;
			}
		}

		public int Delay {
			get { return _delay; }
			set { _delay = value; }
		}

		public int AverageCount {
			get { return _averageCount; }
			set { _averageCount = value; }
		}

		public int WarmupMinutes
		{
			get { return _warmupMinutes; }
			set { _warmupMinutes = value; }
		}

		#endregion

		public override void FillXmlNode(ref XmlNode node) {
			base.FillXmlNode(ref node);
			// These are written directly on the given node, not on a child such as "Sample".
			node.WriteValue("Precision", this._Precision);
			node.WriteValue("Warmup", this._warmupMinutes);
			node.WriteValue("Delay", this._delay);
			node.WriteValue("Average", this._averageCount);
		}

		public override void FromXmlNode(XmlNode node) {
			_Precision = node.ReadInt32("Precision", 0);
			_warmupMinutes = node.ReadInt32("Warmup", 0);
			// The fallback passed for Average and Delay is 0, so a node without them yields 0
			// rather than the 100 and 1000 a new instance starts with.
			_averageCount = node.ReadInt32("Average", 0);
			_delay = node.ReadInt32("Delay",0);
		}
	}
}
