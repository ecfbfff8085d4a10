/*
 * Models a reference sensor used to calibrate others: its identity strings, a usable flag, and two
 * frequency tables, sensitivity and phase, each a list of points. Tables come from XML, from a
 * text or Excel file through ImportTxt or ImportExcel and the Set methods, or point by point
 * through the Add methods, which keep the list sorted by frequency. Lookups return the point
 * nearest to a frequency, or an exact match. CalSensitive uses the nearest sensitivity to turn two
 * measured readings into the calibrated sensor's sensitivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using ObdeVio;

namespace CalibrateSystem
{
    /// <summary>   
    /// 标准传感器
    /// </summary>
    public class StandardSensor
    {
        #region 常量

        //保存xml节点
        public const string Xml_StandardSensor = "StandardSensor";

        //保存xml名称
        private const string Xml_Factory = "Factory";
        private const string Xml_Model = "Model";
        private const string Xml_SensorId = "SensorId";
        private const string Xml_SensorType = "SensorType";
        private const string Xml_OutPutType = "OutPutType";
        private const string Xml_CalibrateTime = "CalibrateTime";
        private const string Xml_IsUse = "IsUse";
        private const string Xml_SensitivityData = "SensitivityDatas";
        private const string Xml_PhaseData = "PhaseData";

        #endregion

        #region 成员变量

        //传感器信息
        private string m_Factory;
        private string m_Model;
        private string m_SensorId;
        private string m_SensorType;
        private string m_OutPutType;
        /// <summary>
        /// The calibration time is kept as text throughout and is written to and read from XML
        /// unchanged.
        /// </summary>
        private string m_CalibrateTime;

        //是否可用
        private bool m_IsUse;

        //灵敏度列表
        private List<SensitivityData> m_lstSensitivityData;

        //相位差列表
        private List<PhaseData> m_lstPhaseData;
        #endregion

        #region 构造

        public StandardSensor()
        {
            // Type and output default to CommonDefine values; factory, model and ID stay null
            // until they are set or loaded, and m_IsUse starts false.
            m_SensorType = CommonDefine.JiaSuDu;
            m_OutPutType = CommonDefine.IEPE;

            // DateTime.ToString uses the current culture, so the stored text depends on the
            // machine's settings.
            m_CalibrateTime = DateTime.Now.ToString();
            m_lstSensitivityData = new List<SensitivityData>();
            m_lstPhaseData = new List<PhaseData>();
        }

        #endregion

        #region 公共方法

        /// <summary>   
        /// 复制参数
        /// </summary>
        public void CopyData(StandardSensor standardSensor)
        {
            // Copies every identity field but leaves this sensor's m_IsUse as it was.
            m_Factory = standardSensor.m_Factory;
            m_Model = standardSensor.m_Model;
            m_SensorId = standardSensor.m_SensorId;
            m_SensorType = standardSensor.m_SensorType;
            m_OutPutType = standardSensor.m_OutPutType;
            m_CalibrateTime = standardSensor.m_CalibrateTime;

            // The lists are refilled with the source's own point objects, not copies, so a later
            // SetFreq or SetSensitivity on a point changes both sensors; Clone is the variant that
            // copies the points.
            m_lstSensitivityData.Clear();
            for (int i = 0; i < standardSensor.m_lstSensitivityData.Count; i++)
            {
                m_lstSensitivityData.Add(standardSensor.m_lstSensitivityData[i]);
            }

            m_lstPhaseData.Clear();
            for (int i = 0; i < standardSensor.m_lstPhaseData.Count; i++)
            {
                m_lstPhaseData.Add(standardSensor.m_lstPhaseData[i]);
            }
        }

        /// <summary>   
        /// 克隆自己
        /// </summary>
        public StandardSensor Clone()
        {
            // MemberwiseClone copies every field, m_IsUse included, but would leave both sensors
            // sharing the same two lists.
            StandardSensor newdata = this.MemberwiseClone() as StandardSensor;

            newdata.m_Factory = m_Factory;
            newdata.m_Model = m_Model;
            newdata.m_SensorId = m_SensorId;
            newdata.m_SensorType = m_SensorType;
            newdata.m_OutPutType = m_OutPutType;
            newdata.m_CalibrateTime = m_CalibrateTime;

            // New lists holding cloned points make the copy independent: editing a point in the
            // clone leaves this sensor's tables unchanged.
            newdata.m_lstSensitivityData = new List<SensitivityData>();
            for (int i = 0; i < m_lstSensitivityData.Count; i++)
            {
                newdata.m_lstSensitivityData.Add(m_lstSensitivityData[i].Clone());
            }

            newdata.m_lstPhaseData = new List<PhaseData>();
            for (int i = 0; i < m_lstPhaseData.Count; i++)
            {
                newdata.m_lstPhaseData.Add(m_lstPhaseData[i].Clone());
            }

            return newdata;
        }

        #region 传感器信息
        /// <summary>   
        /// 获取传感器厂家
        /// </summary>
        public string GetFactory()
        {
            return m_Factory;
        }

        /// <summary>   
        /// 设置传感器厂家
        /// </summary>
        public void SetFactory(string factory)
        {
            m_Factory = factory;
        }

        /// <summary>   
        /// 获取传感器型号
        /// </summary>
        public string GetModel()
        {
            return m_Model;
        }

        /// <summary>   
        /// 设置传感器型号
        /// </summary>
        public void SetModel(string model)
        {
            m_Model = model;
        }

        /// <summary>   
        /// 获取传感器ID
        /// </summary>
        public string GetSensorId()
        {
            return m_SensorId;
        }

        /// <summary>   
        /// 设置传感器ID
        /// </summary>
        public void SetSensorId(string sensorId)
        {
            m_SensorId = sensorId;
        }

        /// <summary>   
        /// 获取传感器类型
        /// </summary>
        public string GetSensorType()
        {
            return m_SensorType;
        }

        /// <summary>   
        /// 设置传感器类型
        /// </summary>
        public void SetSensorType(string sensorType)
        {
            m_SensorType = sensorType;
        }

        /// <summary>   
        /// 获取输出端类型
        /// </summary>
        public string GetOutPutType()
        {
            return m_OutPutType;
        }

        /// <summary>   
        /// 设置输出端类型
        /// </summary>
        public void SetOutPutType(string outPutType)
        {
            m_OutPutType = outPutType;
        }

        /// <summary>   
        /// 设置校准有效期
        /// </summary>
        public void SetCalibrateTime(string calibrateTime)
        {
            m_CalibrateTime = calibrateTime;
        }

        /// <summary>   
        /// 获取校准有效期
        /// </summary>
        public string GetCalibrateTime()
        {
            return m_CalibrateTime;
        }

        /// <summary>   
        /// 设置标准传感器是否可用
        /// </summary>
        public void SetUse(bool isUse)
        {
            m_IsUse = isUse;
        }

        /// <summary>   
        /// 获取标准传感器是否可用
        /// </summary>
        public bool GetIsUse()
        {
            return m_IsUse;
        }

        /// <summary>   
        /// 获取对应频率下的灵敏度，找到最接近的灵敏度数据
        /// </summary>
        public float GetSensitivity(float freq)
        {
            // An empty table gives 0, and CalSensitive then yields 0 for any nonzero standard
            // reading.
            if (m_lstSensitivityData.Count == 0)
            {
                return 0;
            }

            // A linear scan that does not need the list sorted. Because the test is <=, the later
            // point wins a tie: with points at 100 and 200, a query for 150 sees a gap of 50 for
            // both and returns the sensitivity stored at 200.
            float offset = Math.Abs(m_lstSensitivityData[0].GetFreq() - freq);
            float sensitivity = m_lstSensitivityData[0].GetSensitivity();
            for (int i = 1; i < m_lstSensitivityData.Count; i++)
            {
                SensitivityData data = m_lstSensitivityData[i];
                float currentOffset = Math.Abs(data.GetFreq() - freq);
                if (currentOffset <= offset)
                {
                    offset = currentOffset;
                    sensitivity = data.GetSensitivity();
                }
            }

            return sensitivity;
        }

        /// <summary>   
        /// 获取对应频率下的相位差，找到最接近的相位差数据
        /// </summary>
        public float GetPhase(float freq)
        {
            if (m_lstPhaseData.Count == 0)
            {
                return 0;
            }

            // Same nearest-frequency scan as GetSensitivity: later points win ties, and an empty
            // table gives 0.
            float offset = Math.Abs(m_lstPhaseData[0].GetFreq() - freq);
            float phase = m_lstPhaseData[0].GetPhase();
            for (int i = 1; i < m_lstPhaseData.Count; i++)
            {
                PhaseData data = m_lstPhaseData[i];
                float currentOffset = Math.Abs(data.GetFreq() - freq);
                if (currentOffset <= offset)
                {
                    offset = currentOffset;
                    phase = data.GetPhase();
                }
            }

            return phase;
        }

        #endregion

        #region 标准灵敏度文件

        /// <summary>   
        /// 加载标准灵敏度数据文件
        /// </summary>
        public bool LoadSensitivityData(string filePath)
        {
            // A missing file returns false before any parsing, and the current table is kept.
            if (!File.Exists(filePath))
            {
                return false;
            }

            List<float> lstFreq;
            List<float> lstSensitivityData;
            lstFreq = new List<float>();
            lstSensitivityData = new List<float>();

            bool loadFile = false;

            // The importer is chosen by whether ".txt" appears anywhere in the path, not by the
            // extension, so "a.txt.xls" goes to ImportTxt and every other path goes to Excel.
            if (filePath.Contains(".txt"))
            {
                loadFile = ImportTxt(filePath, ref lstFreq, ref lstSensitivityData);
            }
            else
            {
                loadFile = ImportExcel(filePath, ref lstFreq, ref lstSensitivityData);
            }

            // The table is replaced only after a successful import; a failed import leaves the
            // existing points untouched.
            if (loadFile)
            {
                SetSensitivityData(lstFreq, lstSensitivityData);
            }

            return loadFile;
        }

        /// <summary>   
        /// 设置灵敏度数据
        /// </summary>
        public void SetSensitivityData(List<float> lstFreq, List<float> lstSensitivityData)
        {
            // Null, empty or unequal-length lists are ignored without any signal; otherwise the
            // lists are paired by index, lstFreq[i] with lstSensitivityData[i].
            if (lstFreq == null || lstSensitivityData == null ||
                lstFreq.Count == 0 || lstFreq.Count != lstSensitivityData.Count)
            {
                return;
            }

            m_lstSensitivityData.Clear();
            

            // Points are kept in the given order, not sorted; the nearest lookup works on any
            // order.
            for (int i = 0; i < lstFreq.Count; i++)
            {
                SensitivityData tmpSensiData = new SensitivityData(lstFreq[i], lstSensitivityData[i]);
                m_lstSensitivityData.Add(tmpSensiData);
            }
        }

        /// <summary>   
        /// 新增灵敏度数据
        /// </summary>
        public void AddSensitivityData(SensitivityData data)
        {
            // Sorting after each add keeps the table in ascending frequency, which is also the
            // order SaveLayOut writes.
            m_lstSensitivityData.Add(data);
            SortSensi();
        }

        //排序
        public void SortSensi()
        {
            m_lstSensitivityData.Sort(SortSensi);
        }

        //排序
        private int SortSensi(SensitivityData item1, SensitivityData item2)
        {
            // Orders by ascending frequency. List.Sort is not stable, so points with the same
            // frequency may come out in either order, which decides which one wins a tie in
            // GetSensitivity.
            float freq1 = item1.GetFreq();
            float freq2 = item2.GetFreq();
            if (freq1 > freq2)
            {
                return 1;
            }
            else if (freq1 == freq2)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>   
        /// 删除标准灵敏度数据
        /// </summary>
        public void DeleteSensitivityData(SensitivityData data)
        {
            // SensitivityData does not override equality, so this removes only the exact object
            // passed in, typically one taken from GetSensitivityData; an equal-valued copy is not
            // found and nothing changes.
            m_lstSensitivityData.Remove(data);
        }


        /// <summary>   
        /// 新增相位差数据
        /// </summary>
        public void AddPhaseData(PhaseData data)
        {
            // Appends and then re-sorts the phase table by frequency, as AddSensitivityData does.
            m_lstPhaseData.Add(data);
            SortPhase();
        }

        //排序
        public void SortPhase()
        {
            m_lstPhaseData.Sort(SortPhase);
        }

        //排序
        private int SortPhase(PhaseData item1, PhaseData item2)
        {
            float freq1 = item1.GetFreq();
            float freq2 = item2.GetFreq();
            if (freq1 > freq2)
            {
                return 1;
            }
            else if (freq1 == freq2)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }


        /// <summary>   
        /// 删除相位差数据
        /// </summary>
        public void DeletePhaseData(PhaseData data)
        {
            // Removes by object reference, as DeleteSensitivityData does.
            m_lstPhaseData.Remove(data);
        }

        /// <summary>   
        /// 获取标准灵敏度数据
        /// </summary>
        public List<SensitivityData> GetSensitivityData()
        {
            // Returns the live list, not a copy; adding or removing through it changes this sensor
            // and skips the sorting done by AddSensitivityData.
            return m_lstSensitivityData;
        }
        #endregion

        #region 相位差文件

        /// <summary>   
        /// 加载平均相位差数据文件
        /// </summary>
        public bool LoadPhaseData(string filePath)
        {
            // Same flow as LoadSensitivityData: check the file, choose the importer by ".txt" in
            // the path, and replace the phase table only on success.
            if (!File.Exists(filePath))
            {
                return false;
            }

            List<float> lstFreq;
            List<float> lstPhaseData;
            lstFreq = new List<float>();
            lstPhaseData = new List<float>();

            bool loadFile = false;

            if (filePath.Contains(".txt"))
            {
                loadFile = ImportTxt(filePath, ref lstFreq, ref lstPhaseData);
            }
            else
            {
                loadFile = ImportExcel(filePath, ref lstFreq, ref lstPhaseData);
            }

            if (loadFile)
            {
                SetPhaseData(lstFreq, lstPhaseData);
            }

            return loadFile;
        }

        /// <summary>   
        /// 设置相位差数据
        /// </summary>
        public void SetPhaseData(List<float> lstFreq, List<float> lstPhaseData)
        {
            // Same guard and index pairing as SetSensitivityData.
            if (lstFreq == null || lstPhaseData == null ||
                lstFreq.Count == 0 || lstFreq.Count != lstPhaseData.Count)
            {
                return;
            }

            m_lstPhaseData.Clear();

            for (int i = 0; i < lstFreq.Count; i++)
            {
                PhaseData tmpPhaseData = new PhaseData(lstFreq[i], lstPhaseData[i]);
                m_lstPhaseData.Add(tmpPhaseData);
            }
        }

        /// <summary>   
        /// 获取相位差数据
        /// </summary>
        public List<PhaseData> GetPhaseData()
        {
            return m_lstPhaseData;
        }

        #endregion

        /// <summary>   
        /// 导入TXT
        /// </summary>
        public bool ImportTxt(String filename, ref List<float> lstX, ref List<float> lstY)
        {
            // rtn becomes true only at the very end, after the count checks; every earlier exit
            // returns false.
            bool rtn = false;

            StreamReader sr;
            List<String> contentsLine = new List<string>();
            try
            {
                int index = 0;
                string contentline = "";//一行文本
                // The whole file is read into memory line by line before any parsing.
                sr = File.OpenText(filename);//打开地址下的文件,一行一行的读取数
                while (contentline != null)
                {
                    contentline = sr.ReadLine();//读取一行文本,并保存形成List  
                    if (contentline == null)
                    {
                        break;
                    }
                    contentsLine.Add(contentline);
                    ++index;
                }
                sr.Close();
                // The ref parameters are assigned new lists, so the results reach the caller
                // through its variables rather than through the list objects it passed in.
                lstX = new List<float>();
                lstY = new List<float>();
                // Starting at 1 skips the first line as a header. Only lines that split into
                // exactly two comma fields are read, so "10,0.5" counts while "10;0.5" and
                // "10,0.5,1" are skipped; an unparsable number in a two-field line fails the whole
                // import.
                for (int i = 1; i < contentsLine.Count; ++i)
                {
                    string temp = contentsLine[i];
                    string[] test = temp.Split(',');
                    if (test.Length == 2)
                    {
                        float feq = 0;
                        if (float.TryParse(test[0], out feq))
                        {
                            lstX.Add(feq);
                        }
                        else
                        {
                            return rtn;
                        }
                        if (float.TryParse(test[1], out feq))
                        {
                            lstY.Add(feq);
                        }
                        else
                        {
                            return rtn;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                return rtn;
            }
            // A file with no usable two-field line leaves both lists empty and returns false.
            if (lstX.Count <= 0 || lstY.Count <= 0 || lstX.Count != lstY.Count)
            {
                return rtn;
            }
            rtn = true;
            return rtn;
        }

        /// <summary>   
        /// 导入Excel
        /// </summary>
        public bool ImportExcel(String filename, ref List<float> lstX, ref List<float> lstY)
        {
            // The ref lists are replaced at the start, so even a failed import hands the caller
            // new, possibly partly filled lists.
            bool rtn = false;

            lstX = new List<float>();
            lstY = new List<float>();

            try
            {
                // Even when Open fails, the finally block below still runs Dispose on the
                // workbook, as it does for every other return and for any exception.
                if (MSOffice.MSExcel.Open(filename) == false)
                {
                    return false;
                }

                float tmpFloat = 0;

                //读取一组数据
                //判断，读取到哪一行,数据1  数据2
                //MsOffice中的表格第一行为表头，故从第二行开始获取数据，
                //此处认为获取到一行数据的第一个“数值”为空时，读取结束。
                int row = 2;
                // Rows are read from row 2 downward, column 1 then column 2, until an empty cell
                // is found; row 1 is taken as the header.
                while (true)
                {
                    string cellX = MSOffice.MSExcel.GetCellValue(row, 1);//第一个数
                    if (string.IsNullOrEmpty(cellX))
                    {
                        break;
                    }
                    else
                    {
                        if (float.TryParse(cellX, out tmpFloat))
                        {
                            lstX.Add(tmpFloat);
                        }
                        else
                        {
                            return rtn;
                        }
                    }

                    // An empty second cell also stops the reading, but only after the first value
                    // was added, so lstX then has one more entry than lstY and the count check
                    // below returns false.
                    string cellY = MSOffice.MSExcel.GetCellValue(row, 2);//第二个数
                    if (string.IsNullOrEmpty(cellY))
                    {
                        break;
                    }
                    else
                    {
                        if (float.TryParse(cellY, out tmpFloat))
                        {
                            lstY.Add(tmpFloat);
                        }
                        else
                        {
                            return rtn;
                        }
                    }

                    row++;
                }

                if (lstX.Count <= 0 || lstY.Count <= 0 || lstX.Count != lstY.Count)
                {
                    return rtn;
                }
            }
            catch (System.Exception)
            {
                return rtn;
            }
            finally
            {
                //退出Excel文档
                MSOffice.MSExcel.Dispose();
            }

            rtn = true;
            return rtn;
        }

        #endregion

        #region 类型列表与计算

        /// <summary>   
        /// 获取传感器类型列表
        /// </summary>
        public List<string> GetSensorTypeList()
        {
            // A new list is built on each call, so a caller can change it without affecting later
            // calls.
            List<string> lstType = new List<string>();
            lstType.Add(CommonDefine.JiaSuDu);
            lstType.Add(CommonDefine.SuDu);
            return lstType;
        }

        /// <summary>   
        /// 获取输出端类型列表
        /// </summary>
        public List<string> GetOutPutTypeList()
        {
            List<string> lstType = new List<string>();
            lstType.Add(CommonDefine.DianHe);
            lstType.Add(CommonDefine.DianYa);
            lstType.Add(CommonDefine.IEPE);
            return lstType;
        }

        /// <summary>   
        /// 获取对应频率下的灵敏度
        /// </summary>
        public float GetSensitivityByFreq(float Freq)
        {
            // Unlike GetSensitivity, this needs an exact float match and returns 0 when none is
            // found: with points at 100 and 200, a query for 150 gives 0 here but the value at 200
            // there.
            float sensitivity = 0;
            foreach (SensitivityData item in GetSensitivityData())
            {
                if (item.GetFreq() == Freq)
                {
                    sensitivity = item.GetSensitivity();
                    break;
                }
            }

            return sensitivity;
        }

        /// <summary>   
        /// 获取对应频率下的相位偏差
        /// </summary>
        public float GetPhaseByFreq(float Freq)
        {
            // The exact-match version of GetPhase, giving 0 when no point has this frequency.
            float phase = 0;
            foreach (PhaseData item in GetPhaseData())
            {
                if (item.GetFreq() == Freq)
                {
                    phase = item.GetPhase();
                    break;
                }
            }

            return phase;
        }

        public float CalSensitive(float calibrateVir, float standardVir, string calibrateUnit,float freq)
        {
            // Scales the calibrated reading by the nearest standard sensitivity at freq and
            // divides by the standard reading; a unit that is not listed leaves the result at 0.
            // With calibrateVir 100, standardVir 50 and a sensitivity of 10, Mv_g or Pc_g gives
            // 20, Mv_m_s2 or Pc_m_s2 gives 1000 / 490 ≈ 2.04, Mv_m_s multiplies that by 2π·freq to
            // about 128 at freq 10, and Mv_mm_s divides by 9800 instead of 9.8, giving about
            // 0.128.
            float result = 0;

            if (calibrateUnit == CommonDefine.Mv_g || calibrateUnit == CommonDefine.Pc_g)
            {
                result = calibrateVir * GetSensitivity(freq) / standardVir;
            }
            else if (calibrateUnit == CommonDefine.Mv_m_s2 || calibrateUnit == CommonDefine.Pc_m_s2)
            {
                result = calibrateVir * GetSensitivity(freq) / (9.8f * standardVir);
            }
            else if (calibrateUnit == CommonDefine.Mv_m_s)
            {
                result = (float)(2 * Math.PI * freq * calibrateVir * GetSensitivity(freq) / (9.8f * standardVir));
            }
            else if (calibrateUnit == CommonDefine.Mv_mm_s)
            {
                result = (float)(2 * Math.PI * freq * calibrateVir * GetSensitivity(freq) / (9800f * standardVir));
            }

            return result;
        }
        #endregion

        #region 保存加载

        /// <summary>   
        /// 保存布局
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            // Identity fields and the flag go in as child values of the given element, under the
            // same names LoadLayOut reads.
            ExtFun.AddChild(element, Xml_Factory, m_Factory);
            ExtFun.AddChild(element, Xml_Model, m_Model);
            ExtFun.AddChild(element, Xml_SensorId, m_SensorId);
            ExtFun.AddChild(element, Xml_SensorType, m_SensorType);
            ExtFun.AddChild(element, Xml_OutPutType, m_OutPutType);
            ExtFun.AddChild(element, Xml_CalibrateTime, m_CalibrateTime);
            ExtFun.AddChild(element, Xml_IsUse, m_IsUse);

            //灵敏度
            if (m_lstSensitivityData.Count > 0)
            {
                // The container is created only when there are points, so an empty table writes
                // nothing and LoadLayOut's null check then leaves that list empty; each point gets
                // its own Item element.
                XmlElement xml_SensitivityData = element.OwnerDocument.CreateElement(Xml_SensitivityData);
                foreach (SensitivityData item in m_lstSensitivityData)
                {
                    XmlElement xml_Data = element.OwnerDocument.CreateElement(SensitivityData.Xml_SensitivityData);
                    item.SaveLayOut(xml_Data);
                    xml_SensitivityData.AppendChild(xml_Data);
                }

                element.AppendChild(xml_SensitivityData);
            }

            //相位差
            if (m_lstPhaseData.Count > 0)
            {
                // Phase points are written the same way, under a PhaseData container.
                XmlElement xml_PhaseData = element.OwnerDocument.CreateElement(Xml_PhaseData);
                foreach (PhaseData item in m_lstPhaseData)
                {
                    XmlElement xml_Data = element.OwnerDocument.CreateElement(PhaseData.Xml_PhaseData);
                    item.SaveLayOut(xml_Data);
                    xml_PhaseData.AppendChild(xml_Data);
                }

                element.AppendChild(xml_PhaseData);
            }
        }

        /// <summary>   
        /// 加载布局
        /// </summary>
        public void LoadLayOut(XmlNode root)
        {
            // Fields are filled in place through ref, from the same element names SaveLayOut
            // writes.
            ExtFun.GetValue(root, Xml_Factory, ref m_Factory);
            ExtFun.GetValue(root, Xml_Model, ref m_Model);
            ExtFun.GetValue(root, Xml_SensorId, ref m_SensorId);
            ExtFun.GetValue(root, Xml_SensorType, ref m_SensorType);
            ExtFun.GetValue(root, Xml_OutPutType, ref m_OutPutType);
            ExtFun.GetValue(root, Xml_CalibrateTime, ref m_CalibrateTime);
            ExtFun.GetValue(root, Xml_IsUse, ref m_IsUse);
            
            //灵敏度
            m_lstSensitivityData.Clear();
            // The table was cleared just above, so a node without this container ends with an
            // empty table; points are added in document order and are not re-sorted.
            XmlNode selectSingleNode = root.SelectSingleNode(Xml_SensitivityData);
            if (selectSingleNode != null)
            {
                XmlNodeList xml_SensitivityData = selectSingleNode.SelectNodes(SensitivityData.Xml_SensitivityData);
                
                for (int i = 0; i < xml_SensitivityData.Count; i++)
                {
                    m_lstSensitivityData.Add(SensitivityData.LoadLayOut(xml_SensitivityData[i]));
                }
            }

            //相位差
            m_lstPhaseData.Clear();
            // The phase table is cleared and filled in the same way.
            selectSingleNode = root.SelectSingleNode(Xml_PhaseData);
            if (selectSingleNode != null)
            {
                XmlNodeList xml_PhaseData = selectSingleNode.SelectNodes(PhaseData.Xml_PhaseData);
                
                for (int i = 0; i < xml_PhaseData.Count; i++)
                {
                    m_lstPhaseData.Add(PhaseData.LoadLayOut(xml_PhaseData[i]));
                }
            }
        }
        #endregion

    }
}
