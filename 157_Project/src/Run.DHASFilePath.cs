/*
 * Finds the full path of the AnalysisTime.dhas file in the AnalysisTime folder directly under a
 * run's directory, or returns an empty string if it is not found.
 */
using System.IO;
using Algorithm;
using Common;
using ObdeVio;
using Channel;

namespace Project
{
	public partial class Run : IRunEx, IRun,ILookupSignal
	{  
		private string GetDHASFilePath(string runPath)
		{
			string retStr="";
			System.IO.FileInfo[] files;

			string runDirectory = GetRunDirectoryPath(runPath);
			DirectoryInfo pathInfo = new DirectoryInfo(runDirectory);
			DirectoryInfo[] subDirectories = pathInfo.GetDirectories("AnalysisTime", System.IO.SearchOption.TopDirectoryOnly);
			// If there is not exactly one matching folder, retStr keeps its initial empty value.
			if (subDirectories!=null && subDirectories.Length==1)
			{
				DirectoryInfo subDir=subDirectories[0];
				files = subDir.GetFiles("AnalysisTime.dhas", System.IO.SearchOption.TopDirectoryOnly);
				// Any file count other than one falls through to the empty result.
				if (files!=null && files.Length==1)
				{
					retStr = files[0].FullName;
				}
				else
				{
					retStr = "";
				}
			}

			return retStr;
		}

	}
}
