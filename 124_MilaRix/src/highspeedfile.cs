/*
 * Finds the high-speed run files named by the sample events and, for each one, builds a data file
 * holding the header of its considered signals and a time file holding the run's start time. The
 * run list comes from GetHighSpeedRunFilePath, which every other step calls again. Each run is
 * opened through the project and later passed to CloseRun, which closes it only when the flag from
 * the open call is false. Progress per file is added to a PercentItem and reported through
 * CalPercentAndFireShowTip. After a loop breaks on m_IsCancle, its finish event still fires.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Algorithm;
using System.IO;

namespace MilaRix
{
	class HighSpeedFile : IValrolorFile
	{
		const string HighSpeedFolderName = "FastData";
		string m_RunDir;
		IProject m_Project;
		public HighSpeedFile(string rootPath, string runDir, IProject iProject)
            : base(rootPath)
		{
			this.m_RunDir = runDir;
			this.m_Project = iProject;
        }

		public override ValrolorFileType ValrolorFileType
		{
			get { return ValrolorFileType.FastData; }
		}

		protected override string GetDataPath(string rootPath)
		{
			return Path.Combine(rootPath, FastFolderName);
		}

		protected override int GetPairCount(int eventType)
		{
			// Only event types 15 and 26 report a count of 2; every other type reports 0.
			if (eventType == 15 || eventType == 26)
			{
				return 2;
			}
			return 0;
		}

		public override int GetDealFileCount()
		{
			return GetHighSpeedRunFilePath().Count;
		}

		public List<string> GetHighSpeedRunFilePath()
		{
			List<string> lstFolderNo = new List<string>();
			// Collects each distinct, non-empty event string from start events in first-seen
			// order; these strings name the run folders.
			foreach (SampleEvent sampleEvent in this.m_lstSampleEvent)
			{
				if (sampleEvent.m_bStart)
				{
					string strEvent = sampleEvent.m_strEvent;
					if (!string.IsNullOrEmpty(strEvent) && !lstFolderNo.Contains(strEvent))
					{
						lstFolderNo.Add(strEvent);
					}
				}
			}
			List<string> lstFile = new List<string>();
			foreach (string strFolderNo in lstFolderNo)
			{
				// Example: event "7" gives runDir/FastData/7/7 followed by RunSuffix.
				string filePath = Path.Combine(m_RunDir,HighSpeedFolderName, strFolderNo, strFolderNo + RunSuffix);
				lstFile.Add(filePath);
			}
			return lstFile;
		}

		protected override Dictionary<float, long> GetDicSampleFreqAndDataCount(List<Signal> lstSignal, List<SampleEvent> lstSampleEvent)
		{
			Dictionary<float, long> dicSampleFreqAndDataCount = new Dictionary<float, long>();
			// When several signals share a sampling frequency, only the count of the first one is
			// kept.
			foreach (Signal signal in lstSignal)
			{
				float freq = signal.GetSampleFreq();
				if (!dicSampleFreqAndDataCount.ContainsKey(freq))
				{
					dicSampleFreqAndDataCount.Add(freq, signal.GetTotalDataCount());
					continue;
				}
			}

			return dicSampleFreqAndDataCount;
		}

		public string GetRunPath(string dataFilePath)
		{
			//根据数据文件路径得到 runPath
			List<string> lstRunPath = GetHighSpeedRunFilePath();
			if (lstRunPath.Count == 0)
			{
				return "";
			}
			string runPath = "";
			foreach (string highSpeedRunFile in lstRunPath)
			{
				// Matches by exact string comparison against the data file path each run maps to;
				// when no run matches, the result stays "".
				string filePath = GetFilePath(highSpeedRunFile);
				if (filePath == dataFilePath)
				{
					runPath = highSpeedRunFile;
					break;
				}
			}
			return runPath;
		}

		string GetFilePath(string highSpeedRunFilePath)
		{
			string fileName = Path.GetFileNameWithoutExtension(highSpeedRunFilePath);
			string filePath = Path.Combine(m_DataPath, fileName + FileSuffix);
			return filePath;
		}

		public override void CraeteDataFileHeader(List<Signal> lstSignal, ref PercentItem wpfPercent)
		{
			List<string> lstRunPath = GetHighSpeedRunFilePath();
			if (lstRunPath.Count == 0)
			{
				return;
			}
			foreach (string runPath in lstRunPath)
			{
				// Cancellation is checked before the progress entry is added, so the file where
				// the loop stops gets no entry.
				if (m_IsCancle)
				{
					break;
				}
				string filePath = GetFilePath(runPath);
				FileTipInfo info = new FileTipInfo(Path.GetFileName(filePath), 0);
				wpfPercent.m_DataFileTipInfo.m_lstFileTipInfo.Add(info);

				// An existing data file is taken as done and is not rebuilt.
				if (System.IO.File.Exists(filePath))
				{
					info.m_Percent = 100;
					CalPercentAndFireShowTip(wpfPercent);
					continue;
				}
				bool isOpen;
				IRun iRun = m_Project.OpenRunWithoutAddToProject(runPath, out isOpen);
				// A run that cannot be opened is skipped, and its progress entry is left at 0.
				if (iRun == null)
				{
					continue;
				}
				List<Signal> lstChangeSignal = ValrolorFileCreater.GetConsiderSignal(iRun);
				if (lstChangeSignal.Count == 0)
				{
					CloseRun(isOpen, iRun);
					continue;
				}
				string path = Path.GetDirectoryName(filePath);
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				// Only the header is written here, and the stream is closed at once; AddSignalData
				// writes signal data into such a file at a given offset.
				FileStream dataFileStream = CreateDataFileStream(filePath, null, lstChangeSignal);
				dataFileStream.Close();
				dataFileStream.Dispose();
				CloseRun(isOpen, iRun);
				info.m_Percent = 100;
				CalPercentAndFireShowTip(wpfPercent);
			}
			FireDataFileFinishEvent();
		}

		public override void AddSignalData(bool isExist, Signal clickSignal, string filePath, long dataOffset)
		{
			if (!File.Exists(filePath))
			{
				return;
			}
			bool bIsRunLoad = false;
			// For a signal not already present whose type is BENDING or MACHTEMP, the
			// recalculation flag is set while writing and reset in the finally block.
			if (!isExist)
			{
				if (clickSignal.GetSignalType() == (int)AlgorithmEnumer.SIGTYP.BENDING || clickSignal.GetSignalType() == (int)AlgorithmEnumer.SIGTYP.MACHTEMP)
				{
					bIsRunLoad = true;
				}
			}
			if (bIsRunLoad)
			{
				clickSignal.SetIsReCalData(true);
			}
			FileStream dataFileStream = IValrolorFile.OpenFile(filePath);
			if (dataFileStream == null)
			{
				return;
			}
			// Writes the whole range, samples 0 to count - 1, starting dataOffset bytes from the
			// start of the file.
			dataFileStream.Seek(dataOffset, SeekOrigin.Begin);
			try
			{
				WriteAreaData(clickSignal, dataFileStream, 0, clickSignal.GetTotalDataCount() - 1);
			}
			finally
			{
				IValrolorFile.DisposeFileStream(dataFileStream);
				if (bIsRunLoad)
				{
					clickSignal.SetIsReCalData(false);
				}
			}
		}

		public static void CloseRun(bool isExist, IRun iRun)
		{
			// Closes the run only when the flag returned by OpenRunWithoutAddToProject is false.
			if (!isExist && iRun != null)
			{
				iRun.CloseRun();
			}
		}

		public override void CreateTimeFile(List<TimeValue> lstTimeValue, ref PercentItem wpfPercent)
		{
			List<string> lstRunPath = GetHighSpeedRunFilePath();
			if (lstRunPath.Count == 0)
			{
				FireTimeFileFinishEvent();
				return;
			}
			foreach (string strFolderName in lstRunPath)
			{
				string strRunFileName = Path.GetFileNameWithoutExtension(strFolderName);
				string strTimeFile = Path.Combine(m_DataPath, strRunFileName + TimeFileSuffix);
				// The entry is created already at 100 percent, so progress counts a file as done
				// as soon as it is listed.
				FileTipInfo info = new FileTipInfo(Path.GetFileName(strTimeFile), 100);
				wpfPercent.m_TimeFileTipInfo.m_lstFileTipInfo.Add(info);
				// An existing time file is counted before m_IsCancle is checked.
				if (System.IO.File.Exists(strTimeFile))
				{
					CalPercentAndFireShowTip(wpfPercent);
					continue;
				}
				if (m_IsCancle)
				{
					break;
				}
				string path = Path.GetDirectoryName(strTimeFile);
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				bool isOpen;
				IRun iRun = m_Project.OpenRunWithoutAddToProject(strFolderName, out isOpen);
				if (iRun != null)
				{
					FileStream fileTimeStream = null;
					try
					{
						fileTimeStream = IValrolorFile.CreateTimeFile(strTimeFile);
						// The start time is stored as DateTime.ToBinary, and BitConverter writes
						// its 8 bytes in the machine's byte order.
						long dateTimeLong = iRun.GetStartSampleTime(0).ToBinary();
						byte[] dateTimeBytes = BitConverter.GetBytes(dateTimeLong);
						fileTimeStream.Write(dateTimeBytes, 0, dateTimeBytes.Length);
					}
					catch
					{
						// On any failure the partial time file is closed and deleted. Errors from
						// the delete are ignored, so the loop goes on with the next run.
						IValrolorFile.DisposeFileStream(fileTimeStream);
						fileTimeStream = null;
						try
						{
							if (System.IO.File.Exists(strTimeFile))
							{
								System.IO.File.Delete(strTimeFile);
							}
						}
						catch
						{
						}
					}
					finally
					{
						IValrolorFile.DisposeFileStream(fileTimeStream);
					}
					CloseRun(isOpen, iRun);
					CalPercentAndFireShowTip(wpfPercent);
				}
			}
			FireTimeFileFinishEvent();
		}
	}
}
