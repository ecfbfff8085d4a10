/*
 * Holds the inputs and results of a one- or two-plane balancing calculation as change-notifying
 * properties. It runs the calculations through one shared CalcBalance instance. The static Cal*
 * methods copy the entered amplitudes, phases, trial weights and keep flags into a BALDATA_SINGLE
 * or BALDATA_DOUBLE, pass them with any stored coefficients to CalcBalancer, and write the results
 * back through the property setters, so each write raises PropertyChanged. Most of them first pass
 * the results through Validate, which turns NaN and infinity into 0. Data moves in a chain: the
 * coefficient methods fill the APoint/BPoint properties that the weight methods read, and the
 * weight methods fill the BalanceAPoint/BalanceBPoint values that CalAngle reads. Setting an
 * initial or trial amplitude also recomputes the matching percentage-change field.
 */
using Algorithm;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ViewControl
{
    /// <summary>
    /// Each instance is one balancing job. A plain field backs every property, and each setter
    /// stores the new value before it raises PropertyChanged with the property's own name, so a
    /// handler that reads the property already sees the new value.
    /// </summary>
    public class MyHelper : INotifyPropertyChanged
	{
		public MyHelper()
		{
			// Attaches an empty handler, so PropertyChanged has a subscriber from construction on;
			// OnPropertyChanged still tests for null before raising.
			this.PropertyChanged += delegate(object s, PropertyChangedEventArgs e)
			{
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnPropertyChanged(string propertyName)
		{
			// Raises the event with this instance as sender. The setters pass their public
			// property names, so a listener can tell which value changed.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Replaces every positive or negative infinity and every NaN with 0, then returns the same
		/// array it was given, so the caller's array is changed in place. Example: {1.5, NaN,
		/// +Infinity} becomes {1.5, 0, 0}. An empty array comes back unchanged, and a null array
		/// throws at values.Length.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static float[] Validate(params float[] values)
		{
			for (int i = 0; i < values.Length; i++)
			{
				if (float.IsInfinity(values[i]))
				{
					values[i] = 0f;
				}
				// This runs after the infinity test, but that test never produces NaN, so the
				// order of the two tests does not change the result.
				if (float.IsNaN(values[i]))
				{
					values[i] = 0f;
				}
			}
			return values;
		}

		/// <summary>
		/// Passes one point's balance weight and phase, together with one face's two vector phases,
		/// to VectorDecompound, which returns two values by ref into faceWeights. After Validate,
		/// those values become that face's two vector weights. Index 0 selects point A and the
		/// OneFace properties. Every other index, not just 1, selects point B and the TwoFace
		/// properties.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CalAngle(MyHelper balanceData, int index)
		{
			// A two-slot buffer, so both ref outputs land in one array that Validate can clean in
			// a single call.
			float[] faceWeights = new float[2];
			if (index == 0)
			{
				// Reads BalanceAPoint_Weight and BalanceAPoint_Phase, which CalSignalWeight or
				// CalDoubleWeight set, so for a computed result one of those runs before this.
				MyHelper.CalcBalancer.VectorDecompound(balanceData.BalanceAPoint_Weight, balanceData.BalanceAPoint_Phase, balanceData.VectorOneFace_Phase1, balanceData.VectorOneFace_Phase2, ref faceWeights[0], ref faceWeights[1]);
				faceWeights = MyHelper.Validate(faceWeights);
				balanceData.VectorOneFace_Weight1 = faceWeights[0];
				balanceData.VectorOneFace_Weight2 = faceWeights[1];
				// The early return means the B-point branch below runs only when index is not 0.
				return;
			}
			MyHelper.CalcBalancer.VectorDecompound(balanceData.BalanceBPoint_Weight, balanceData.BalanceBPoint_Phase, balanceData.VectorTwoFace_Phase1, balanceData.VectorTwoFace_Phase2, ref faceWeights[0], ref faceWeights[1]);
			faceWeights = MyHelper.Validate(faceWeights);
			balanceData.VectorTwoFace_Weight1 = faceWeights[0];
			balanceData.VectorTwoFace_Weight2 = faceWeights[1];
		}

		/// <summary>
		/// Builds the single-plane input from the current properties and lets
		/// DH_Balance_Single_CalcCoef fill two coefficients by ref. Any NaN or infinite result is
		/// zeroed, and the pair is stored in APointToOneFace1 and APointToOneFace2, where
		/// CalSignalWeight later reads them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CalSingleCoeif(MyHelper balanceData)
		{
			float[] coefs = new float[2];
			// Captures the property values at this moment; a property edited afterwards only
			// counts after another call.
			BALDATA_SINGLE balanceData2 = ParseSignleBalData(balanceData);
			MyHelper.CalcBalancer.DH_Balance_Single_CalcCoef(balanceData2, ref coefs[0], ref coefs[1]);
			coefs = Validate(coefs);
			balanceData.APointToOneFace1 = coefs[0];
			balanceData.APointToOneFace2 = coefs[1];
		}

		/// <summary>
		/// Two-plane counterpart. The calculator receives an eight-element array, and the
		/// coefficients are then read from that same array. After Validate, indexes 0 to 7 go in
		/// fixed pairs to A-to-one-face, B-to-one-face, A-to-two-face and B-to-two-face.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CalDoubleCoeif(MyHelper balanceData)
		{
			float[] coefs = new float[8];
			BALDATA_DOUBLE balanceData2 = ParseDoubleBalData(balanceData);
			MyHelper.CalcBalancer.DH_Balance_Double_CalcCoef(balanceData2, coefs);
			coefs = Validate(coefs);
			// This index order matches the one CalDoubleWeight uses to rebuild the array, so a
			// change here has to be made there as well.
			balanceData.APointToOneFace1 = coefs[0];
			balanceData.APointToOneFace2 = coefs[1];
			balanceData.BPointToOneFace1 = coefs[2];
			balanceData.BPointToOneFace2 = coefs[3];
			balanceData.APointToTwoFace1 = coefs[4];
			balanceData.APointToTwoFace2 = coefs[5];
			balanceData.BPointToTwoFace1 = coefs[6];
			balanceData.BPointToTwoFace2 = coefs[7];
		}

		/// <summary>
		/// Copies face one's first-trial amplitude and phase, its initial amplitude and phase, and
		/// trial weight size and position into a new BALDATA_SINGLE. IsKeep1 becomes nWeightStatus
		/// 1 when true and 0 when false. No second-trial or TwoFace value is read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static BALDATA_SINGLE ParseSignleBalData(MyHelper balanceData)
		{
			return new BALDATA_SINGLE
			{
				fltPlaneMag = balanceData.OneFaceAmplitude_TryFirst,
				fltOriginalMag = balanceData.InitOneFace_amplitude,
				fltPlanePha = balanceData.OneFacePhase_TryFirst,
				fltOriginalPha = balanceData.InitOneFacephase,
				fltPlaneWeight = balanceData.WeighUpOne,
				fltPhaneAngle = balanceData.WeighPositionOne,
				nWeightStatus = (balanceData.IsKeep1 ? 1 : 0)
			};
		}

		/// <summary>
		/// Maps both faces for two trial runs. Fields named 1_x come from the TryFirst properties
		/// and 2_x from TrySecond, with suffix _1 for OneFace and _2 for TwoFace; the single-index
		/// fields map face one to 1 and face two to 2. Both keep flags become 1 or 0, as in the
		/// single case.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static BALDATA_DOUBLE ParseDoubleBalData(MyHelper balanceData)
		{
			return new BALDATA_DOUBLE
			{
				fltPlaneMag1_1 = balanceData.OneFaceAmplitude_TryFirst,
				fltPlaneMag1_2 = balanceData.TwoFaceAmplitude_TryFirst,
				fltPlanePha1_1 = balanceData.OneFacePhase_TryFirst,
				fltPlanePha1_2 = balanceData.TwoFacePhase_TryFirst,
				fltPlaneMag2_1 = balanceData.OneFaceAmplitude_TrySecond,
				fltPlaneMag2_2 = balanceData.TwoFaceAmplitude_TrySecond,
				fltPlanePha2_1 = balanceData.OneFacePhase_TrySecond,
				fltPlanePha2_2 = balanceData.TwoFacePhase_TrySecond,
				fltOriginalMag1 = balanceData.InitOneFace_amplitude,
				fltOriginalMag2 = balanceData.InitTwoFace_amplitude,
				fltOriginalPha1 = balanceData.InitOneFacephase,
				fltOriginalPha2 = balanceData.InitTwoFacephase,
				fltPlaneWeight1 = balanceData.WeighUpOne,
				fltPlaneWeight2 = balanceData.WeighUpTwo,
				fltPhaneAngle1 = balanceData.WeighPositionOne,
				fltPhaneAngle2 = balanceData.WeighPositionTwo,
				nWeightStatus1 = (balanceData.IsKeep1 ? 1 : 0),
				nWeightStatus2 = (balanceData.IsKeep2 ? 1 : 0)
			};
		}

		/// <summary>
		/// Feeds the single-plane input and the two stored coefficients to DH_Balance_Single. The
		/// two ref results, after Validate, become point A's balance weight and phase. The
		/// coefficients are read from the properties, so they are whatever CalSingleCoeif or a
		/// caller last set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CalSignalWeight(MyHelper balanceData)
		{
			float[] weightAndPhase = new float[2];
			BALDATA_SINGLE balanceData2 = ParseSignleBalData(balanceData);
			MyHelper.CalcBalancer.DH_Balance_Single(balanceData2, balanceData.APointToOneFace1, balanceData.APointToOneFace2, ref weightAndPhase[0], ref weightAndPhase[1]);
			weightAndPhase = MyHelper.Validate(weightAndPhase);
			balanceData.BalanceAPoint_Weight = weightAndPhase[0];
			balanceData.BalanceAPoint_Phase = weightAndPhase[1];
		}

		/// <summary>
		/// Rebuilds the eight-coefficient array from the properties in the same order
		/// CalDoubleCoeif filled it. It passes that array with the two-plane input to
		/// DH_Balance_Double, which returns A weight, A phase, B weight and B phase through four
		/// ref slots. Those four values go straight to the properties.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CalDoubleWeight(MyHelper balanceData)
		{
			float[] weightsAndPhases = new float[4];
			float[] coefs = new float[8];
			coefs[0] = balanceData.APointToOneFace1;
			coefs[1] = balanceData.APointToOneFace2;
			coefs[2] = balanceData.BPointToOneFace1;
			coefs[3] = balanceData.BPointToOneFace2;
			coefs[4] = balanceData.APointToTwoFace1;
			coefs[5] = balanceData.APointToTwoFace2;
			coefs[6] = balanceData.BPointToTwoFace1;
			coefs[7] = balanceData.BPointToTwoFace2;
			MyHelper.CalcBalancer.DH_Balance_Double(MyHelper.ParseDoubleBalData(balanceData), coefs, ref weightsAndPhases[0], ref weightsAndPhases[1], ref weightsAndPhases[2], ref weightsAndPhases[3]);
			balanceData.BalanceAPoint_Weight = weightsAndPhases[0];
			balanceData.BalanceAPoint_Phase = weightsAndPhases[1];
			balanceData.BalanceBPoint_Weight = weightsAndPhases[2];
			balanceData.BalanceBPoint_Phase = weightsAndPhases[3];
		}

		/// <summary>
		/// Raised by every property setter; the constructor attaches an empty handler to it.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		public float InitialSpeed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.initialSpeed;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.initialSpeed = value;
				this.OnPropertyChanged("InitialSpeed");
			}
		}

		/// <summary>
		/// Setting the baseline recomputes both percentage changes of face one, since each divides
		/// by it. It also raises notifications for the two trial amplitudes, although their values
		/// stay the same. Example: baseline 10, first trial 12 and second trial 8 give +20 and -20.
		/// </summary>
		public float InitOneFace_amplitude
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.initOneFace_amplitude;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.initOneFace_amplitude = value;
				// Percent change is (trial - baseline) / baseline * 100, wrapped in a one-element
				// array so Validate can clean it. With baseline 0, a trial of 5 gives +Infinity
				// and 0 over 0 gives NaN; both are stored as 0.
				this.oneFaceAmplitudeChange_First = MyHelper.Validate(new float[]
				{
					(this.oneFaceAmplitude_TryFirst - this.initOneFace_amplitude) / this.initOneFace_amplitude * 100f
				})[0];
				this.OnPropertyChanged("OneFaceAmplitude_TryFirst");
				this.OnPropertyChanged("OneFaceAmplitudeChange_First");
				this.oneFaceAmplitudeChange_Second = MyHelper.Validate(new float[]
				{
					(this.oneFaceAmplitude_TrySecond - this.initOneFace_amplitude) / this.initOneFace_amplitude * 100f
				})[0];
				this.OnPropertyChanged("OneFaceAmplitude_TrySecond");
				this.OnPropertyChanged("OneFaceAmplitudeChange_Second");
				// The property's own notification comes last, after both derived fields are
				// already updated.
				this.OnPropertyChanged("InitOneFace_amplitude");
			}
		}

		public float InitOneFacephase
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.initOneFacephase;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.initOneFacephase = value;
				this.OnPropertyChanged("InitOneFacephase");
			}
		}

		/// <summary>
		/// Face-two twin of InitOneFace_amplitude: recomputes TwoFaceAmplitudeChange_First and
		/// TwoFaceAmplitudeChange_Second with the same formula and the same zero-baseline handling.
		/// </summary>
		public float InitTwoFace_amplitude
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.initTwoFace_amplitude;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.initTwoFace_amplitude = value;
				this.twoFaceAmplitudeChange_First = MyHelper.Validate(new float[]
				{
					(this.twoFaceAmplitude_TryFirst - this.initTwoFace_amplitude) / this.initTwoFace_amplitude * 100f
				})[0];
				this.OnPropertyChanged("TwoFaceAmplitude_TryFirst");
				this.OnPropertyChanged("TwoFaceAmplitudeChange_First");
				this.twoFaceAmplitudeChange_Second = MyHelper.Validate(new float[]
				{
					(this.twoFaceAmplitude_TrySecond - this.initTwoFace_amplitude) / this.initTwoFace_amplitude * 100f
				})[0];
				this.OnPropertyChanged("TwoFaceAmplitude_TrySecond");
				this.OnPropertyChanged("TwoFaceAmplitudeChange_Second");
				this.OnPropertyChanged("InitTwoFace_amplitude");
			}
		}

		public float InitTwoFacephase
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.initTwoFacephase;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.initTwoFacephase = value;
				this.OnPropertyChanged("InitTwoFacephase");
			}
		}

		/// <summary>
		/// The trial weight for face one, copied as fltPlaneWeight or fltPlaneWeight1 by the Parse
		/// methods.
		/// </summary>
		public float WeighUpOne
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.weighUpOne;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.weighUpOne = value;
				this.OnPropertyChanged("WeighUpOne");
			}
		}

		/// <summary>
		/// Copied into fltPhaneAngle or fltPhaneAngle1 by the Parse methods.
		/// </summary>
		public float WeighPositionOne
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.weighPositionOne;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.weighPositionOne = value;
				this.OnPropertyChanged("WeighPositionOne");
			}
		}

		public float OneFaceRPM_TryFirst
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.oneFaceRPM_TryFirst;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.oneFaceRPM_TryFirst = value;
				this.OnPropertyChanged("OneFaceRPM_TryFirst");
			}
		}

		/// <summary>
		/// Keeps OneFaceAmplitudeChange_First in step with this value against the current baseline.
		/// Example: baseline 4 and value 5 give (5 - 4) / 4 * 100 = 25.
		/// </summary>
		public float OneFaceAmplitude_TryFirst
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.oneFaceAmplitude_TryFirst;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.oneFaceAmplitude_TryFirst = value;
				this.oneFaceAmplitudeChange_First = MyHelper.Validate(new float[]
				{
					(this.oneFaceAmplitude_TryFirst - this.initOneFace_amplitude) / this.initOneFace_amplitude * 100f
				})[0];
				this.OnPropertyChanged("OneFaceAmplitude_TryFirst");
				this.OnPropertyChanged("OneFaceAmplitudeChange_First");
			}
		}

		public float OneFacePhase_TryFirst
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.oneFacePhase_TryFirst;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.oneFacePhase_TryFirst = value;
				this.OnPropertyChanged("OneFacePhase_TryFirst");
			}
		}

		/// <summary>
		/// Can also be written directly, but the next change to the first trial amplitude or the
		/// baseline overwrites it with the computed percentage.
		/// </summary>
		public float OneFaceAmplitudeChange_First
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.oneFaceAmplitudeChange_First;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.oneFaceAmplitudeChange_First = value;
				this.OnPropertyChanged("OneFaceAmplitudeChange_First");
			}
		}

		public float TwoFaceRPM_TryFirst
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.twoFaceRPM_TryFirst;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.twoFaceRPM_TryFirst = value;
				this.OnPropertyChanged("TwoFaceRPM_TryFirst");
			}
		}

		/// <summary>
		/// Face-two version; updates TwoFaceAmplitudeChange_First against InitTwoFace_amplitude.
		/// </summary>
		public float TwoFaceAmplitude_TryFirst
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.twoFaceAmplitude_TryFirst;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.twoFaceAmplitude_TryFirst = value;
				this.twoFaceAmplitudeChange_First = MyHelper.Validate(new float[]
				{
					(this.twoFaceAmplitude_TryFirst - this.initTwoFace_amplitude) / this.initTwoFace_amplitude * 100f
				})[0];
				this.OnPropertyChanged("TwoFaceAmplitude_TryFirst");
				this.OnPropertyChanged("TwoFaceAmplitudeChange_First");
			}
		}

		public float TwoFacePhase_TryFirst
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.twoFacePhase_TryFirst;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.twoFacePhase_TryFirst = value;
				this.OnPropertyChanged("TwoFacePhase_TryFirst");
			}
		}

		public float TwoFaceAmplitudeChange_First
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.twoFaceAmplitudeChange_First;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.twoFaceAmplitudeChange_First = value;
				this.OnPropertyChanged("TwoFaceAmplitudeChange_First");
			}
		}

		/// <summary>
		/// Sent to the calculator as nWeightStatus in the single case or nWeightStatus1 in the
		/// double case, as 1 for true and 0 for false.
		/// </summary>
		public bool IsKeep1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isKeep1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isKeep1 = value;
				this.OnPropertyChanged("IsKeep1");
			}
		}

		public float WeighUpTwo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.weighUpTwo;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.weighUpTwo = value;
				this.OnPropertyChanged("WeighUpTwo");
			}
		}

		public float WeighPositionTwo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.weighPositionTwo;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.weighPositionTwo = value;
				this.OnPropertyChanged("WeighPositionTwo");
			}
		}

		public float OneFaceRPM_TrySecond
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.oneFaceRPM_TrySecond;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.oneFaceRPM_TrySecond = value;
				this.OnPropertyChanged("OneFaceRPM_TrySecond");
			}
		}

		/// <summary>
		/// Updates OneFaceAmplitudeChange_Second the same way. Only the double-plane input reads
		/// second-trial values.
		/// </summary>
		public float OneFaceAmplitude_TrySecond
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.oneFaceAmplitude_TrySecond;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.oneFaceAmplitude_TrySecond = value;
				this.oneFaceAmplitudeChange_Second = MyHelper.Validate(new float[]
				{
					(this.oneFaceAmplitude_TrySecond - this.initOneFace_amplitude) / this.initOneFace_amplitude * 100f
				})[0];
				this.OnPropertyChanged("OneFaceAmplitude_TrySecond");
				this.OnPropertyChanged("OneFaceAmplitudeChange_Second");
			}
		}

		public float OneFacePhase_TrySecond
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.oneFacePhase_TrySecond;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.oneFacePhase_TrySecond = value;
				this.OnPropertyChanged("OneFacePhase_TrySecond");
			}
		}

		public float OneFaceAmplitudeChange_Second
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.oneFaceAmplitudeChange_Second;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.oneFaceAmplitudeChange_Second = value;
				this.OnPropertyChanged("OneFaceAmplitudeChange_Second");
			}
		}

		public float TwoFaceRPM_TrySecond
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.twoFaceRPM_TrySecond;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.twoFaceRPM_TrySecond = value;
				this.OnPropertyChanged("TwoFaceRPM_TrySecond");
			}
		}

		/// <summary>
		/// Face-two, second-trial version; refreshes TwoFaceAmplitudeChange_Second against
		/// InitTwoFace_amplitude.
		/// </summary>
		public float TwoFaceAmplitude_TrySecond
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.twoFaceAmplitude_TrySecond;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.twoFaceAmplitude_TrySecond = value;
				this.twoFaceAmplitudeChange_Second = MyHelper.Validate(new float[]
				{
					(this.twoFaceAmplitude_TrySecond - this.initTwoFace_amplitude) / this.initTwoFace_amplitude * 100f
				})[0];
				this.OnPropertyChanged("TwoFaceAmplitude_TrySecond");
				this.OnPropertyChanged("TwoFaceAmplitudeChange_Second");
			}
		}

		public float TwoFacePhase_TrySecond
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.twoFacePhase_TrySecond;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.twoFacePhase_TrySecond = value;
				this.OnPropertyChanged("TwoFacePhase_TrySecond");
			}
		}

		public float TwoFaceAmplitudeChange_Second
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.twoFaceAmplitudeChange_Second;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.twoFaceAmplitudeChange_Second = value;
				this.OnPropertyChanged("TwoFaceAmplitudeChange_Second");
			}
		}

		/// <summary>
		/// Only ParseDoubleBalData reads this flag, as nWeightStatus2.
		/// </summary>
		public bool IsKeep2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.isKeep2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isKeep2 = value;
				this.OnPropertyChanged("IsKeep2");
			}
		}

		/// <summary>
		/// Written by both CalSingleCoeif and CalDoubleCoeif at index 0, and read by both weight
		/// methods. A handler for this change runs before the coefficient methods store the next
		/// coefficient, so it can still see the old APointToOneFace2.
		/// </summary>
		public float APointToOneFace1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.aPointToOneFace1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.aPointToOneFace1 = value;
				this.OnPropertyChanged("APointToOneFace1");
			}
		}

		public float APointToOneFace2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.aPointToOneFace2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.aPointToOneFace2 = value;
				this.OnPropertyChanged("APointToOneFace2");
			}
		}

		public float APointToTwoFace1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.aPointToTwoFace1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.aPointToTwoFace1 = value;
				this.OnPropertyChanged("APointToTwoFace1");
			}
		}

		public float APointToTwoFace2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.aPointToTwoFace2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.aPointToTwoFace2 = value;
				this.OnPropertyChanged("APointToTwoFace2");
			}
		}

		/// <summary>
		/// Set only by CalDoubleCoeif, from index 2, and read back only by CalDoubleWeight.
		/// </summary>
		public float BPointToOneFace1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.bPointToOneFace1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.bPointToOneFace1 = value;
				this.OnPropertyChanged("BPointToOneFace1");
			}
		}

		public float BPointToOneFace2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.bPointToOneFace2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.bPointToOneFace2 = value;
				this.OnPropertyChanged("BPointToOneFace2");
			}
		}

		public float BPointToTwoFace1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.bPointToTwoFace1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.bPointToTwoFace1 = value;
				this.OnPropertyChanged("BPointToTwoFace1");
			}
		}

		public float BPointToTwoFace2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.bPointToTwoFace2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.bPointToTwoFace2 = value;
				this.OnPropertyChanged("BPointToTwoFace2");
			}
		}

		/// <summary>
		/// Produced by CalSignalWeight or CalDoubleWeight, and read by CalAngle when index is 0.
		/// </summary>
		public float BalanceAPoint_Weight
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.balanceAPoint_Weight;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.balanceAPoint_Weight = value;
				this.OnPropertyChanged("BalanceAPoint_Weight");
			}
		}

		public float BalanceAPoint_Phase
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.balanceAPoint_Phase;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.balanceAPoint_Phase = value;
				this.OnPropertyChanged("BalanceAPoint_Phase");
			}
		}

		/// <summary>
		/// Set only by CalDoubleWeight, and read by CalAngle for any index other than 0.
		/// </summary>
		public float BalanceBPoint_Weight
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.balanceBPoint_Weight;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.balanceBPoint_Weight = value;
				this.OnPropertyChanged("BalanceBPoint_Weight");
			}
		}

		public float BalanceBPoint_Phase
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.balanceBPoint_Phase;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.balanceBPoint_Phase = value;
				this.OnPropertyChanged("BalanceBPoint_Phase");
			}
		}

		/// <summary>
		/// Output of CalAngle with index 0; the paired phase properties are inputs it reads.
		/// </summary>
		public float VectorOneFace_Weight1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.vectorOneFace_Weight1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.vectorOneFace_Weight1 = value;
				this.OnPropertyChanged("VectorOneFace_Weight1");
			}
		}

		/// <summary>
		/// Read by CalAngle as the first phase for face one; no method in this class computes it.
		/// </summary>
		public float VectorOneFace_Phase1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.vectorOneFace_Phase1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.vectorOneFace_Phase1 = value;
				this.OnPropertyChanged("VectorOneFace_Phase1");
			}
		}

		public float VectorOneFace_Weight2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.vectorOneFace_Weight2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.vectorOneFace_Weight2 = value;
				this.OnPropertyChanged("VectorOneFace_Weight2");
			}
		}

		public float VectorOneFace_Phase2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.vectorOneFace_Phase2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.vectorOneFace_Phase2 = value;
				this.OnPropertyChanged("VectorOneFace_Phase2");
			}
		}

		/// <summary>
		/// Filled by CalAngle for any index other than 0.
		/// </summary>
		public float VectorTwoFace_Weight1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.vectorTwoFace_Weight1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.vectorTwoFace_Weight1 = value;
				this.OnPropertyChanged("VectorTwoFace_Weight1");
			}
		}

		public float VectorTwoFace_Phase1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.vectorTwoFace_Phase1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.vectorTwoFace_Phase1 = value;
				this.OnPropertyChanged("VectorTwoFace_Phase1");
			}
		}

		public float VectorTwoFace_Weight2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.vectorTwoFace_Weight2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.vectorTwoFace_Weight2 = value;
				this.OnPropertyChanged("VectorTwoFace_Weight2");
			}
		}

		public float VectorTwoFace_Phase2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.vectorTwoFace_Phase2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.vectorTwoFace_Phase2 = value;
				this.OnPropertyChanged("VectorTwoFace_Phase2");
			}
		}

		/// <summary>
		/// A single calculator shared by every MyHelper and every static Cal* method, created when
		/// the type is initialized.
		/// </summary>
		public static CalcBalance CalcBalancer = new CalcBalance();

		/// <summary>
		/// All backing fields start at 0, or false for the keep flags, until a setter writes them.
		/// </summary>
		private float initialSpeed;

		private float initOneFace_amplitude;

		private float initOneFacephase;

		private float initTwoFace_amplitude;

		private float initTwoFacephase;

		private float weighUpOne;

		private float weighPositionOne;

		private float oneFaceRPM_TryFirst;

		private float oneFaceAmplitude_TryFirst;

		private float oneFacePhase_TryFirst;

		/// <summary>
		/// A derived field that the amplitude setters write directly; they bypass its own setter
		/// and raise its notification themselves.
		/// </summary>
		private float oneFaceAmplitudeChange_First;

		private float twoFaceRPM_TryFirst;

		private float twoFaceAmplitude_TryFirst;

		private float twoFacePhase_TryFirst;

		private float twoFaceAmplitudeChange_First;

		private bool isKeep1;

		private float weighUpTwo;

		private float weighPositionTwo;

		private float oneFaceRPM_TrySecond;

		private float oneFaceAmplitude_TrySecond;

		private float oneFacePhase_TrySecond;

		private float oneFaceAmplitudeChange_Second;

		private float twoFaceRPM_TrySecond;

		private float twoFaceAmplitude_TrySecond;

		private float twoFacePhase_TrySecond;

		private float twoFaceAmplitudeChange_Second;

		private bool isKeep2;

		/// <summary>
		/// The coefficient block; CalDoubleCoeif and CalDoubleWeight treat these eight fields as
		/// one ordered array, A-to-one-face first and B-to-two-face last.
		/// </summary>
		private float aPointToOneFace1;

		private float aPointToOneFace2;

		private float aPointToTwoFace1;

		private float aPointToTwoFace2;

		private float bPointToOneFace1;

		private float bPointToOneFace2;

		private float bPointToTwoFace1;

		private float bPointToTwoFace2;

		/// <summary>
		/// Balance results per point, the link between the weight methods and CalAngle.
		/// </summary>
		private float balanceAPoint_Weight;

		private float balanceAPoint_Phase;

		private float balanceBPoint_Weight;

		private float balanceBPoint_Phase;

		/// <summary>
		/// Per-face vector fields: the weights are CalAngle outputs, and the phases are its inputs.
		/// </summary>
		private float vectorOneFace_Weight1;

		private float vectorOneFace_Phase1;

		private float vectorOneFace_Weight2;

		private float vectorOneFace_Phase2;

		private float vectorTwoFace_Weight1;

		private float vectorTwoFace_Phase1;

		private float vectorTwoFace_Weight2;

		private float vectorTwoFace_Phase2;
	}
}
