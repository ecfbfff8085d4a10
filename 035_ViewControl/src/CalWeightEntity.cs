/*
 * Holds a set of calibration values and exposes each one as a property that raises PropertyChanged
 * through the NotifyPropertyChanged base, so views bound to it refresh. There are eight double
 * coefficients, four face amplitude/phase values, eight vector amplitude/phase values and two
 * boolean flags. Load fills the twenty numeric values from an XmlNode, Save writes the same twenty
 * back under identical names, and Reset overwrites them with defaultValue. Load and Reset go
 * through the property setters and raise one notification per value, while Save reads the backing
 * fields and raises none. The two flags take no part in Load, Save or Reset.
 */
using System.Xml;
using ObdeVio;

namespace ViewControl
{
    public class CalWeightEntity : ObdeVio.NotifyPropertyChanged
    {
        /// <summary>
        /// Reset writes this value into every numeric property. No code in this class assigns it,
        /// so it holds its field default of 0.
        /// </summary>
        private float defaultValue;
        /// <summary>
        /// Scratch slot shared by every GetFloat call: GetValue writes into it by ref and GetFloat
        /// returns it. Two Load calls running at once on the same instance would therefore
        /// interleave on this one field.
        /// </summary>
        private float tempValue;
        /// <summary>
        /// The eight coefficients are doubles, but Load reads them through the float-returning
        /// GetFloat, so a loaded coefficient has only float precision. For example, a saved 0.1
        /// comes back as 0.100000001490116.
        /// </summary>
        private double coeifPAToOneAmp;
        private double coeifPAToOnePhase;
        private double coeifPAToTwoAmp;
        private double coeifPAToTwoPhase;
        private double coeifPBToOneAmp;
        private double coeifPBToOnePhase;
        private double coeifPBToTwoAmp;
        private double coeifPBToTwoPhase;
        /// <summary>
        /// Each amplitude pairs with the phase field after it, and Load, Save and Reset handle face
        /// A before face B.
        /// </summary>
        private float balanceAFaceAmp;
        private float balanceAFacePhase;
        private float balanceBFaceAmp;
        private float balanceBFacePhase;

        /// <summary>
        /// Two vectors, each with an amplitude/phase pair for two angles. Load and Save process
        /// vector one's angle 1 and angle 2 before vector two's.
        /// </summary>
        private float vectorOneAngle1Amp;
        private float vectorOneAngle1Phase;
        private float vectorOneAngle2Amp;
        private float vectorOneAngle2Phase;
       
        private float vectorTwoAngle1Amp;
        private float vectorTwoAngle1Phase;
        private float vectorTwoAngle2Amp;
        private float vectorTwoAngle2Phase;

        /// <summary>
        /// These flags live only in memory. Load, Save and Reset leave them unchanged, so they
        /// survive a Reset and are not restored by Load.
        /// </summary>
        private bool isOneSurfaceParse;
        private bool isTwoSurfaceParse;

        /// <summary>
        /// Each setter below stores the value and raises PropertyChanged even when the new value
        /// equals the old one, so assigning the same value still refreshes listeners. The string
        /// passed must match the property name for name-based bindings to react.
        /// </summary>
        public double CoeifPAToOneAmp
        {
            get { return coeifPAToOneAmp; }
            set
            {
                coeifPAToOneAmp = value;
                OnPropertyChanged("CoeifPAToOneAmp");
            }
        }
        public double CoeifPAToOnePhase
        {
            get { return coeifPAToOnePhase; }
            set
            {
                coeifPAToOnePhase = value;
                OnPropertyChanged("CoeifPAToOnePhase");
            }
        }
        public double CoeifPAToTwoAmp
        {
            get { return coeifPAToTwoAmp; }
            set
            {
                coeifPAToTwoAmp = value;
                OnPropertyChanged("CoeifPAToTwoAmp");
            }
        }
        public double CoeifPAToTwoPhase
        {
            get { return coeifPAToTwoPhase; }
            set
            {
                coeifPAToTwoPhase = value;
                OnPropertyChanged("CoeifPAToTwoPhase");
            }
        }
        public double CoeifPBToOneAmp
        {
            get { return coeifPBToOneAmp; }
            set
            {
                coeifPBToOneAmp = value;
                OnPropertyChanged("CoeifPBToOneAmp");
            }
        }
        public double CoeifPBToOnePhase
        {
            get { return coeifPBToOnePhase; }
            set
            {
                coeifPBToOnePhase = value;
                OnPropertyChanged("CoeifPBToOnePhase");
            }
        }
        public double CoeifPBToTwoAmp
        {
            get { return coeifPBToTwoAmp; }
            set
            {
                coeifPBToTwoAmp = value;
                OnPropertyChanged("CoeifPBToTwoAmp");
            }
        }
        public double CoeifPBToTwoPhase
        {
            get { return coeifPBToTwoPhase; }
            set
            {
                coeifPBToTwoPhase = value;
                OnPropertyChanged("CoeifPBToTwoPhase");
            }
        }
        public float BalanceAFaceAmp
        {
            get { return balanceAFaceAmp; }
            set
            {
                balanceAFaceAmp = value;
                OnPropertyChanged("BalanceAFaceAmp");
            }
        }
        public float BalanceAFacePhase
        {
            get { return balanceAFacePhase; }
            set
            {
                balanceAFacePhase = value;
                OnPropertyChanged("BalanceAFacePhase");
            }
        }
        public float BalanceBFaceAmp
        {
            get { return balanceBFaceAmp; }
            set
            {
                balanceBFaceAmp = value;
                OnPropertyChanged("BalanceBFaceAmp");
            }
        }
        public float BalanceBFacePhase
        {
            get { return balanceBFacePhase; }
            set
            {
                balanceBFacePhase = value;
                OnPropertyChanged("BalanceBFacePhase");
            }
        }

        public float VectorOneAngle1Amp
        {
            get { return vectorOneAngle1Amp; }
            set
            {
                vectorOneAngle1Amp = value;
                OnPropertyChanged("VectorOneAngle1Amp");
            }
        }
        public float VectorOneAngle1Phase
        {
            get { return vectorOneAngle1Phase; }
            set
            {
                vectorOneAngle1Phase = value;
                OnPropertyChanged("VectorOneAngle1Phase");
            }
        }
        public float VectorOneAngle2Amp
        {
            get { return vectorOneAngle2Amp; }
            set
            {
                vectorOneAngle2Amp = value;
                OnPropertyChanged("VectorOneAngle2Amp");
            }
        }
        public float VectorOneAngle2Phase
        {
            get { return vectorOneAngle2Phase; }
            set
            {
                vectorOneAngle2Phase = value;
                OnPropertyChanged("VectorOneAngle2Phase");
            }
        }

        public float VectorTwoAngle1Amp
        {
            get { return vectorTwoAngle1Amp; }
            set
            {
                vectorTwoAngle1Amp = value;
                OnPropertyChanged("VectorTwoAngle1Amp");
            }
        }
        public float VectorTwoAngle1Phase
        {
            get { return vectorTwoAngle1Phase; }
            set
            {
                vectorTwoAngle1Phase = value;
                OnPropertyChanged("VectorTwoAngle1Phase");
            }
        }
        public float VectorTwoAngle2Amp
        {
            get { return vectorTwoAngle2Amp; }
            set
            {
                vectorTwoAngle2Amp = value;
                OnPropertyChanged("VectorTwoAngle2Amp");
            }
        }
        public float VectorTwoAngle2Phase
        {
            get { return vectorTwoAngle2Phase; }
            set
            {
                vectorTwoAngle2Phase = value;
                OnPropertyChanged("VectorTwoAngle2Phase");
            }
        }

        public bool IsOneSurfaceParse
        {
            get { return isOneSurfaceParse; }
            set
            {
                isOneSurfaceParse = value;
                OnPropertyChanged("IsOneSurfaceParse");
            }
        }
        public bool IsTwoSurfaceParse
        {
            get { return isTwoSurfaceParse; }
            set
            {
                isTwoSurfaceParse = value;
                OnPropertyChanged("IsTwoSurfaceParse");
            }
        }


        /// <summary>
        /// Reads the twenty numeric values in field order, and each assignment raises its own
        /// PropertyChanged. Listeners can therefore see a partly loaded entity between
        /// notifications. The child names must stay identical to those used in Save, or a round
        /// trip drops that value.
        /// </summary>
        public void Load(XmlNode node)
        {
            CoeifPAToOneAmp = GetFloat(node, "CoeifPAToOneAmp");
            CoeifPAToOnePhase = GetFloat(node, "CoeifPAToOnePhase");
            CoeifPAToTwoAmp = GetFloat(node, "CoeifPAToTwoAmp");
            CoeifPAToTwoPhase = GetFloat(node, "CoeifPAToTwoPhase");
            CoeifPBToOneAmp = GetFloat(node, "CoeifPBToOneAmp");
            CoeifPBToOnePhase = GetFloat(node, "CoeifPBToOnePhase");
            CoeifPBToTwoAmp = GetFloat(node, "CoeifPBToTwoAmp");
            CoeifPBToTwoPhase = GetFloat(node, "CoeifPBToTwoPhase");
            // The face and vector values are floats already, so these reads keep the full stored
            // precision, unlike the coefficients above.
            BalanceAFaceAmp = GetFloat(node, "BalanceAFaceAmp");
            BalanceAFacePhase = GetFloat(node, "BalanceAFacePhase");
            BalanceBFaceAmp = GetFloat(node, "BalanceBFaceAmp");
            BalanceBFacePhase = GetFloat(node, "BalanceBFacePhase");

            VectorOneAngle1Amp = GetFloat(node, "VectorOneAngle1Amp");
            VectorOneAngle1Phase = GetFloat(node, "VectorOneAngle1Phase");
            VectorOneAngle2Amp = GetFloat(node, "VectorOneAngle2Amp");
            VectorOneAngle2Phase = GetFloat(node, "VectorOneAngle2Phase");
            VectorTwoAngle1Amp = GetFloat(node, "VectorTwoAngle1Amp");
            VectorTwoAngle1Phase = GetFloat(node, "VectorTwoAngle1Phase");
            VectorTwoAngle2Amp = GetFloat(node, "VectorTwoAngle2Amp");
            VectorTwoAngle2Phase = GetFloat(node, "VectorTwoAngle2Phase");
        }
        /// <summary>
        /// Writes the backing fields directly under the same twenty names Load reads, raising no
        /// notifications. Coefficients are written as doubles, so a value set in code with more
        /// than float precision is saved in full but narrowed to float on the next Load.
        /// </summary>
        public void Save(XmlElement node)
        {
            node.AddChild("CoeifPAToOneAmp", coeifPAToOneAmp);
            node.AddChild("CoeifPAToOnePhase", coeifPAToOnePhase);
            node.AddChild("CoeifPAToTwoAmp", coeifPAToTwoAmp);
            node.AddChild("CoeifPAToTwoPhase", coeifPAToTwoPhase);
            node.AddChild("CoeifPBToOneAmp", coeifPBToOneAmp);
            node.AddChild("CoeifPBToOnePhase", coeifPBToOnePhase);
            node.AddChild("CoeifPBToTwoAmp", coeifPBToTwoAmp);
            node.AddChild("CoeifPBToTwoPhase", coeifPBToTwoPhase);
            node.AddChild("BalanceAFaceAmp", balanceAFaceAmp);
            node.AddChild("BalanceAFacePhase", balanceAFacePhase);
            node.AddChild("BalanceBFaceAmp", balanceBFaceAmp);
            node.AddChild("BalanceBFacePhase", balanceBFacePhase);

            node.AddChild("VectorOneAngle1Amp", vectorOneAngle1Amp);
            node.AddChild("VectorOneAngle1Phase", vectorOneAngle1Phase);
            node.AddChild("VectorOneAngle2Amp", vectorOneAngle2Amp);
            node.AddChild("VectorOneAngle2Phase", vectorOneAngle2Phase);
            node.AddChild("VectorTwoAngle1Amp", vectorTwoAngle1Amp);
            node.AddChild("VectorTwoAngle1Phase", vectorTwoAngle1Phase);
            node.AddChild("VectorTwoAngle2Amp", vectorTwoAngle2Amp);
            node.AddChild("VectorTwoAngle2Phase", vectorTwoAngle2Phase);
        }

        /// <summary>
        /// Assigns defaultValue to each of the twenty numeric properties through their setters,
        /// which raises twenty notifications. The float defaultValue widens exactly into the double
        /// coefficients.
        /// </summary>
        public void Reset()
        {
            CoeifPAToOneAmp = defaultValue;
            CoeifPAToOnePhase = defaultValue;
            CoeifPAToTwoAmp = defaultValue;
            CoeifPAToTwoPhase = defaultValue;
            CoeifPBToOneAmp = defaultValue;
            CoeifPBToOnePhase = defaultValue;
            CoeifPBToTwoAmp = defaultValue;
            CoeifPBToTwoPhase = defaultValue;
            BalanceAFaceAmp = defaultValue;
            BalanceAFacePhase = defaultValue;
            BalanceBFaceAmp = defaultValue;
            BalanceBFacePhase = defaultValue;
            VectorOneAngle1Amp = defaultValue;
            VectorOneAngle1Phase = defaultValue;
            VectorOneAngle2Amp = defaultValue;
            VectorOneAngle2Phase = defaultValue;
            VectorTwoAngle1Amp = defaultValue;
            VectorTwoAngle1Phase = defaultValue;
            VectorTwoAngle2Amp = defaultValue;
            VectorTwoAngle2Phase = defaultValue;
        }

        /// <summary>
        /// Returns whatever GetValue left in tempValue. If GetValue leaves its ref argument
        /// untouched for some name, the result is the value read for the previous name, or 0 on the
        /// first call.
        /// </summary>
        private float GetFloat(XmlNode node, string name)
        {
            node.GetValue(name, ref tempValue);
            return tempValue;
        }
    }
}
