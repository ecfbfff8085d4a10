/*
 * Hosts an edit panel in a dialog owned by the application's main window and answers the panel's
 * new, load, save, save-as and import requests with open and save dialogs, keeping the current
 * model file name. An isEdited flag, together with the panel's own change checks, decides whether
 * the user is asked to save before a new file, a load or closing. A save first resolves a name
 * through eventsBinder_SaveFile, and the mesh is written only when that name ends with the fileExt
 * text.
 */
using DHModel3D;
using MenuItem = System.Windows.Controls.MenuItem;

namespace ViewControl
{
	/// <summary>
	/// EditWindow.xaml 的交互逻辑
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public partial class EditWindow
	{
		/// <summary>
		/// Owner and CenterOwner place the dialog over the application's main window; every panel
		/// request is routed to the handlers below.
		/// </summary>
		public EditWindow()
		{
			InitializeComponent();

			Title = ObdeVio.MultiLanguage.GetText((int) Disp.ClassDisp.IDS_EDIT_TITLE);
			Owner = System.Windows.Application.Current.MainWindow;
			WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;

			Closing += EditWindow_Closing;

			editPanel.EventsBinder.NewFile += eventsBinder_NewFile;
			editPanel.EventsBinder.LoadFile += eventsBinder_LoadFile;
			editPanel.EventsBinder.SaveFile += eventsBinder_SaveFile;
			editPanel.EventsBinder.SaveFileFinished += eventsBinder_SaveFileFinished;
			editPanel.EventsBinder.SaveAsFile += eventsBinder_SaveAsFile;
			editPanel.EventsBinder.ImportFile += eventsBinder_ImportFile;
			editPanel.Exit += editPanel_Exit;
		}

		private bool isEdited;
		/// <summary>
		/// Three sources count as unsaved changes. If the user agrees, a name is resolved first;
		/// the mesh is written and isEdited cleared only when that name ends with fileExt, so a
		/// cancelled dialog leaves the flag set.
		/// </summary>
		private void SaveBeforeOp()
		{
			if(isEdited || editPanel.IsFormulaChanged || editPanel.EventsBinder.IsControllerChanged())
			{
				if(FenbeVel.DHMsgBox.Show((int)Disp.ClassDisp.IDS_SAVE_TIPS, FenbeVel.DHMsgBoxIcon.YesNo, null, false, 9))
				{
					eventsBinder_SaveFile();
					if(!string.IsNullOrWhiteSpace(modelFileName) && modelFileName.EndsWith(fileExt, System.StringComparison.CurrentCultureIgnoreCase))
					{
						editPanel.EventsBinder.SaveMesh(modelFileName);
						isEdited = false;
					}
				}
			}
		}

		private string modelFileName = "";
		private string modelPath = "";
		private string fileExt = ObdeVio.MultiLanguage.GetText(4402);
		/// <summary>
		/// With a model already named, offers to save it, then drops the name and marks the window
		/// edited, so the following call always opens the save dialog. With no name it goes
		/// straight to that dialog.
		/// </summary>
		private string eventsBinder_NewFile()
		{
			if(!string.IsNullOrWhiteSpace(modelFileName))
			{
				SaveBeforeOp();
				modelFileName = null;
				isEdited = true;
			}
			return eventsBinder_SaveFile();
		}

		private string eventsBinder_LoadFile()
		{
			SaveBeforeOp();
			// The callback writes the picked name into modelFileName; "" is returned when OpenFile
			// reports false.
			if(FenbeVel.WpfUtil.OpenFile(4403, System.IO.Path.Combine(ObdeVio.Utility.BaseDir, "Projects"), (filename) => modelFileName = filename, 0))
			{
				return modelFileName;
			}
			return "";
		}

		private string eventsBinder_SaveFile()
		{
			// A name that already ends with fileExt is reused without a dialog. An empty name, or
			// one with another ending, opens the dialog; if CanNewFile rejects the pick, "" is
			// returned and the old name kept.
			if(string.IsNullOrWhiteSpace(modelFileName) || !string.IsNullOrWhiteSpace(modelFileName) && !modelFileName.EndsWith(fileExt, System.StringComparison.CurrentCultureIgnoreCase))
			{
				string fn = "";
				if(FenbeVel.WpfUtil.SaveFile(modelPath, 4402, filename => fn = filename, (int)Disp.ClassDisp.IDS_SAVE_TITLE) != "")
				{
					if(FenbeVel.WpfUtil.CanNewFile(fn))
					{
						if(!string.IsNullOrEmpty(modelPath) && !System.IO.Directory.Exists(modelPath))
						{
							System.IO.Directory.CreateDirectory(modelPath);
						}
						modelFileName = fn;
					}
					else
					{
						return "";
					}
				}
			}
			return modelFileName;
		}

		/// <summary>
		/// Only a non-blank name counts as a finished save; a blank one leaves isEdited as it was.
		/// </summary>
		private void eventsBinder_SaveFileFinished(string filename)
		{
			if(!string.IsNullOrWhiteSpace(filename))
			{
				isEdited = false;
			}
		}

		private string eventsBinder_SaveAsFile()
		{
			string fn = null;
			// isEdited is cleared only when a name was chosen; a cancelled dialog leaves fn null.
			FenbeVel.WpfUtil.SaveFile(4403, ObdeVio.ValteRio.Desktop, filename => fn = filename, (int)Disp.ClassDisp.IDS_SAVE_AS_TITLE, false);
			if(!string.IsNullOrWhiteSpace(fn))
			{
				isEdited = false;
			}
			return fn;
		}

		/// <summary>
		/// A successful import marks the window edited, so closing or switching files will prompt
		/// to save.
		/// </summary>
		private string eventsBinder_ImportFile()
		{
			string importFileName = null;
			if(FenbeVel.WpfUtil.OpenFile((int) Disp.ClassDisp.IDS_IMPORT_FILE_INFO_FLT, null, filename => importFileName = filename, 0))
			{
				isEdited = true;
				return importFileName;
			}
			return "";
		}

		private void editPanel_Exit()
		{
			Close();
		}

		/// <summary>
		/// The close is never cancelled; the user is only offered a save before the window goes.
		/// </summary>
		private void EditWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SaveBeforeOp();
		}

		public string ModelFileName
		{
			get { return modelFileName; }
			// modelPath follows the directory of the last non-empty name; setting null or ""
			// clears the name but keeps the old path, which eventsBinder_SaveFile passes to its
			// dialog.
			set
			{
				modelFileName = value;
				if(!string.IsNullOrEmpty(value))
				{
					modelPath = System.IO.Path.GetDirectoryName(value);
				}
			}
		}

		private void EditWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			this.editPanel.EventsBinder.LoadMesh(this.ModelFileName);
		}
	}
}
