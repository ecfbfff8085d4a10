/*
 * Holds the constants of one material and provides static helpers for fatigue calculations on
 * them. LoadXYInfo reads the material's S-N or E-N curve points from the material XML file, and
 * ConvertToTrendData fits a polynomial through such points. CalcEpsilona passes the material
 * constants on to Fatigue.CalcEpsilona, and CalcN estimates a cycle count from a stress. Clone
 * makes a member-by-member copy.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    public class Material
    {
        public string MaterialID
        {
            get;
            set;
        }
        public string MaterialName
        {
            get;
            set;
        }
        public float ResistDraw
        {
            get;
            set;
        }
        public float Berth
        {
            get;
            set;
        }
        public float Spring
        {
            get;
            set;
        }
        public float FatigueIntensityE
        {
            get;
            set;
        }
        public float LoopIntensityC
        {
            get;
            set;
        }
        public float FatigueExtendE
        {
            get;
            set;
        }
        public float FatigueIntensityC
        {
            get;
            set;
        }
        public float FatigueExtendC
        {
            get;
            set;
        }
        public float LoopIndurateE
        {
            get;
            set;
        }
        public float GapSpringE
        {
            get;
            set;
        }

        //读取S-N or E-N数据
        public static List<KeyValuePair<float, float>> LoadXYInfo(Material material, int dataType)
        {
            List<KeyValuePair<float, float>> list = new List<KeyValuePair<float, float>>();

            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver set, external entities and DTDs referenced by the file are not
            // fetched.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(ValteRio.MaterialFilePath);

            XmlElement xmlRoot = xmlDocument.DocumentElement;
            // Material entries are looked up under the first child of the root element, not under
            // the root itself.
            XmlNode node = xmlRoot.OwnerDocument.DocumentElement.FirstChild;
            foreach (XmlElement n in node.SelectNodes("Material"))
            {
                if (material.MaterialID.ToString() == n.GetAttribute("MaterialID"))
                {
                    // dataType 0 selects the S-N node; any other value selects E-N.
                    string dataName = dataType == 0 ? "S-N" : "E-N";
                    XmlNode data = n.SelectSingleNode(dataName);
                    if(data != null)
                    {
                        XmlNode xlist = data.SelectSingleNode("x");
                        XmlNode ylist = data.SelectSingleNode("y");
                        string xDataStr = xlist.InnerText;
                        string yDataStr = ylist.InnerText;
                        string[] xDataArr = xDataStr.Split(',');
                        string[] yDataArr = yDataStr.Split(',');

                        if(xDataArr.Length > 0 && yDataArr.Length > 0 && xDataArr.Length == yDataArr.Length)
                        {
                            for(int i = 0; i < xDataArr.Length; i++)
                            {
                                // Each pair takes its key from the y list and its value from the x
                                // list, so x "1,2" with y "5,6" gives (5,1) and (6,2).
                                list.Add(new KeyValuePair<float, float>(ExtFun.ToFloat(yDataArr[i]), ExtFun.ToFloat(xDataArr[i])));
                            }
                        }
                        else
                        {
                            // Mismatched x and y counts return null. A file with no matching
                            // material, or a matching material with no curve node, returns an
                            // empty list.
                            return null;
                        }
                    }
                }
            }

            return list;
        }

        public static void ConvertToTrendData(int trendType,
            List<KeyValuePair<float, float>> data, out float[] rex, out float[] rey)
        {
            // Null or empty input sets both outputs to null.
            if (data == null || data.Count == 0)
            {
                rex = null;
                rey = null;
                return;
            }

            Polynomial tp = new Polynomial(trendType);
            float[] x = new float[data.Count];
            float[] y = new float[data.Count];
            rex = new float[data.Count];
            rey = new float[data.Count];
            for (int i = 0; i < data.Count; ++i)
            {
                x[i] = data[i].Key;
                y[i] = data[i].Value;
            }

            // rex is the input x array itself, and rey holds the fitted polynomial evaluated at
            // each of those x values.
            rex = x;
            tp.SetData(x, y, data.Count);
            tp = tp.GetPoly();

            for (int i = 0; i < data.Count; ++i)
            {
                rey[i] = (float)tp.GetValue(rex[i]);
            }
        }

        /// <summary>
        /// 计算应变幅
        /// </summary>
        /// <param name="N"></param>
        /// <param name="material"></param>
        /// <param name="Epsilona"></param>
        public static void CalcEpsilona(float[] N,
            Material material, ref float[] Epsilona)
        {
            // Spring is multiplied by 1000 before it is passed on. The other constants are passed
            // as stored, after a round trip through their string form.
            Fatigue.CalcEpsilona(N, 0, material.FatigueExtendC,
                float.Parse(material.FatigueIntensityC.ToString()),
                float.Parse((material.Spring * 1000).ToString()),
                float.Parse(material.FatigueIntensityE.ToString()),
                float.Parse(material.FatigueExtendE.ToString()), ref Epsilona);
        }

        public static float CalcN(Material material, double sigma)
        {
            // For ResistDraw 1000 and sigma 600, sigma is not below 500, so the result is (999000
            // / 400) * (900 - 600) + 1000 = 750250. The line gives 1000000 at half the strength
            // and 1000 at 0.9 times the strength.
            if (material.ResistDraw <= 1400)
            {
                if (sigma < 0.5 * material.ResistDraw)
                {
                    return 1000000.0f;
                }
                else
                {
                    return (float)((999000 / (0.4 * material.ResistDraw)) * (0.9 * material.ResistDraw - sigma) + 1000);
                }
            }
            else
            {
                // Above 1400 the threshold is a fixed 700. The slope is set so that sigma 700
                // still yields 1000000 and 0.9 * ResistDraw yields 1000.
                if (sigma < 700)
                {
                    return 1000000.0f;
                }
                else
                {
                    return (float)((999000 / (0.9 * material.ResistDraw - 700)) * (0.9 * material.ResistDraw - sigma) + 1000);
                }
            }
        }

        public Material Clone()
        {
            // All members are strings and floats, so the shallow copy can be changed without
            // affecting the original.
            Material retMaterial = MemberwiseClone() as Material;

            return retMaterial;
        }
    }

}
