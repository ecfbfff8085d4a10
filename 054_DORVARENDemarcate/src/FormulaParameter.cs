/*
 * A named numeric parameter for a formula that tracks whether a value has been set, exposes its
 * name with a leading "@", and can be copied by derived types.
 */
using System;

namespace DORVAREN.Demarcate {
	
	public class FormulaParameter {
		private bool _mIsNaN = true;
		private string _mName = string.Empty;
		
		public FormulaParameter() : this(string.Empty, 0.0F) {
			// The chained constructor clears the flag, so it is set again to mark the default
			// instance as having no value.
			_mIsNaN = true;
		}
		
		public FormulaParameter(string name, float parameterValue) {
			_mValue = parameterValue;
			_mName = name;
			_mIsNaN = false;
		}
		
		protected FormulaParameter(FormulaParameter parameter) {
			// Name is read through the getter, so the copy stores the "@" prefixed form.
			this._mName = parameter.Name.Clone() as String;
			this._mValue = parameter.ParameterValue;
			this._mIsNaN = parameter.IsNaN;
			this.Description = parameter.Description == null ? null : parameter.Description.Clone() as String;
		}

		public string Name {
			get {
				// For example, a stored "gain" is returned as "@gain", and "@gain" is returned
				// unchanged.
				if (!_mName.StartsWith("@")) {
					return ("@" + _mName);
				}
				return _mName;
			}
			set {
				_mName = value;
				// Names of one character or less, and names that contain "$", are rejected with a
				// localized exception.
				if (_mName.Length <= 1) {
					throw new Exception(ObdeVio.MultiLanguage.GetText(35385));
				}
				if (_mName.IndexOf("$", System.StringComparison.Ordinal) != -1) {
					throw new Exception(ObdeVio.MultiLanguage.GetText(35386));
				}
				_mName = value;
			}
		}

		private float _mValue;
		public float ParameterValue {
			get { return _mValue; }
			set {
				_mValue = value;
				// Any assignment, zero included, counts as a real value.
				_mIsNaN = false;
			}
		}

		public bool IsNaN {
			get {
				return _mIsNaN;
			}
		}

		public string Description { get; set; }
	}
}
