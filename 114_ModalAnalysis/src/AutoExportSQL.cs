/*
 * Runs an automatic modal analysis on a set of signals and stores every mode it identifies in the
 * signal database. ExportDataToSQL first makes sure the project's Model folder exists. It then
 * runs the analysis in the order Initialize, Check, Process and afterwards extracts FFT parameters
 * from each resulting data file. Finally it frees the tunnel data and saves each mode's frequency,
 * damping ratio and shape. The opened project's run models are released whether or not the
 * analysis succeeds, and a failure is logged, shown in a warning box and ends the export.
 */
using Algorithm;
using ZalneBex;
using TalveDor;
using ObdeVio;
using FenbeVel;
using ModalAnalysis.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ModalAnalysis
{
    public class AutoExportSQL
    {
        public void ExportDataToSQL(IList<Signal> signals, DateTime time)
        {
            MAGlobal.ST.ProjectPath = MAGlobal.ST.CurProject.GetProjectDir();
            // The Model folder name is appended with no separator, so the project directory string
            // must already end with one for the folder to land inside it.
            var projDir = MAGlobal.ST.ProjectPath + @"Model\";
            if (!Directory.Exists(projDir))
                Directory.CreateDirectory(projDir);

            IAutoDataAnalysis analysis = new AutoDataAnalysis();
            List<DataFileInfo> dataFilePaths = null;
            try
            {
                // The three calls must run in this order. An exception at any step leaves
                // dataFilePaths null, because the return value of Process is never assigned.
                analysis.Initialize(signals);

                analysis.Check();

                dataFilePaths = analysis.Process();
            }
            catch (AutoAnalysisException e)
            {
                // An AutoAnalysisException shows only its Description, while any other exception
                // shows its message with the stack trace appended.
                ObdeVio.Utility.WriteLog(e.Description, ObdeVio.Utility.LogLevel.Error);
                ShowMessageBox(e.Description);
                return;
            }
            catch (Exception e)
            {
                string info = e.Message + e.StackTrace;
                ObdeVio.Utility.WriteLog(info, ObdeVio.Utility.LogLevel.Error);
                ShowMessageBox(info);
                return;
            }
            finally
            {
                // The finally block runs even on the early returns in the catch blocks, so the
                // project's run models are cleared after every attempt.
                ReleaseModels();
            }

            // A null or empty result is only written to the log; no message box is shown.
            if (dataFilePaths == null || dataFilePaths.Count == 0)
            {
                ObdeVio.Utility.WriteLog(string.Format("{0} - DataFileInfo Invalid", MultiLanguage.GetText(19953)), ObdeVio.Utility.LogLevel.Error);
                return;
            }

            // resultId stays index-aligned with dataFilePaths, and entry i is null wherever
            // Execute returned null for file i.
            var resultId = new ModelParamFileInfo[dataFilePaths.Count];
            //FFTParameters
            for (int i = 0; i < dataFilePaths.Count; i++)
            {
                ModelParamFileInfo testResult = FFTParametersForUILess.Instance.Execute(time, dataFilePaths[i], i);
                resultId[i] = testResult;
                // Text 273 is logged for a null result and text 272 otherwise.
                ObdeVio.Utility.WriteLog(string.Format("{0} - Execute {1}", MultiLanguage.GetText(19953), testResult == null ? MultiLanguage.GetText(273) : MultiLanguage.GetText(272)), ObdeVio.Utility.LogLevel.Info);
            }

            // Tunnel data is dropped only after every data file has been passed to Execute.
            ReleaseTunnel(dataFilePaths);

            if (resultId != null && 0 < resultId.Length)
            {
                foreach (ModelParamFileInfo param in resultId)
                {
                    if (param != null && param.Params != null && param.Params.Count != 0)
                    {
                        for (int i = 0; i < param.Params.Count; i++)
                        {
                            List<ModeVibrData> data = ConvertToViData(param, i);
                            // The model number is stored one lower, so Model 1 is saved as 0. The
                            // direction code comes from the first point of the converted shape.
                            SignalDbHelper.SaveModeData(time, (float)param.Params[i].Frequency, (float)param.Params[i].DampingRatio, data, ConvertDir(data), param.Params[i].Model - 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the shape points for the mode at position index, passing the key count from
        /// GetKeys to GetScfcData. It returns an empty list when there is no data.
        /// </summary>
        private List<ModeVibrData> ConvertToViData(ModelParamFileInfo file, int index)
        {
            var data = new List<ModeVibrData>();
            var keys = ParamFile.GetKeys(file);
            var scfc = ParamFile.GetScfcData(file, keys.Count, index);
            if (scfc == null || 0 >= scfc.Count)
                return data;
            ModeVibrData temp;
            foreach (var item in scfc)
            {
                temp = new ModeVibrData();
                temp.Direct = item.Direction;
                temp.fltMag = (float)item.ScfcMag;
                temp.fltPhase = (float)item.ScfcPhase;
                temp.PointId = item.TestNumber; 
                data.Add(temp);
            }

            return data;
        }

        /// <summary>
        /// Maps the first character of the first point's direction to 0, 1 or 2: X or R gives 0, Y
        /// or Θ gives 1, and Z, φ or Φ gives 2. Anything else, or an empty list, gives 0, so "-Y"
        /// yields 0 because only "-" is inspected.
        /// </summary>
        private int ConvertDir(List<ModeVibrData> data)
        {
            int intDir = 0;
            if (data == null || data.Count == 0)
                return intDir;
            string dir = data[0].Direct.ToUpper();
            dir = dir.Substring(0, 1).ToUpper();
            if (dir.Contains("X") || dir.Contains("R"))
                intDir = 0;
            else if (dir.Contains("Y") || dir.Contains("Θ"))
                intDir = 1;
            else if (dir.Contains("Z") || dir.Contains("φ") || dir.Contains("Φ"))
                intDir = 2;
            return intDir;
        }

        /// <summary>
        /// Unlinks runs, machines and tunnels from one another, clears their lists and finally sets
        /// RunModels to null. A machine with no tunnels keeps its ParentRun.
        /// </summary>
        private void ReleaseModels()
        {
            if (MAGlobal.ST.OpenedPrjModel.RunModels == null || MAGlobal.ST.OpenedPrjModel.RunModels.Count == 0)
                return;
            foreach (RunModel run in MAGlobal.ST.OpenedPrjModel.RunModels)
            {
                if (run != null && run.Machines != null)
                {
                    run.ParentProject = null;
                    foreach (var mac in run.Machines)
                    {
                        if (mac.Tunnels != null && 0 < mac.Tunnels.Count)
                        {
                            foreach (var ta in mac.Tunnels)
                            {
                                if (ta != null)
                                {
                                    ta.TargetSignal = null;
                                    ta.ParentMac = null;
                                }
                            }
                            mac.Tunnels.Clear();
                            mac.ParentRun = null;
                        }
                    }
                    run.TargetRun = null;
                    run.Machines.Clear();
                }
            }
            MAGlobal.ST.OpenedPrjModel.RunModels.Clear();
            MAGlobal.ST.OpenedPrjModel.RunModels = null;
        }

        /// <summary>
        /// Only each tunnel's Data is cleared; the tunnels remain in place. Null entries are
        /// skipped, but the list itself must not be null.
        /// </summary>
        private void ReleaseTunnel(List<DataFileInfo> datafiles)
        {
            foreach (var data in datafiles)
            {
                if (data != null && data.Tunnels != null && 0 < data.Tunnels.Count)
                    foreach (var tunnel in data.Tunnels)
                    {
                        tunnel.Data = null;
                    }
            }
        }
         
        private void ShowMessageBox(string message)
        {
            DHMsgBox.Show(message, DHMsgBoxIcon.Warning, null, true, 4);
        }
    }
}
