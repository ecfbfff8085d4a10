/*
 * Connects the modal-data view model to the ModelService.ST.ModalData store. Each public operation
 * (insert, remove, open, save, save-as, revert, rename, list, switch) calls the store for the
 * selected force type. It then updates the view model's Files list, SelectedFile and Signals to
 * match. GetAllFiles rebuilds Files from the store and adds a default entry when the store returns
 * none, so an open project keeps at least one entry. ChangeSelectedFile leads into LoadData and
 * then LoadSignals, which bring the force type, modal method and signal selections in line with
 * the loaded data. Most operations catch exceptions and log them as fatal, and several also show
 * an error dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using ObdeVio;
using PelviFen;
using FenbeVel;
using Microsoft.Win32;

namespace MilaRix
{
    public class FileService
    {
        /// <summary>
        /// Evaluated on every read of Project, so callers always get the project the delegate
        /// currently returns; null when no delegate was given.
        /// </summary>
        private Func<IProject> m_GetProject;

        /// <summary>
        /// View model whose Files, SelectedFile, SelectedForceType and Signals every operation
        /// reads and rewrites; most methods check it for null first.
        /// </summary>
        private ModalDataViewModel m_ViewModel;

        public FileService(ModalDataViewModel viewmodel, Func<IProject> getProject)
        {
            this.m_GetProject = getProject;
            this.m_ViewModel = viewmodel;
        }

        public void InsertFile(string fileName = "")
        {
            // Creates the list on first use so the Add below has a target; GetAllFiles sets Files
            // itself before it calls here.
            if (m_ViewModel != null && m_ViewModel.Files == null)
            {
                m_ViewModel.Files = new System.Collections.ObjectModel.ObservableCollection<string>();
            }
            try
            {
                // The default entry is built for the force type in ModelParam, not the view
                // model's SelectedForceType used by the other operations.
                ModalData modalData = ModelService.ST.ModalData.CreateDefaultModalData(ModelService.ST.ModelParam.MeasureForceType);
                // With the default empty argument the name generated by the store is kept; a given
                // name overrides it.
                if (!string.IsNullOrEmpty(fileName))
                {
                    modalData.Name = fileName;
                }
                if (modalData != null)
                {
                    string strname = modalData.Name;
                    m_ViewModel.Files.Add(strname);
                    m_ViewModel.SelectedFile = strname;

                    // Selecting the new name alone is not enough; the signal selection is reset
                    // for the new entry as well.
                    m_ViewModel.SetDefaultSelectedSignal();
                }
            }
            catch (Exception ex)
            {
                // On failure an error dialog is shown and the exception is logged; anything
                // already added to Files stays there.
                DHMsgBox.ShowDialog(19033, DHMsgBoxIcon.Error, false);
                Utility.WriteLog(string.Format("InsertModalData Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Fatal);
            }
        }

        public void RemoveFile()
        {
            // The user must confirm the question box; a false result cancels before anything is
            // deleted.
            if (!DHMsgBox.Show(5034, DHMsgBoxIcon.Question))
                return;

            if (m_ViewModel != null && m_ViewModel.Files != null && m_ViewModel.SelectedFile != null && m_ViewModel.SelectedForceType != null)
            {
                try
                {
                    // The store deletes its currently selected entry for this force type, and the
                    // list then drops SelectedFile by name, so both must refer to the same entry.
                    ModelService.ST.ModalData.DelCurSelModalData(m_ViewModel.SelectedForceType.ForceType);
                    m_ViewModel.Files.Remove(m_ViewModel.SelectedFile);
                    // Keeps the list from ever being empty: removing the last entry, e.g. Files
                    // {A}, leaves 0 entries, so a default one is inserted and selected.
                    if (m_ViewModel.Files.Count < 1)
                    {
                        InsertFile();
                    }
                    if (m_ViewModel.Files.Count > 0)
                    {
                        // After a removal the first entry becomes the selection; in the
                        // single-entry case above that is the default just inserted.
                        m_ViewModel.SelectedFile = m_ViewModel.Files[0];
                        m_ViewModel.SetDefaultSelectedSignal();
                    }
                }
                catch (Exception ex)
                {
                    DHMsgBox.ShowDialog(19038, DHMsgBoxIcon.Error, false);
                    Utility.WriteLog(string.Format("RemoveModalData Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Fatal);
                }
            }
        }

        public void OpenFile()
        {
            try
            {
                string dialogResult = GetOpenDialogResult();
                // A null result means the dialog was cancelled.
                if (dialogResult == null) { return; }

                ModalData data;
                // The store loads the file and returns the loaded entry through the out parameter;
                // its Name is used below.
                ModelService.ST.ModalData.OpenModalData(dialogResult, out data);

                // Files is rebuilt from the store so the opened entry shows up before it is
                // selected by name.
                GetAllFiles();

                if (m_ViewModel != null)
                {
                    m_ViewModel.SelectedFile = data.Name;
                    m_ViewModel.SetDefaultSelectedSignal();
                }
            }
            catch (Exception ex)
            {
                DHMsgBox.ShowDialog(19034, DHMsgBoxIcon.Error, false);
                Utility.WriteLog(string.Format("OpenModalData Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Fatal);
            }
        }

        public void SaveFile()
        {
            try
            {
                if (m_ViewModel != null && m_ViewModel.SelectedForceType != null && m_ViewModel.SelectedFile != null)
                {
                    // Saves the store's current entry in place for the selected force type.
                    ModelService.ST.ModalData.SaveCurSelModalData(m_ViewModel.SelectedForceType.ForceType);
                    if (m_ViewModel.Signals != null)
                    {
                        // Every signal model refreshes its path after the save.
                        foreach (var item in m_ViewModel.Signals) { item.FilePathUpdate(); }
                    }
                }
            }
            catch (Exception ex)
            {
                DHMsgBox.ShowDialog(19411, DHMsgBoxIcon.Error, false);
                Utility.WriteLog(string.Format("SaveModalData Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Fatal);
            }
        }

        public void SaveAsFile()
        {
            try
            {
                // A null path means the dialog was cancelled, and nothing is saved.
                string path = GetSaveDialogResult();
                if (path == null) { return; }

                if (m_ViewModel != null && m_ViewModel.SelectedForceType != null && m_ViewModel.SelectedFile != null)
                {
                    //保存当前文件
                    SaveFile();
                    //另存为当前选择文件
                    ModelService.ST.ModalData.SaveToCurSelModalData(m_ViewModel.SelectedForceType.ForceType, path);
                }
            }
            catch (Exception ex)
            {
                // Unlike SaveFile, a failure here is only logged, with no dialog; SaveFile's own
                // failures are still caught and shown inside SaveFile.
                Utility.WriteLog(string.Format("SaveToModalData Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Fatal);
            }
        }

        public void ResaveFile()
        {
            try
            {
                // Differs from SaveAsFile: the chosen path goes to SaveCurSelModalData as well,
                // and FilePathUpdate runs between the two store calls.
                string path = GetSaveDialogResult();
                if (path == null) { return; }

                if (m_ViewModel != null && m_ViewModel.SelectedForceType != null && m_ViewModel.SelectedFile != null)
                {
                    //保存当前文件
                    ModelService.ST.ModalData.SaveCurSelModalData(m_ViewModel.SelectedForceType.ForceType, path);
                    if (m_ViewModel.Signals != null)
                    {
                        foreach (var item in m_ViewModel.Signals) { item.FilePathUpdate(); }
                    }
                    //另存为当前选择文件
                    ModelService.ST.ModalData.SaveToCurSelModalData(m_ViewModel.SelectedForceType.ForceType, path);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, with no dialog.
                Utility.WriteLog(string.Format("SaveToModalData Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Fatal);
            }
        }


        public void RevertFile()
        {
            if (m_ViewModel != null && m_ViewModel.SelectedForceType != null && m_ViewModel.SelectedFile != null)
            {
                try
                {
                    // The store reverts its current entry for the selected force type; the Files
                    // list is not touched here, and errors are only logged.
                    ModelService.ST.ModalData.RevertCurSelModalData(m_ViewModel.SelectedForceType.ForceType);
                }
                catch (Exception ex)
                {
                    Utility.WriteLog(string.Format("RevertModalData Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Fatal);
                }
            }
        }

        public void RenameFile(string srcName, string targetName)
        {
            if (m_ViewModel != null && m_ViewModel.SelectedForceType != null)
            {
                try
                {
                    // The store is renamed first; if that throws, the list keeps its old name.
                    ModelService.ST.ModalData.RenameCurSelModalData(m_ViewModel.SelectedForceType.ForceType, targetName);
                    // The entry is replaced in place so it keeps its position in the list; if
                    // srcName is not in the list (-1), only the store is renamed.
                    int index = m_ViewModel.Files.IndexOf(srcName);
                    if (index > -1)
                    {
                        m_ViewModel.Files[index] = targetName;
                        m_ViewModel.SelectedFile = targetName;
                    }
                }
                catch (Exception ex)
                {
                    DHMsgBox.ShowDialog(19039, DHMsgBoxIcon.Error, false);
                    Utility.WriteLog(string.Format("RevertModalData Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Fatal);
                }
            }
        }

        public void GetFiles()
        {
            // Rebuilds the list from the store, which also guarantees one entry when a project is
            // open.
            GetAllFiles();
            if (m_ViewModel != null && m_ViewModel.Files != null && m_ViewModel.Files.Count > 0)
            {
                string current = ModelService.ST.ModalData.GetCurSelModalDataName(ModelService.ST.ModelParam.MeasureForceType);
                // Selects the store's current entry if the list holds it, otherwise the first:
                // with Files {A, B} and current C, the lookup gives null and A is selected.
                if (!string.IsNullOrWhiteSpace(m_ViewModel.Files.FirstOrDefault(r => r == current)))
                {
                    m_ViewModel.SelectedFile = ModelService.ST.ModalData.GetCurSelModalDataName(ModelService.ST.ModelParam.MeasureForceType);
                }
                else
                {
                    m_ViewModel.SelectedFile = m_ViewModel.Files[0];
                }
            }
        }

        public void ChangeSelectedFile()
        {
            if (m_ViewModel != null && m_ViewModel.SelectedFile != null && m_ViewModel.SelectedForceType != null)
            {
                // Switches the store's selection to the chosen name and returns that entry's data;
                // a null result leaves the view unchanged.
                ModalData modalData = ModelService.ST.ModalData.ChangeCurSelModalDataName(m_ViewModel.SelectedForceType.ForceType, m_ViewModel.SelectedFile);
                if (modalData != null)
                {
                    LoadData(modalData);
                }
            }
        }

        private void GetAllFiles()
        {
            // Without an open project or a selected force type, Files keeps whatever it held.
            if (m_ViewModel != null && m_ViewModel.Project.IsOpenProject() && m_ViewModel.SelectedForceType != null)
            {
                try
                {
                    List<string> files = ModelService.ST.ModalData.GetAllModalData(m_ViewModel.SelectedForceType.ForceType);
                    // Replaces the whole collection instance instead of clearing the old one.
                    m_ViewModel.Files = new System.Collections.ObjectModel.ObservableCollection<string>(files);
                    if (files.Count < 1)
                    {
                        // An empty store gets one default entry, which InsertFile also selects.
                        InsertFile();
                    }
                }
                catch (Exception ex)
                {
                    Utility.WriteLog(string.Format("GetAllFiles Error\t{0}\r\n{1}", ex.Message, ex.StackTrace), Utility.LogLevel.Fatal);
                }
            }
        }

        private string GetOpenDialogResult()
        {
            string returnvalue = null;
            OpenFileDialog dialog = new OpenFileDialog();
            // The filter extension follows the force type in ModelParam; the text for each label
            // comes from a language resource ID.
            if (ModelService.ST.ModelParam.MeasureForceType == ForceType.MEASUER_FORCE)
            {
                // Builds the standard description|pattern form, e.g.
                // label(*.ModalTransferData)|*.ModalTransferData.
                dialog.Filter = string.Format("{0}(*{1})|*{1}", MultiLanguage.GetText(4812), ".ModalTransferData");
            }
            else
            {
                dialog.Filter = string.Format("{0}(*{1})|*{1}", MultiLanguage.GetText(4813), ".ModalTimeData");
            }

            // ShowDialog returns a nullable bool, so only an explicit true counts; cancel leaves
            // the result null.
            if (dialog.ShowDialog() == true)
            {
                returnvalue = dialog.FileName;
            }

            return returnvalue;
        }

        private string GetSaveDialogResult()
        {
            string returnvalue = null;

            SaveFileDialog dialog = new SaveFileDialog();
            if (ModelService.ST.ModelParam.MeasureForceType == ForceType.MEASUER_FORCE) //瞬态激励
            {
                dialog.Filter = String.Format("{0}(*{1})|*{1}", MultiLanguage.GetText(4812), ".ModalTransferData");
            }
            else
            {
                // 稳态激励
                dialog.Filter = String.Format("{0}(*{1})|*{1}", MultiLanguage.GetText(4813), ".ModalTimeData");
            }

            if (dialog.ShowDialog() == true)
            {
                // The chosen name is passed through Utility.CheckFilePath with the filter index
                // and the filter, and its result is returned as the path.
                returnvalue = Utility.CheckFilePath(dialog.FilterIndex, dialog.Filter, dialog.FileName);
            }

            return returnvalue;
        }

        private void LoadData(ModalData data)
        {
            if (data == null)
            {
                // Callers must pass loaded data; ChangeSelectedFile checks for null before
                // calling.
                throw new ArgumentNullException("data can not be null!");
            }

            if (m_ViewModel != null)
            {
                // Selects the force type recorded in the data; if none matches, the first
                // available type is used and written back into the data so the data and the UI
                // agree.
                ForceTypeModel seletecForceType = m_ViewModel.ForceTypes.FirstOrDefault(r => r.ForceType == data.Data.Datatype);
                if (seletecForceType != null)
                {
                    seletecForceType.InternalIsSelected = true;
                    m_ViewModel.InternalSelectedForceType = seletecForceType;
                }
                else if (m_ViewModel.ForceTypes.Count > 0)
                {
                    var item = m_ViewModel.ForceTypes[0];
                    item.InternalIsSelected = true;
                    m_ViewModel.InternalSelectedForceType = item;
                    data.Data.Datatype = item.ForceType;
                }

                // Same match-or-fallback rule for the modal method: the data keeps the method the
                // UI ends up showing.
                ModalMethodModel seletecModalMethod = m_ViewModel.ModalMethods.FirstOrDefault(r => r.Method == data.Data.ModelExperMethod);
                if (seletecModalMethod != null)
                {
                    seletecModalMethod.InternalIsSelected = true;
                    m_ViewModel.InternalSelectedModalMethod = seletecModalMethod;
                }
                else if (m_ViewModel.ModalMethods.Count > 0)
                {
                    var item = m_ViewModel.ModalMethods[0];
                    item.InternalIsSelected = true;
                    m_ViewModel.InternalSelectedModalMethod = item;
                    data.Data.ModelExperMethod = item.Method;
                }

                // Signals are rebuilt only when the data carries a signal list.
                if (data.Data.Signals != null)
                {
                    LoadSignals(data);
                }
            }
        }

        public void LoadSignals(ModalData data = null)
        {
            //加载界面上选择的数据文件，指定数据类型
            if (data == null && m_ViewModel != null && m_ViewModel.SelectedFile != null && m_ViewModel.SelectedForceType != null)
            {
                // Without data passed in, the data of the entry selected in the UI is fetched,
                // which also makes it the store's current entry.
                data = ModelService.ST.ModalData.ChangeCurSelModalDataName(m_ViewModel.SelectedForceType.ForceType, m_ViewModel.SelectedFile);
            }

            if (data == null)
            {
                return;
            }

            // A new collection is built and assigned whole, replacing the previous Signals
            // instance.
            System.Collections.ObjectModel.ObservableCollection<SignalModel> signalModels = new System.Collections.ObjectModel.ObservableCollection<SignalModel>();

            //瞬态激励和稳态激励类型不一致
            int signalType = 0;
            // Transient and steady-state excitation use different signal type codes; only signals
            // whose GetSignalType equals the code chosen here are shown.
            if (m_ViewModel.SelectedForceType.ForceType == ForceType.MEASUER_FORCE)
            {
                signalType = 26;
            }
            else
            {
                signalType = 1;
            }

            foreach (Algorithm.Signal item in data.Data.Signals)
            {
                if (item.GetSignalType() == signalType)
                {
                    // Each model gets the view model's ChangeSignal and SelectSignal callbacks.
                    SignalModel signalModel = new SignalModel(item, m_ViewModel.ChangeSignal, m_ViewModel.SelectSignal);
                    signalModels.Add(signalModel);
                }
            }
            m_ViewModel.Signals = signalModels;
            if (m_ViewModel.Signals != null && m_ViewModel.Signals.Count > 0)
            {
                // The first signal is selected when the filtered list is not empty.
                m_ViewModel.Signals[0].IsSelected = true;
            }
        }

        public IProject Project
        {
            get
            {
                if (this.m_GetProject != null)
                {
                    return this.m_GetProject();
                }
                return null;
            }
        }
    }
}
