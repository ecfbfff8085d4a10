/*
 * Data holders for the check models. DiscretedData keeps a set of scalar measurement values and
 * exposes each check as a derived comparison property. ContinousData splits each inner list of
 * per-face numbers into a list of W values plus a final Lwi value, and wraps each face in a
 * FaceData. FaceData compares its first two W values against the shared σ value and turns the
 * outcome into a localized text.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    #region 检验模型
    public class DiscretedData
    {
        /// <summary>
        /// Private and throwing, so every instance has to come through the eight-argument
        /// constructor below.
        /// </summary>
        private DiscretedData()
        {
            throw new System.NotSupportedException();
        }

        public DiscretedData(double fs, double f1, double f2, double f3, double f4, double ld,int n,double c)
        {
            Fs = fs;
            F1 = f1;
            F2 = f2;
            F3 = f3;
            F4 = f4;
            Ld = ld;
            N = n;
            C = c;
        }

        public double Fs { get; set; }
        public double F1 { get; set; }
        public double F2 { get; set; }
        /// <summary>
        /// F3, F4, Ld and C are private, so outside code reaches them only through the derived
        /// checks below.
        /// </summary>
        private double F3 { get; set; }
        private double F4 { get; set; }
        private double Ld { get; set; }
        private double C { get; set; }

        public bool IsF1LessThanDot6
        {
            get
            {
                return this.F1 < .6;
            }
        }

        public bool IsF2LessThanLd
        {
            get
            {
                return this.F2 < this.Ld;
            }
        }

        public double F3SubF2
        {
            get
            {
                return this.F3 - this.F2;
            }
        }

        public bool IsF3SubF2LessThan3
        {
            get
            {
                // The test is inclusive even though the name says "less than": F3 = 5 and F2 = 2
                // give 3 <= 3, which is true.
                return this.F3 - this.F2 <= 3;
            }
        }

        public bool IsNGreatThanCF42
        {
            get
            {
                // Example: N = 10, C = 2, F4 = 2 gives 10 - 2·4 = 2 > 0, which is true.
                return this.N - this.C * Math.Pow(this.F4, 2) > 0;
            }
        }


        public int N { get; set; }
    }

    public class ContinousData
    {
        public ContinousData(double fs, double fpi, double ld, double fAddRemove, double σValue, List<List<double>> lstData)
        {
            this.Fs = fs;
            this.Fpi = fpi;
            this.Ld = ld;
            this.FAddRemove = fAddRemove;
            this.FaceDatas = new List<FaceData>();
            // Each inner list is one face. Its last element becomes Lwi and the earlier ones go to
            // ListWData, so [80, 82, 85] gives ListWData [80, 82] and Lwi 85. An empty inner list
            // leaves Lwi at 0 and ListWData empty. Every face gets the same σValue.
            foreach (var faceData in lstData)
            {
                var faceModel = new FaceData();
                faceModel.σValue = σValue;
                for (int i = 0; i < faceData.Count; i++)
                {
                    var d = faceData[i];
                    if (i == faceData.Count - 1)
                    {
                        faceModel.Lwi = d;
                    }
                    else
                    {
                        faceModel.ListWData.Add(d);
                    }
                }
                this.FaceDatas.Add(faceModel);
            }
        }

        public double Fs { get; set; }
        public double Fpi { get; set; }
        public double Ld { get; set; }
        public double FAddRemove { get; set; }

        public bool IsFpiLessThanLd
        {
            get
            {
                return this.Fpi - this.Ld < 0;
            }
        }

        public bool IsFAddRemoveLessThan3
        {
            get
            {
                // Inclusive: an FAddRemove of exactly 3 passes.
                return this.FAddRemove - 3 <= 0;
            }
        }

        public List<FaceData> FaceDatas { get; set; }
    }

    public class FaceData
    {
        public List<double> ListWData { get; set; }
        public FaceData()
        {
            this.ListWData = new List<double>();
        }
        public double Lwi { get; set; }
        public double σValue { get; set; }
        public string IsManZu
        {
            get
            {
                if (this.IsAbsOfLw1SubLw2LessThanσValue)
                {
                    return ObdeVio.MultiLanguage.GetText(8219);
                }
                else
                {
                    return ObdeVio.MultiLanguage.GetText(8220);
                }
            }
        }
        public bool IsAbsOfLw1SubLw2LessThanσValue
        {
            get
            {
                // With fewer than two W values the check is false, so IsManZu returns text 8220.
                // Example: W values 80 and 82 with σ = 2 give |−2| − 2 = 0 <= 0, which is true.
                if (this.ListWData.Count >= 2)
                {
                    return Math.Abs(this.ListWData[0] - this.ListWData[1]) - this.σValue <= 0;
                }
                return false;
            }
        }
    }
    #endregion
}
