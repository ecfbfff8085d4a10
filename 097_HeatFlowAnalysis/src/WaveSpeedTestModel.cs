/*
 * Turns a list of run signals into a table of sensor rows sorted by position, derives the speed
 * between neighbouring sensors and fits a polynomial of velocity against position. ResetSignal,
 * also reached through BuildTable, syncs m_WpfSignals with a signal list and sorts it. CalData
 * then fills the per-row results, runs the Calibration fit and calls ShowMultinomiaFormula, which
 * sets m_Expression, m_CalibrationCoiefs and m_Ranks. CalCalibrationRes evaluates the fitted
 * polynomial at m_fL and divides by a term built from m_fGama, m_fR and m_fT0; these values are
 * read from the hardware INI file on construction. SaveResult writes the table, formula,
 * parameters and result to an Excel file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Algorithm;
using ObdeVio;
using System.Linq;
using MSOffice;
using PreviewControl;
using System.IO;

namespace HeatFlowAnalysis
{
    public class WaveSpeedTestModel
    {
        public List<RunSignal> m_lstSignal; 
        public ObservableCollection<WpfSignal> m_WpfSignals; 
        public WpfSignal m_CurrentWpfSignal; 
        public event Action EventCaldata;
        public string m_Expression;
        public Algorithm.Calibration m_Calibration; 
        public float[]  m_Xdata; 
        public float[]  m_Ydata;
        public bool m_bSingleSignal= false; 
        public event Action<bool> EventSingle; 
        public event Action EventReverse; 
        public int m_Rank = 1;
        public float[] m_CalibrationCoiefs;
        public int[] m_Ranks; 
        public float m_fL, m_fGama, m_fR, m_fT0;
        public DataPreview RecorderDataPreview; 
        public HeatFlowParamFileMgr m_HeatFlowParamFileMgr; 

        /// <summary>
        /// float.Parse uses the current culture and throws if a stored value is not a number, so a
        /// bad INI entry stops construction.
        /// </summary>
        public WaveSpeedTestModel()
        {
            m_lstSignal = new List<RunSignal>();
            m_WpfSignals = new ObservableCollection<WpfSignal>();
            m_Calibration = new Calibration();
            var cif = new CommonIniFile(ValteRio.HardWareCfgPath);
            m_fL = float.Parse(cif.ReadString("SystemParameter", "L", "0"));
            m_fGama = float.Parse(cif.ReadString("SystemParameter", "Gama", "0"));
            m_fR = float.Parse(cif.ReadString("SystemParameter", "R", "0"));
            m_fT0 = float.Parse(cif.ReadString("SystemParameter", "T0", "0"));

        }

        /// <summary>
        /// Clears and nulls the collections; methods that read them, such as ResetSignal or
        /// CalData, then throw NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            m_lstSignal.Clear();
            m_lstSignal = null;
            m_WpfSignals.Clear();
            m_WpfSignals = null;
            m_Xdata = null;
            m_Ydata = null; 

        }



        public void BuildTable()
        {
            ResetSignal(m_lstSignal);
        }


        /// <summary>
        /// Keeps rows that already exist for a listed signal, along with their Time and results,
        /// and creates rows only for new signals; rows whose signal is no longer listed are
        /// removed. A signal listed twice gets one row, because the second pass finds the row just
        /// added.
        /// </summary>
        public void ResetSignal(List<RunSignal> lstsignal)
        {
            // Rows to drop are collected first and removed afterwards, since removing from
            // m_WpfSignals while enumerating it would throw.
            var lst = new List<WpfSignal>(); 
            bool isfind = false;
            foreach (var signal in m_WpfSignals)
            {
                isfind = false; 
                foreach (var runsignal in lstsignal)
                {
                    if (runsignal.Signal == signal.m_Signal)
                    {
                        isfind = true; 
                        break; 
                    }
                }
                if (!isfind)
                {
                    lst.Add(signal);
                }
            }

            while (lst.Count>0)
            {
                m_WpfSignals.Remove(lst[0]);
                lst.RemoveAt(0); 
            }

            isfind = false; 
            foreach (var runsignal in lstsignal)
            {
                isfind = false; 
                foreach (var signal in m_WpfSignals)
                {
                    if (signal.m_Signal == runsignal.Signal)
                    {
                        isfind = true; 
                        break; 
                    }
                }
                if (!isfind)
                {
                    int instantindex = 0; 
                    // Only non-continuous signals read at the preview's current instant, while
                    // continuous ones use index 0. RecorderDataPreview must be assigned before
                    // non-continuous signals arrive, and m_HeatFlowParamFileMgr before any new
                    // signal arrives.
                    if (!runsignal.Signal.IsContinueSampleMode())
                    {
                       instantindex= RecorderDataPreview.GetIntantIndex();
                    }
                    MSOffice.MeasureTempChanInfo meachaninfo = m_HeatFlowParamFileMgr.FindChannelInfo(runsignal.SignalInfo.RunSerialNumber, runsignal.Signal); 

                    // A channel with no parameter entry gets position 0, so it sorts before any
                    // positive position.
                    float position = 0; 
                    if (meachaninfo != null)
                    {
                        position = meachaninfo.CoordinateX;
                    }

                    var tempsignal = new WpfSignal(runsignal.Signal, instantindex, position); 
                    m_WpfSignals.Add(tempsignal);

                }
            }

            SortSignal(); 
        }


        /// <summary>
        /// Sorts a copy and refills the collection, since ObservableCollection has no sort of its
        /// own; each Add raises a change notification to bound views.
        /// </summary>
        public void SortSignal()
        {
            var fff = m_WpfSignals.ToList();  
            fff.Sort(SortWpfSignal);
            m_WpfSignals.Clear();
            fff.ForEach(F=>m_WpfSignals.Add(F));

        }

        /// <summary>
        /// Orders ascending by Positon, then signal type, channel group, machine, machine channel,
        /// cell and data index, and returns 0 only when all of these are equal. For positions 1.5
        /// and 2.0 it returns -1, so the 1.5 row comes first.
        /// </summary>
        int SortWpfSignal(WpfSignal signal1, WpfSignal signal2)
        {
            Signal tempsignal1 = signal1.m_Signal;
            Signal tempsignal2 = signal2.m_Signal;
            if (signal1.Positon > signal2.Positon)
            {
                return 1;
            }
            else if (signal1.Positon == signal2.Positon)
            {
                if (tempsignal1.GetSignalType() > tempsignal2.GetSignalType())
                {
                    return 1;
                }
                if (tempsignal1.GetSignalType() == tempsignal2.GetSignalType())
                {
                    if (tempsignal1.GetChannelGroupID() > tempsignal2.GetChannelGroupID())
                    {
                        return 1;
                    }
                    if (tempsignal1.GetChannelGroupID() == tempsignal2.GetChannelGroupID())
                    {
                        if (tempsignal1.GetMachineID() > tempsignal2.GetMachineID())
                        {
                            return 1;
                        }
                        if (tempsignal1.GetMachineID() == tempsignal2.GetMachineID())
                        {
                            if (tempsignal1.GetMacChnID() > tempsignal2.GetMacChnID())
                            {
                                return 1;
                            }
                            if (tempsignal1.GetMacChnID() == tempsignal2.GetMacChnID())
                            {
                                if (tempsignal1.GetMacCellID() > tempsignal2.GetMacCellID())
                                {
                                    return 1;
                                }
                                if (tempsignal1.GetMacCellID() < tempsignal2.GetMacCellID())
                                {
                                    return -1;
                                }
                                if (tempsignal1.GetDataIndex() > tempsignal2.GetDataIndex())
                                {
                                    return 1;
                                }
                                if (tempsignal1.GetDataIndex() == tempsignal2.GetDataIndex())
                                {
                                    return 0;
                                }
                                return -1;
                            }
                            return -1;
                        }
                        return -1;
                    }
                    return -1;
                }
                return -1;
            }
            return -1;
        }

        ///计算数据
        public void CalData()
        {
            // With fewer than two rows there is no pair to compare, so earlier results, arrays and
            // the formula stay as they were.
            if (m_WpfSignals.Count < 2)
            {
                return;
            } 
     
            // The first row has no predecessor, so its strings show a dash while its numeric
            // fields are not touched.
            m_WpfSignals[0].StrDeltaTime = "-";
            m_WpfSignals[0].StrVelocity = "-";
            m_WpfSignals[0].StrMiddlePosition = "-"; 
          

            m_Xdata = new float[m_WpfSignals.Count - 1];
            m_Ydata = new float[m_WpfSignals.Count - 1];
            // Each row is paired with the one before it in sorted order: positions 0 and 10 with
            // times 2 and 4 give DeltaTime 2, MiddlePosition 5 and Velocity 5. Equal times give an
            // infinite or NaN velocity, as float division does not throw.
            for (int i = 1; i < m_WpfSignals.Count; i++)
            {
                var currentsignal = m_WpfSignals[i];
                var prevsignal = m_WpfSignals[i - 1];

                currentsignal.DeltaTime = currentsignal.Time - prevsignal.Time;
                currentsignal.MiddlePosition = (currentsignal.Positon + prevsignal.Positon) / 2;
                currentsignal.Velocity = (currentsignal.Positon - prevsignal.Positon) / (currentsignal.Time - prevsignal.Time);
                // Row i supplies fit point i - 1, so the arrays hold Count - 1 points of velocity
                // against middle position.
                m_Xdata[i - 1] = currentsignal.MiddlePosition;
                m_Ydata[i - 1] = currentsignal.Velocity;

            }
            // The fit's coefficients are read back from m_Calibration.m_fCoefficient by
            // ShowMultinomiaFormula, so that call must come after this one.
            m_Calibration.SetParam(0, 1); 
            m_Calibration.CalCalibrationInfo(1,m_Rank, m_WpfSignals.Count-1, m_Xdata, m_Ydata);
            ShowMultinomiaFormula();

            // Raised only after the row results, m_Expression and the coefficient arrays are up to
            // date, so a handler can read them.
            if (EventCaldata!=null)
            {
                EventCaldata();  
            }
        }

        /// <summary>
        /// Builds the formula line from highest to lowest power, labelling each term a with
        /// SubSuper.GetSub text for its power and, above power 1, adding the power from GetSuper. A
        /// second line then lists each label with its coefficient. terms[j] holds the label for
        /// power m_Rank - j, and the second loop relies on this.
        /// </summary>
        public void ShowMultinomiaFormula()
        {
           List<string> terms= new List<string>();
           var sb = new System.Text.StringBuilder("y="); 
           string str = null;
           for (var i = m_Rank; i >= 0; i--)
           {
               
               if (i == 0)
               {
                    str =string.Format("a{0}",SubSuper.GetSub(i));
                    sb.Append(str); 
               }
               else
               {
                   if (i == 1)
                   {
                       str =string.Format("a{0}",SubSuper.GetSub(i));
                       sb.Append(str);
                       sb.Append('x'); 
                   }
                   else
                   {
                       str = string.Format("a{0}", SubSuper.GetSub(i));
                       sb.Append(str);
                       sb.Append('x');
                       sb.Append(SubSuper.GetSuper(i));


                   }
                   sb.Append(" + "); 

               }
               terms.Add(str); 

           }

           // m_CalibrationCoiefs[i] and m_Ranks[i] pair m_fCoefficient[k] with power k, where k =
           // m_Rank - i. For m_Rank 2, index 0 holds the coefficient of power 0 and index 2 that
           // of power 2. CalCalibrationRes relies only on this pairing.
           m_CalibrationCoiefs = new float[m_Rank + 1];
           m_Ranks = new int[m_Rank + 1];  
           sb.Append('\n'); 

            for (var i = m_Rank; i >= 0; i--)
            {
                    m_CalibrationCoiefs[i] = m_Calibration.m_fCoefficient[m_Rank-i]; 
                    m_Ranks[i] = m_Rank - i; 
                     
                // terms[m_Rank - i] is the label for power i, so each label is shown with
                // m_fCoefficient[i], the coefficient paired with power i above.
                sb.Append(string.Format("{0}={1}", terms[m_Rank-i], m_Calibration.m_fCoefficient[i]));
                sb.Append(' '); 
                
            }
           m_Expression = sb.ToString();  


        }

        /// <summary>
        /// Stores the choice before notifying, so handlers see the new m_bSingleSignal.
        /// </summary>
        public void SingleSignal(bool isChecked)
        {
            m_bSingleSignal = isChecked; 
            if (EventSingle!=null)
            {
                EventSingle(isChecked); 
            }

        }

        public void ReverseSignal()
        {

            if (EventReverse!=null)
            {
                EventReverse(); 
            }

        }


        /// <summary>
        /// 校准结果计算
        /// </summary>
        /// <returns></returns>
        public float CalCalibrationRes()
        {
            // Returns 0 when no fit exists yet, that is when m_Ranks is null or the expression is
            // empty; in that case the INI file is not written.
            float result = 0; 
            if (m_Ranks == null||string.IsNullOrEmpty(m_Expression))
            {
                return result; 
            }
            // The parameters are saved before the calculation, so they are kept even when the
            // result below comes out as 0.
            CommonIniFile cif = new CommonIniFile(ValteRio.HardWareCfgPath);
            cif.WriteString("SystemParameter", "L", m_fL.ToString());
            cif.WriteString("SystemParameter", "Gama", m_fGama.ToString());
            cif.WriteString("SystemParameter", "R", m_fR.ToString());
            cif.WriteString("SystemParameter", "T0", m_fT0.ToString());
         
            float temp = 0;
            // Evaluates the fitted polynomial at L: with coefficient 1 for power 0, coefficient 2
            // for power 1 and L = 3, temp is 1 + 2·3 = 7.
            for (int i = 0; i < m_Ranks.Length; i++)
            {
               temp+=m_CalibrationCoiefs[i] * (float) Math.Pow(m_fL, m_Ranks[i]);

            }

            // T0 is shifted by 273.15 before the square root. A negative product gives NaN rather
            // than 0, so the zero check below does not return early and NaN flows through to the
            // result.
            float temp2 =(float) Math.Sqrt(m_fGama * m_fR * (m_fT0 + 273.15));

            if (temp2 ==0)
            {
                return result; 
            }
            // Rounded to four decimal places; for example, 7 / 2 gives 3.5.
            result =(float) Math.Round(temp / temp2, 4); 



            return result; 
        }

        /// <summary>
        /// Returns false for an empty name, a name without a backslash or any exception, including
        /// the one a null name causes. An existing file at that path is deleted before the name is
        /// checked.
        /// </summary>
        public bool SaveResult(string fileName)
        {
            try
            {
                if (System.IO.File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                if (fileName == "" || !fileName.Contains("\\"))
                {
                    return false;
                }

                MSExcel.Create(false); 

                // Row 1 holds six localized column headers, matching the six values written for
                // each signal below.
                MSExcel.SetCellValue(1, 1, MultiLanguage.GetText(52385));
                MSExcel.SetCellValue(1, 2, MultiLanguage.GetText(52386));
                MSExcel.SetCellValue(1, 3, MultiLanguage.GetText(52387));
                MSExcel.SetCellValue(1, 4, MultiLanguage.GetText(52388));
                MSExcel.SetCellValue(1, 5, MultiLanguage.GetText(52389));
                MSExcel.SetCellValue(1, 6, MultiLanguage.GetText(52390));
               


                // Signal rows start at row 2 in the current sorted order, and the first row's last
                // three columns show the dash text.
                int i = 2; 
                foreach (var wpfsignal in m_WpfSignals)
                {
                    MSExcel.SetCellValue(i, 1, wpfsignal.SignalName);
                    MSExcel.SetCellValue(i, 2, wpfsignal.Positon.ToString());
                    MSExcel.SetCellValue(i, 3, wpfsignal.Time.ToString());
                    MSExcel.SetCellValue(i, 4, wpfsignal.StrDeltaTime);
                    MSExcel.SetCellValue(i, 5, wpfsignal.StrVelocity);
                    MSExcel.SetCellValue(i, 6, wpfsignal.StrMiddlePosition);
                    i++; 

                }

                // One blank row is left before the formula text.
                i++; 
                MSExcel.SetRangeValue(i, 1, 2, 6, m_Expression);

                i = i + 2; 
                MSExcel.SetCellValue(i, 1, MultiLanguage.GetText(52408)); 
                MSExcel.SetCellValue(i, 2, m_fL.ToString());
                MSExcel.SetCellValue(i,4, MultiLanguage.GetText(52409)); 
                MSExcel.SetCellValue(i, 5, m_fGama.ToString()); 
                i = i + 1;

                MSExcel.SetCellValue(i, 1, MultiLanguage.GetText(52410));
                MSExcel.SetCellValue(i, 2, m_fR.ToString());
                MSExcel.SetCellValue(i,4, MultiLanguage.GetText(52411)); 
                MSExcel.SetCellValue(i, 5, m_fT0.ToString());
                i = i + 1;

                MSExcel.SetCellValue(i, 1, MultiLanguage.GetText(52412)); 
                // This call also writes the four parameters back to the INI file when a fit
                // exists.
                MSExcel.SetCellValue(i, 2, CalCalibrationRes().ToString()); 

                MSExcel.Format();
                MSExcel.Save(fileName, false);
                MSExcel.Close();
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Runs on both success and failure, so Excel is closed even when a write throws.
                MSExcel.Close(); 
            }




        }

 




    }
}
