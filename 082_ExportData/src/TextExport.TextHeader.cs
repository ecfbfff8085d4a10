/*
 * Writes the top of a text export file: it deletes any existing file, opens a writer, and writes
 * the optional trigger marker, sample date and rate lines. It then writes a column-title row and a
 * description row, and ends with rows of blank, fixed-width statistic slots. BuildTextHeader
 * drives this sequence and uses GetTimeHeader and GetSignalHeader for the title cells. For
 * statistics it calls WriteListStatText when every signal goes into one file and the export is not
 * peak/valley, and WriteStatText otherwise. The byte offsets of the blank slots are returned to
 * the caller through StatPosition objects. OutputGPSTime writes per-machine GPS column labels.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Algorithm;
using ObdeVio;
using ExportDataPlugin;

namespace ExportData
{
	public partial class TextExport : DataExport
	{
		/// <summary>
		/// 输出统计结果的列表
		/// </summary>
		private StatPosition[] WriteListStatText(StreamWriter sw)
		{
			// One StatPosition per signal in m_Signals; with no signals the array is empty and
			// each selected row holds only its label.
			int fileCount = m_Signals.Count;
			StatPosition[] sp = new StatPosition[fileCount];
			for (int j = 0; j < fileCount; j++)
				sp[j] = new StatPosition();

			//最大值
			if (m_ExportParam.IsSaveMaxValue)
			{
				// In vertical layout with marks saved, an empty leading cell keeps the label under
				// the same column as the other rows, because the title row starts with a mark
				// cell.
				if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
					sw.Write(m_Fmt, "");
				sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(626));
				for (int j = 0; j < fileCount; j++)
				{
					// Flushing pushes buffered characters into the stream so BaseStream.Position
					// counts everything written so far; without it the recorded offset would point
					// before the slot.
					sw.Flush();
					sp[j].PositionOfMaxValue = sw.BaseStream.Position;
					// "{0,-50}" pads the empty string to 50 spaces, so each slot is a fixed
					// 50-character blank field followed by the separator.
					sw.Write("{0,-50}" + m_Separator, "");
				}
				sw.WriteLine();
			}

			//最小值
			if (m_ExportParam.IsSaveMinValue)
			{
				if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
					sw.Write(m_Fmt, "");
				sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(625));
				for (int j = 0; j < fileCount; j++)
				{
					sw.Flush();
					sp[j].PositionOfMinValue = sw.BaseStream.Position;
					sw.Write("{0,-50}" + m_Separator, "");
				}
				sw.WriteLine();
			}

			//平均值
			if (m_ExportParam.IsSavePingJun)
			{
				if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
					sw.Write(m_Fmt, "");
				sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4081));
				for (int j = 0; j < fileCount; j++)
				{
					sw.Flush();
					sp[j].PositionOfPingJunValue = sw.BaseStream.Position;
					sw.Write("{0,-50}" + m_Separator, "");
				}
				sw.WriteLine();
			}

			// 标准值
			if (m_ExportParam.IsSaveBiaoZhun)
			{
				if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
					sw.Write(m_Fmt, "");
				sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4082));
				for (int j = 0; j < fileCount; j++)
				{
					sw.Flush();
					sp[j].PositionOfBiaoZhunValue = sw.BaseStream.Position;
					sw.Write("{0,-50}" + m_Separator, "");
				}
				sw.WriteLine();
			}

			//方均根
			if (m_ExportParam.IsSaveJunFang)
			{
				if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
					sw.Write(m_Fmt, "");
				sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(10404));
				for (int j = 0; j < fileCount; j++)
				{
					sw.Flush();
					sp[j].PositionOfJunFangValue = sw.BaseStream.Position;
					sw.Write("{0,-50}" + m_Separator, "");
				}
				sw.WriteLine();
			}

			//峰峰值
			if (m_ExportParam.IsSaveFengFeng)
			{
				if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
					sw.Write(m_Fmt, "");
				sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4083));
				for (int j = 0; j < fileCount; j++)
				{
					sw.Flush();
					sp[j].PositionOfFengFengValue = sw.BaseStream.Position;
					sw.Write("{0,-50}" + m_Separator, "");
				}
				sw.WriteLine();
			}

			// 偏度
			if (m_ExportParam.IsSavePianDu)
			{
				if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
					sw.Write(m_Fmt, "");
				sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4084));
				for (int j = 0; j < fileCount; j++)
				{
					sw.Flush();
					sp[j].PositionOfPianDuValue = sw.BaseStream.Position;
					sw.Write("{0,-50}" + m_Separator, "");
				}
				sw.WriteLine();
			}

			// 峰度
			if (m_ExportParam.IsSaveFengDu)
			{
				if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
					sw.Write(m_Fmt, "");
				sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4085));
				for (int j = 0; j < fileCount; j++)
				{
					sw.Flush();
					sp[j].PositionOfFengDuValue = sw.BaseStream.Position;
					sw.Write("{0,-50}" + m_Separator, "");
				}
				sw.WriteLine();
			}
			// Fields for statistics that were not selected keep the values set by the StatPosition
			// constructor.
			return sp;
		}

		/// <summary>
		/// 组织头部时间
		/// </summary>
		protected string GetTimeHeader(Signal signal, int nInstantIndex)
		{
			string sRst = "";
			// The order of the checks sets precedence: a block-serial signal gets its X unit in
			// brackets, for example "[Hz]", even when relative or GPS time is selected.
			if (signal.IsBlcokSerial())
			{
				sRst = "[" + signal.GetXUnit() + "]";
			}
			else if (m_ExportParam.IsRelativeTime)
			{
				sRst = ObdeVio.MultiLanguage.GetText(4037);
			}
			else if (m_ExportParam.m_IsHorizionExport)
			{
				// Horizontal layout fills the time template with an empty string, so no date
				// appears.
				sRst = string.Format(ObdeVio.MultiLanguage.GetText(4039), "");
			}
			else if (m_ExportParam.IsGPSTime)
			{
				sRst = ObdeVio.MultiLanguage.GetText(4105);
			}
			else
			{
				// The start sample time is a DateTime binary value, decoded and shown to the
				// second.
				DateTime curTime = DateTime.FromBinary(signal.GetStartSampleTime(nInstantIndex));
				sRst = string.Format(ObdeVio.MultiLanguage.GetText(4039), curTime.ToString("yyyy-MM-dd HH:mm:ss"));
			}
			return sRst;
		}

		/// <summary>
		/// 组织通道头部
		/// </summary>
		protected string GetSignalHeader(Signal signal)
		{
			// For example, name "Ch1" and unit "V" give "Ch1 [V]".
			return string.Format("{0} [{1}]", signal.GetName(), signal.GetUnit());
		}

		/// <summary>
		/// 建立文本文件头，文本格式
		/// </summary>
		private StreamWriter BuildTextHeader(string fn, Signal signal, int nInstantIndex, bool isPeakVally, out StatPosition[] lstStatPosition)
		{
			if (File.Exists(fn))
				File.Delete(fn);

			ObdeVio.CommonIniFile commonIni = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
			// A value of 1 in the hardware configuration makes the file start with a "TOP" line
			// and a blank line.
			bool bIsExtraTrig = commonIni.ReadInt("SystemParameter", "IsSingleExtraTrig", 0) == 1;

			StreamWriter sw = null;
			bool isHeader = false;

			// Exports with channel numbers are written as UTF-8; otherwise Encoding.Default is
			// used.
			if (m_ExportParam.IsSaveChannelNumber)
				sw = new StreamWriter(fn, false, Encoding.UTF8);
			else
				sw = new StreamWriter(fn, false, Encoding.Default);

			if (bIsExtraTrig)
			{
				sw.WriteLine("TOP");
				sw.WriteLine("");
			}

			DateTime trigTime = DateTime.FromBinary(signal.GetStartSampleTime(nInstantIndex));
			bool isSaveTime = m_ExportParam.IsSaveTime;

			if (m_ExportParam.IsSaveSampleDate)
				sw.WriteLine("{0}：{1}", ObdeVio.MultiLanguage.GetText(4033), trigTime.ToString("yyyy-MM-dd HH:mm:ss"));
			if (m_ExportParam.IsSaveSampleFreq)
				sw.WriteLine("{0}：{1}Hz", ObdeVio.MultiLanguage.GetText(4034), signal.GetSampleFreq());
			if (m_ExportParam.m_IsSaveMark && !m_ExportParam.m_IsHorizionExport)
				sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(1916));

			if (m_ExportParam.IsSaveChannelNumber)
			{
				// isHeader records whether any cell was written on the title row, so the line is
				// ended only when the row holds something.
				isHeader = false;
				if (m_ExportParam.m_IsHorizionExport)
				{
					sw.Write(m_Fmt, "");
				}
				else if (signal.GetSignalType() == 30)
				{
					isHeader = true;
					sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4038));
				}
				else if (isSaveTime)
				{
					isHeader = true;
					sw.Write(m_Fmt, GetTimeHeader(signal, nInstantIndex));
				}

				if (m_ExportParam.IsSaveInOneFile)
				{
					// In horizontal layout, signal titles are written only when some statistic is
					// exported.
					if (!m_ExportParam.m_IsHorizionExport || IsExistStatValueExport())
					{
						isHeader = true;
						m_Signals.ForEach(aj => sw.Write(m_Fmt, GetSignalHeader(aj)));
					}
				}
				else if (!m_ExportParam.m_IsHorizionExport || IsExistStatValueExport())
				{
					isHeader = true;
					sw.Write(m_Fmt, GetSignalHeader(signal));
				}

				if (isHeader)
					sw.WriteLine("");
			}

			if (m_ExportParam.IsSaveDetail)
			{
				sw.Write(m_Fmt, ObdeVio.MultiLanguage.GetText(4036));
				if (m_ExportParam.IsSaveInOneFile)
					m_Signals.ForEach(ax => sw.Write(m_Fmt, GetDesc(ax)));
				else
					sw.Write(m_Fmt, GetDesc(signal));
				sw.WriteLine("");
			}

			// Peak/valley exports always get a single StatPosition, even when all signals share
			// one file.
			if (m_ExportParam.IsSaveInOneFile && !isPeakVally)
			{
				lstStatPosition = WriteListStatText(sw);
			}
			else
			{
				lstStatPosition = new StatPosition[1];
				StatPosition statPosition = WriteStatText(sw, isPeakVally);
				lstStatPosition[0] = statPosition;
			}
			return sw;
		}

		/// <summary>
		/// 输出GPS时刻，GPS时刻+机器序列
		/// </summary>
		private void OutputGPSTime(StreamWriter sw, Signal signal)
		{
			if (!m_ExportParam.IsGPSTime)
				return;
			// Machine indexes start at 0 and are written plus one, so index 0 becomes "1" followed
			// by the label text.
			List<int> lMachines = GetAllOutputMachine(signal);
			for (int i = 0; i < lMachines.Count; i++)
				sw.Write("{0}{1}" + m_Separator, lMachines[i] + 1, ObdeVio.MultiLanguage.GetText(4106));
		}
	}
}
