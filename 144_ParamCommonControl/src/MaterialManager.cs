/*
 * Manages fatigue material data. It loads the material list and imports S-N or E-N curve points
 * from text or Excel into the material XML file. It reads those points back as float pairs,
 * evaluates a polynomial trend over them, and calculates strain amplitude through Fatigue. Each
 * import builds two comma-joined strings, x and y, and passes them to ImportDataToXml, which loads
 * the file, replaces that curve under the matching Material element and saves. LoadXYInfo splits
 * the same strings again. Data type 0 means S-N.
 */
namespace ParamCommonControl
{
    using Algorithm;
    using ObdeVio;
    using FenbeVel;
    using MSOffice;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Xml;

    namespace Setup.FatigueMaterialSetup
    {
        public class MaterialManager
        {
            /// <summary>
            /// Appends to the given collection without clearing it, so calling twice duplicates
            /// entries. Returns true only when at least one material was found.
            /// </summary>
            public bool InitAllMaterial(ObservableCollection<MaterialEntity> AllMaterials)
            {
                List<MaterialInfo> ListMaterial = MataerialCfg.GetAllMaterial();

                foreach (MaterialInfo info in ListMaterial)
                {
                    MaterialEntity tempMaterial = new MaterialEntity(info);
                    AllMaterials.Add(tempMaterial);
                }
                if (ListMaterial.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }

            /// <summary>
            /// Reads every line of the file, and any open or read failure returns false. A line is
            /// kept only if a comma split gives exactly two fields. For example, "1000,200" is
            /// kept, while "a,b,c" and "abc" are skipped. A two-field header such as "N,S" would be
            /// kept as a point.
            /// </summary>
            public bool ImportTxtSn(string filename,MaterialEntity material)
            {
                bool bresult = false;
                StreamReader sr;
                List<string> lines = new List<string>();
                int count;
                string line;
                try
                {
                    count = 0;
                    line = "";
                    sr = File.OpenText(filename);
                    while (line != null)
                    {
                        line = sr.ReadLine();
                        if (line == null) break;
                        lines.Add(line);
                        count++;
                    }
                    sr.Close();
                }
                catch (Exception)
                {
                    return bresult;
                }
                string x = "";
                string y = "";
                char[] split = { ',' };
                foreach (string tempLine in lines)
                {
                    string[] spline = tempLine.Split(split);
                    if (spline.Length == 2)
                    {
                        x += spline[0] + ",";
                        y += spline[1] + ",";
                    }
                }
                // Each kept line adds exactly one comma to x and one to y, so the counts match
                // whenever any line was kept. For example, lines "10,5" and "20,4" give x "10,20,"
                // and y "5,4,", which are trimmed to "10,20" and "5,4". With no kept lines nothing
                // is written and false is returned.
                if (x.Length > 0 && y.Length > 0 && x.Split(split).Length == y.Split(split).Length)
                {
                    x = x.Substring(0, x.LastIndexOf(","));
                    y = y.Substring(0, y.LastIndexOf(","));
                    this.ImportDataToXml("S-N", material, x, y);
                    bresult = true;
                }
                return bresult;
            }
            /// <summary>
            /// Same parsing as ImportTxtSn, but the points are stored under E-N.
            /// </summary>
            public bool ImportTxtEn(string filename, MaterialEntity material)
            {
                bool bresult = false;
                StreamReader sr;
                List<string> lines = new List<string>();
                int count;
                string line;
                try
                {
                    count = 0;
                    line = "";
                    sr = File.OpenText(filename);
                    while (line != null)
                    {
                        line = sr.ReadLine();
                        if (line == null) break;
                        lines.Add(line);
                        count++;
                    }
                    sr.Close();
                }
                catch (Exception)
                {
                    return bresult;
                }
                string x = "";
                string y = "";
                char[] split = { ',' };
                foreach (string tempLine in lines)
                {
                    string[] spline = tempLine.Split(split);
                    if (spline.Length == 2)
                    {
                        x += spline[0] + ",";
                        y += spline[1] + ",";
                    }
                }
                if (x.Length > 0 && y.Length > 0 && x.Split(split).Length == y.Split(split).Length)
                {
                    x = x.Substring(0, x.LastIndexOf(","));
                    y = y.Substring(0, y.LastIndexOf(","));
                    this.ImportDataToXml("E-N", material, x, y);
                    bresult = true;
                }
                return bresult;
            }
            /// <summary>
            /// Reads column 1 as x and column 2 as y from row 1 downward, stopping at the first row
            /// with an empty x or y. A row is kept only with both, so x and y hold the same count.
            /// Unlike the text import, no length check is made before storing.
            /// </summary>
            public bool ImportExcelEn(string filename, MaterialEntity material)
            {
                bool bresult = false;
                string x = "";
                string y = "";
                try
                {
                    // If Open fails, a message box is shown and false returned. The finally block
                    // still runs Dispose.
                    if (!MSExcel.Open(filename))
                    {
                        WpfUtil.WinMsgBox((int)CUEMsgId.ResourceAccessFail, DHMsgBoxIcon.Information);
                        return false;
                    }
                    // Rows start at 1, so the first row is read as data.
                    int count = 1;
                    string tempx;
                    string tempy;
                    while (true)
                    {

                        tempx=MSExcel.GetCellValue(count,1);
                        if (string.IsNullOrEmpty(tempx))
                        {
                            break;
                        }
                        tempy=MSExcel.GetCellValue(count,2);
                        if (string.IsNullOrEmpty(tempy))
                        {
                            break;
                        }
                        x+=tempx + ",";
                        y+=tempy + ",";
                        count++;
                    }
                    // An empty first cell leaves x empty, so false is returned and the XML file is
                    // not touched.
                    if (x.Length > 0 && y.Length > 0)
                    {
                        x = x.Substring(0,x.LastIndexOf(","));
                        y = y.Substring(0,y.LastIndexOf(","));
                    }
                    else
                    {
                        return bresult;
                    }
                }
                catch (Exception)
                {
                    return bresult;
                }
                finally
                {
                    MSExcel.Dispose();
                }
                // The write is outside the try, so an exception from ImportDataToXml reaches the
                // caller instead of returning false.
                this.ImportDataToXml("E-N", material, x, y);
                bresult = true;
                return bresult;
            }
            /// <summary>
            /// Same as ImportExcelEn (rows from 1 until the first empty cell in either column), but
            /// the points are stored under S-N.
            /// </summary>
            public bool ImportExcelSn(string filename, MaterialEntity material)
            {
                bool bresult = false;
                string x = "";
                string y = "";
                try
                {
                    if (!MSExcel.Open(filename))
                    {
                        WpfUtil.WinMsgBox((int)CUEMsgId.ResourceAccessFail, DHMsgBoxIcon.Information);
                        return false;
                    }
                    int count = 1;
                    string tempx;
                    string tempy;
                    while (true)
                    {

                        tempx=MSExcel.GetCellValue(count,1);
                        if (string.IsNullOrEmpty(tempx))
                        {
                            break;
                        }
                        tempy=MSExcel.GetCellValue(count,2);
                        if (string.IsNullOrEmpty(tempy))
                        {
                            break;
                        }
                        x+=tempx + ",";
                        y+=tempy + ",";
                        count++;
                    }
                    if (x.Length > 0 && y.Length > 0)
                    {
                        x = x.Substring(0,x.LastIndexOf(","));
                        y = y.Substring(0,y.LastIndexOf(","));
                    }
                    else
                    {
                        return bresult;
                    }
                }
                catch (Exception)
                {
                    return bresult;
                }
                finally
                {
                    MSExcel.Dispose();
                }
                this.ImportDataToXml("S-N", material, x, y);
                bresult = true;
                return bresult;
            }
            /// <summary>
            /// Material elements are searched under the root's first child only. A match compares
            /// the MaterialID attribute with material.MaterialID.ToString(). For every match, an
            /// existing DataType child is removed and a new one with x and y children is appended.
            /// The file is saved even when nothing matched.
            /// </summary>
            private void ImportDataToXml(string DataType,MaterialEntity material,string x,string y)
            {
                XmlDocument doc=new XmlDocument();
                // With no resolver, external resources referenced by the file are not fetched
                // while loading.
                doc.XmlResolver = null;
                doc.Load(ValteRio.MaterialFilePath);
                XmlElement root = doc.DocumentElement;
                XmlNode xnl = root.OwnerDocument.DocumentElement.FirstChild;
                foreach (XmlElement xe in xnl.SelectNodes("Material"))
                {
                    if (material.MaterialID.ToString()==xe.GetAttribute("MaterialID"))
                    {
                        XmlNode xn1 = xe.SelectSingleNode(DataType);
                        if (xn1!=null)
                        {
                            xe.RemoveChild(xn1);
                        }

                        XmlNode xn = xe.OwnerDocument.CreateElement(DataType);
                        xe.AppendChild(xn);
                        XmlNode xNodeX = xn.OwnerDocument.CreateElement("x");
                        XmlNode xNodeY = xn.OwnerDocument.CreateElement("y");
                        // The values are stored as text, so a cell value containing '<' or '&'
                        // is escaped and read back unchanged by LoadXYInfo.
                        xNodeX.InnerText = x;
                        xNodeY.InnerText = y;
                        xn.AppendChild(xNodeX);
                        xn.AppendChild(xNodeY);
                    }
                }
                doc.Save(ValteRio.MaterialFilePath);
            }
            /// <summary>
            /// 读取材料文件中的xy值
            /// </summary>
            public List<KeyValuePair<float, float>> LoadXYInfo(MaterialEntity material,int dataType)
            {
                List<KeyValuePair<float, float>> result=new List<KeyValuePair<float, float>>();
                XmlDocument doc=new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(ValteRio.MaterialFilePath);
                XmlElement root = doc.DocumentElement;
                XmlNode xnl = root.OwnerDocument.DocumentElement.FirstChild;
                foreach (XmlElement xe in xnl.SelectNodes("Material"))
                {
                    if (material.MaterialID.ToString()==xe.GetAttribute("MaterialID"))
                    {
                        string dataTypestr = dataType == 0 ? "S-N" : "E-N";
                        XmlNode xn = xe.SelectSingleNode(dataTypestr);
                        if (xn!=null)
                        {
                            XmlNode xNodex = xn.SelectSingleNode("x");
                            XmlNode xNodeY = xn.SelectSingleNode("y");
                            string x= xNodex.InnerText;
                            string y = xNodeY.InnerText;
                            string[] xs = x.Split(new char[] { ',' });
                            string[] ys = y.Split(new char[] { ',' });
                            // String.Split always yields at least one element, so the Length > 0
                            // tests always pass; only the equal-count test decides.
                            if (xs.Length > 0 && ys.Length > 0 && xs.Length==ys.Length)
                            {

                            for (int i = 0; i < xs.Length; i++)
                            {
                                result.Add(new KeyValuePair<float, float>(ExtFun.ToFloat(xs[i]), ExtFun.ToFloat(ys[i])));
                            }
                            }
                            else
                            {
                                return null;
                            }
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// For null or empty data both outputs are null. Otherwise rex holds the x values in
            /// input order and rey[i] is the fitted polynomial evaluated at rex[i]. For example,
            /// three points give three-element arrays paired by index.
            /// </summary>
            public void ConvertToTrendData(int trendType,List<KeyValuePair<float, float>> data, out float[] rex, out float[] rey)
            {
                if (data == null || data.Count == 0)
                {
                    rex = null;
                    rey = null;
                    return;
                }
                Polynomial poly = new Polynomial(trendType);
                float[] x = new float[data.Count];
                float[] y = new float[data.Count];
                rex=new float[data.Count];
                rey=new float[data.Count];
                for (int i = 0; i < data.Count; i++)
                {
                    x[i] = data[i].Key;
                    y[i] = data[i].Value;
                }
                // rex becomes the same array that was filled from the keys and passed to SetData,
                // replacing the one allocated above.
                rex = x;
                poly.SetData(x, y, data.Count);
                // The object returned by GetPoly replaces poly and is the one evaluated below.
                poly = poly.GetPoly();

                for (int i = 0; i < data.Count; i++)
                {
                    rey[i] = (float)poly.GetValue(rex[i]);
                }

            }
            /// <summary>
            /// Each material value is converted to float by formatting it and parsing it back with
            /// the current culture. Posion is multiplied by 1000 first. Fatigue.CalcEpsilona writes
            /// its result into Epsilona through the ref parameter.
            /// </summary>
            public void CalcEpsilona(float[] N,MaterialEntity material,ref float[] Epsilona)
            {
                Fatigue.CalcEpsilona(N, 0, float.Parse(material.FatigueExtendC.ToString()), float.Parse(material.FatigueIntensityC.ToString()), float.Parse((material.Posion * 1000).ToString()), float.Parse(material.FatigueIntensityE.ToString()), float.Parse(material.FatigueExtendE.ToString()), ref Epsilona);
            }
        }
    }

}
