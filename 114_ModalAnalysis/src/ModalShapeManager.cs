/*
 * Drives a WPF modal-shape display with one source mesh view and, while comparing, a second target
 * view. Assigning a collection selects its first entry (target files only while comparing), so a
 * chain runs: param file, then its parameter list through LoadParamFilesHandler, then a one-item
 * selection. Each selection change tears down all controllers of that side and builds one
 * Mesh3DControllerObserver per selected parameter. Each one is registered in the side's
 * dictionary, the shared ShapeDataManager and the Comparer, and the data manager then refills a
 * controller's animation queue whenever it runs dry. ViewPanel must be set before IsComparing
 * turns true, because ChangeComparing adds and removes the target view on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalneBex;
using FenbeVel;
using JalneTec.Wpf3D.Presentation;
using JalneTec.Wpf3D.Controls;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Input;
using JalneTec.Wpf3D.Core;
using ObdeVio;
using DHModel3D;
using System.Windows.Media;
using System.Windows;


namespace ModalAnalysis
{
	public class ModalShapeManager : NotifyPropertyChanged
	{
		/// <summary>
		/// Given a param file path, returns its info; used both to fill a side's parameter list and
		/// again for each selected parameter when controllers are built. While it is null, no
		/// parameter list is loaded and no controller is added.
		/// </summary>
		private Func<string, ModelParamFileInfo> m_LoadParamFilesHandler;
		private ShapeDataManager m_DataManager;
		private Panel m_ViewPanel;
		/// <summary>
		/// Maps each currently selected source parameter to the controller showing it;
		/// ChangeSelectedParams empties and refills it on every selection change.
		/// </summary>
		private Dictionary<ModelParam, Mesh3DControllerObserver> m_SourceParamDictionary;
		/// <summary>
		/// Same role for the target side, used with m_TargetView.
		/// </summary>
		private Dictionary<ModelParam, Mesh3DControllerObserver> m_TargetParamDictionary;
		private MeshObserverView m_SourceView;
		private MeshObserverView m_TargetView;
		/// <summary>
		/// Snapshot of a selection: the public setters store the outgoing selection, the internal
		/// setters the incoming one.
		/// </summary>
		private List<ModelParam> m_CachedSelectedSourceParams;
		private List<ModelParam> m_CachedSelectedTargetParams;

		private ICommand m_SaveParamsCommand;
		public ICommand SaveParamsCommand
		{
			get { return m_SaveParamsCommand; }
			set
			{
				if (m_SaveParamsCommand != value)
				{
					m_SaveParamsCommand = value;
					OnPropertyChanged("SaveParamsCommand");
				}
			}
		}

		private ICommand m_DeleteParamsCommand;
		public ICommand DeleteParamsCommand
		{
			get { return m_DeleteParamsCommand; }
			set
			{
				if (m_DeleteParamsCommand != value)
				{
					m_DeleteParamsCommand = value;
					OnPropertyChanged("DeleteParamsCommand");
				}
			}
		}

		/// <summary>
		/// Read only by DeleteParamFiles while comparing: true deletes the source selection, false
		/// the target selection, from both lists.
		/// </summary>
		private bool m_IsSourceReference;
		public bool IsSourceReference
		{
			get { return m_IsSourceReference; }
			set
			{
				if (m_IsSourceReference != value)
				{
					m_IsSourceReference = value;
					OnPropertyChanged("IsSourceReference");
				}
			}
		}

		private bool m_IsComparing;
		public bool IsComparing
		{
			get { return m_IsComparing; }
			set
			{
				if (m_IsComparing != value)
				{
					// The field is set before ChangeComparing runs because that method reaches
					// ChangeTargetParamFiles, which checks IsComparing.
					m_IsComparing = value;
					ChangeComparing();
					OnPropertyChanged("IsComparing");
				}
			}
		}

		private MeshControllerComparer m_Comparer;
		public MeshControllerComparer Comparer
		{
			get { return m_Comparer; }
			set
			{
				if (m_Comparer != value)
				{
					m_Comparer = value;
					OnPropertyChanged("Comparer");
				}
			}
		}

		private ObservableCollection<ModelFile> m_ModalFiles;
		public ObservableCollection<ModelFile> ModalFiles
		{
			get { return m_ModalFiles; }
			set
			{
				if (m_ModalFiles != value)
				{
					m_ModalFiles = value;
					// ChangeModalFiles selects the first file, which makes the Comparer load it.
					ChangeModalFiles();
					OnPropertyChanged("ModalFiles");
				}
			}
		}

		private ObservableCollection<ModelParamFileInfo> m_SourceParamFiles;
		public ObservableCollection<ModelParamFileInfo> SourceParamFiles
		{
			get { return m_SourceParamFiles; }
			set
			{
				if (m_SourceParamFiles != value)
				{
					m_SourceParamFiles = value;
					ChangeSourceParamFiles();
					OnPropertyChanged("SourceParamFiles");
				}
			}
		}

		private ObservableCollection<ModelParamFileInfo> m_TargetParamFiles;
		public ObservableCollection<ModelParamFileInfo> TargetParamFiles
		{
			get { return m_TargetParamFiles; }
			set
			{
				if (m_TargetParamFiles != value)
				{
					m_TargetParamFiles = value;
					ChangeTargetParamFiles();
					OnPropertyChanged("TargetParamFiles");
				}
			}
		}

		private ObservableCollection<ModelParam> m_SourceParams;
		public ObservableCollection<ModelParam> SourceParams
		{
			get { return m_SourceParams; }
			set
			{
				if (m_SourceParams != value)
				{
					m_SourceParams = value;
					ChangeSourceParams();
					OnPropertyChanged("SourceParams");
				}
			}
		}

		private ObservableCollection<ModelParam> m_TargetParams;
		public ObservableCollection<ModelParam> TargetParams
		{
			get { return m_TargetParams; }
			set
			{
				if (m_TargetParams != value)
				{
					m_TargetParams = value;
					ChangeTargetParams();
					OnPropertyChanged("TargetParams");
				}
			}
		}

		private ModelFile m_SelectedModalFile;
		public ModelFile SelectedModalFile
		{
			get { return m_SelectedModalFile; }
			set
			{
				if (m_SelectedModalFile != value)
				{
					m_SelectedModalFile = value;
					ChangeModalFile(value);
					OnPropertyChanged("SelectedModalFile");
				}
			}
		}

		private ModelParamFileInfo m_SelectedSourceParamFile;
		public ModelParamFileInfo SelectedSourceParamFile
		{
			get { return m_SelectedSourceParamFile; }
			set
			{
				if (m_SelectedSourceParamFile != value)
				{
					// The selection is emptied while the old file is still current, so
					// ChangeSelectedParams removes the old controllers without reading any file;
					// only then is the new file read and its first parameter selected.
					SelectedSourceParams = new ObservableCollection<ModelParam>();
					m_SelectedSourceParamFile = value;
					ChangeSourceParamFile(value);
					OnPropertyChanged("SelectedSourceParamFile");
				}
			}
		}

		private ModelParamFileInfo m_SelectedTargetParamFile;
		public ModelParamFileInfo SelectedTargetParamFile
		{
			get { return m_SelectedTargetParamFile; }
			set
			{
				if (m_SelectedTargetParamFile != value)
				{
					SelectedTargetParams = new ObservableCollection<ModelParam>();
					m_SelectedTargetParamFile = value;
					ChangeTargetParamFile(value);
					OnPropertyChanged("SelectedTargetParamFile");
				}
			}
		}

		private ObservableCollection<ModelParam> m_SelectedSourceParams;
		public ObservableCollection<ModelParam> SelectedSourceParams
		{
			get { return m_SelectedSourceParams; }
			set
			{
				if (m_SelectedSourceParams != value)
				{
					// Caches the outgoing selection before replacing it. Unlike
					// InternalSelectedSourceParams, this setter never raises
					// SelectedSourceParamsChanged.
					if (m_SelectedSourceParams != null)
					{
						m_CachedSelectedSourceParams = m_SelectedSourceParams.ToList();
					}
					m_SelectedSourceParams = value;
					ChangeSelectedSourceParams();
					OnPropertyChanged("SelectedSourceParams");
				}
			}
		}
		/// <summary>
		/// Raised only when the selection is set through InternalSelectedSourceParams, which in
		/// this class is the automatic first-parameter selection in ChangeSourceParams.
		/// </summary>
		public event Action<ModalShapeManager> SelectedSourceParamsChanged;

		private ObservableCollection<ModelParam> m_SelectedTargetParams;
		public ObservableCollection<ModelParam> SelectedTargetParams
		{
			get { return m_SelectedTargetParams; }
			set
			{
				if (m_SelectedTargetParams != value)
				{
					if (m_SelectedTargetParams != null)
					{
						m_CachedSelectedTargetParams = m_SelectedTargetParams.ToList();
					}
					m_SelectedTargetParams = value;
					ChangeSelectedTargetParams();
					OnPropertyChanged("SelectedTargetParams");
				}
			}
		}
		public event Action<ModalShapeManager> SelectedTargetParamsChanged;

		/// <summary>
		/// Programmatic selection path: rebuilds controllers, caches the new selection, raises the
		/// event, then notifies under the public property name so bindings on SelectedSourceParams
		/// refresh.
		/// </summary>
		internal ObservableCollection<ModelParam> InternalSelectedSourceParams
		{
			get { return m_SelectedSourceParams; }
			set
			{
				if (m_SelectedSourceParams != value)
				{
					m_SelectedSourceParams = value;
					ChangeSelectedSourceParams();
					if (m_SelectedSourceParams != null)
					{
						m_CachedSelectedSourceParams = m_SelectedSourceParams.ToList();
					}
					if (SelectedSourceParamsChanged != null)
					{
						SelectedSourceParamsChanged(this);
					}
					OnPropertyChanged("SelectedSourceParams");
				}
			}
		}

		/// <summary>
		/// Target-side twin of InternalSelectedSourceParams, raising SelectedTargetParamsChanged.
		/// </summary>
		internal ObservableCollection<ModelParam> InternalSelectedTargetParams
		{
			get { return m_SelectedTargetParams; }
			set
			{
				if (m_SelectedTargetParams != value)
				{
					m_SelectedTargetParams = value;
					ChangeSelectedTargetParams();
					if (m_SelectedTargetParams != null)
					{
						m_CachedSelectedTargetParams = m_SelectedTargetParams.ToList();
					}
					if (SelectedTargetParamsChanged != null)
					{
						SelectedTargetParamsChanged(this);
					}
					OnPropertyChanged("SelectedTargetParams");
				}
			}
		}

		public Func<string, ModelParamFileInfo> LoadParamFilesHandler
		{
			get { return m_LoadParamFilesHandler; }
			set { m_LoadParamFilesHandler = value; }
		}

		public Panel ViewPanel
		{
			get { return m_ViewPanel; }
			set
			{
				// Setting the panel clears it and places the source view in it.
				m_ViewPanel = value;
				ChangeViewPanel();
			}
		}

		public ModalShapeManager()
		{
			m_SourceParamDictionary = new Dictionary<ModelParam, Mesh3DControllerObserver>();
			m_TargetParamDictionary = new Dictionary<ModelParam, Mesh3DControllerObserver>();

			m_DataManager = new ShapeDataManager();
			// The Comparer must exist before InitializeMeshView, which reads its current view
			// mode.
			Comparer = new MultiViewComparer();
			Comparer.AnimationBegined += Comparer_AnimationBegined;

			m_SourceView = new MeshObserverView();
			// The field already defaults to false, so this assignment does not reach
			// ChangeComparing and no ViewPanel is needed yet.
			IsComparing = false;
			InitializeMeshView(m_SourceView);

			SaveParamsCommand = new RelayCommand(SaveParamFiles);
			DeleteParamsCommand = new RelayCommand(DeleteParamFiles);
		}

		private void ChangeModalFiles()
		{
			if (ModalFiles != null && ModalFiles.Count > 0)
			{
				SelectedModalFile = ModalFiles[0];
			}
		}

		private void ChangeModalFile(ModelFile file)
		{
			if (Comparer != null)
			{
				if (file != null)
				{
					// A null file clears the Comparer's controllers instead of loading; with no
					// Comparer nothing happens.
					Comparer.LoadFile(file.Path);
				}
				else
				{
					Comparer.ClearControllers();
				}
			}
		}

		private void ChangeSourceParamFiles()
		{
			if (SourceParamFiles != null && SourceParamFiles.Count > 0)
			{
				// Selecting the first file cascades into loading its parameters and selecting the
				// first of them.
				SelectedSourceParamFile = SourceParamFiles[0];
			}
		}

		private void ChangeTargetParamFiles()
		{
			// Target files are not auto-selected outside comparison; ChangeComparing calls this
			// again when comparison starts.
			if (!IsComparing)
			{
				return;
			}

			if (TargetParamFiles != null && TargetParamFiles.Count > 0)
			{
				SelectedTargetParamFile = TargetParamFiles[0];
			}
		}

		private void ChangeSourceParamFile(ModelParamFileInfo file)
		{
			ObservableCollection<ModelParam> parameters = null;
			ChangeParamFile(file, ref parameters);
			SourceParams = parameters;
		}

		private void ChangeTargetParamFile(ModelParamFileInfo file)
		{
			ObservableCollection<ModelParam> parameters = null;
			ChangeParamFile(file, ref parameters);
			TargetParams = parameters;
		}

		private void ChangeParamFile(ModelParamFileInfo file, ref ObservableCollection<ModelParam> modelParams)
		{
			// With no handler, modelParams stays as the caller passed it, which is null here. A
			// null file or path also yields null, and the setters then leave the selection alone.
			if (LoadParamFilesHandler != null)
			{
				if (file != null && file.Path != null)
				{
					modelParams = new ObservableCollection<ModelParam>(LoadParamFilesHandler(file.Path).Params);
				}
				else
				{
					modelParams = null;
				}
			}
		}

		private void ChangeSourceParams()
		{
			if (SourceParams == null)
			{
				return;
			}

			// An empty list leaves the current selection as it is.
			if (SourceParams.Count > 0)
			{
				ObservableCollection<ModelParam> selected = new ObservableCollection<ModelParam>();
				selected.Add(SourceParams[0]);
				InternalSelectedSourceParams = selected;
			}
		}

		private void ChangeTargetParams()
		{
			if (TargetParams == null)
			{
				return;
			}

			if (TargetParams.Count > 0)
			{
				ObservableCollection<ModelParam> selected = new ObservableCollection<ModelParam>();
				selected.Add(TargetParams[0]);
				InternalSelectedTargetParams = selected;
			}
		}

		private void ChangeSelectedSourceParams()
		{
			ChangeSelectedParams(m_CachedSelectedSourceParams, SelectedSourceParams, m_SourceParamDictionary, SelectedSourceParamFile, m_SourceView);
		}

		private void ChangeSelectedTargetParams()
		{
			ChangeSelectedParams(m_CachedSelectedTargetParams, SelectedTargetParams, m_TargetParamDictionary, SelectedTargetParamFile, m_TargetView);
		}

		/// <summary>
		/// Rebuilds a side from scratch. Example: selection {P1,P2} with dictionary {P0} removes
		/// P0's controller, then adds controllers for P1 and P2, calling the load handler once per
		/// parameter. The cachedParams argument is not read here.
		/// </summary>
		private void ChangeSelectedParams(IEnumerable<ModelParam> cachedParams, IEnumerable<ModelParam> selectedParams, Dictionary<ModelParam, Mesh3DControllerObserver> paramDictionary, ModelParamFileInfo selectedParamFile, MeshObserverView view)
		{
			List<ModelParam> preservedParams = new List<ModelParam>();
			if (selectedParams != null)
			{
				foreach (ModelParam p in selectedParams)
				{
					preservedParams.Add(p);
				}
			}

			// ToList snapshots the keys because RemoveController deletes entries from this same
			// dictionary during the loop.
			foreach (ModelParam p in paramDictionary.Keys.ToList())
			{
				RemoveController(p, paramDictionary);
			}

			ModelParamFileInfo paramFile;
			foreach (ModelParam p in preservedParams)
			{
				if (LoadParamFilesHandler != null)
				{
					paramFile = LoadParamFilesHandler(selectedParamFile.Path);
					if (paramFile != null)
					{
						AddController(p, paramFile, paramDictionary, view);
					}
				}
			}
			ChangeRemark(view, selectedParams);

			ResetAnimation();
		}

		private void ChangeComparing()
		{
			if (IsComparing)
			{
				// A fresh target view is created each time comparison starts, given the current
				// view mode, then filled by selecting the first target param file.
				m_TargetView = new MeshObserverView();
				InitializeMeshView(m_TargetView);
				if (!ViewPanel.Children.Contains(m_TargetView))
				{
					ViewPanel.Children.Add(m_TargetView);
				}
				ChangeTargetParamFiles();
			}
			else
			{
				// The view reference is cleared before SelectedTargetParamFile becomes null, so
				// the resulting teardown removes the target controllers but ChangeRemark returns
				// early.
				if (ViewPanel.Children.Contains(m_TargetView))
				{
					ViewPanel.Children.Remove(m_TargetView);
				}
				m_TargetView = null;
				SelectedTargetParamFile = null;
			}
		}

		private void ChangeViewPanel()
		{
			// After Clear, the panel holds only the source view.
			ViewPanel.Children.Clear();
			if (!ViewPanel.Children.Contains(m_SourceView))
			{
				ViewPanel.Children.Add(m_SourceView);
			}
		}

		private void Comparer_AnimationBegined()
		{
			// Each time the Comparer starts animating, the shared data manager is reset.
			m_DataManager.Reset();
		}

		/// <summary>
		/// Refills a controller's queue on demand: when it runs dry, the next data for that
		/// controller comes from the data manager. A null result adds nothing, and any exception is
		/// discarded, so the controller just receives no new frame.
		/// </summary>
		private void Controller_DataQueueEmptyed(Mesh3DControllerObserver controller, AnimationQueue<AnimationData> queue)
		{
			try
			{
				AnimationData data = m_DataManager.GetData(controller);
				if (data != null)
				{
					queue.Enqueue(data);
				}
			}
			catch (Exception) { }
		}

		private void InitializeMeshView(MeshObserverView view)
		{
			view.BorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 122, 204));
			view.BorderThickness = new Thickness(1);
			// These string-path bindings name no source, so they resolve against the view's
			// DataContext.
			view.SetBinding(MeshObserverView.MaximumProperty, "ColorAxisMax");
			view.SetBinding(MeshObserverView.MinimumProperty, "ColorAxisMin");
			view.SetBinding(MeshObserverView.IsHelmDisplayProperty, "HelmVisible");
			view.SetBinding(MeshObserverView.StepProperty, "ColorAxisStep");
			view.SetBinding(MeshObserverView.ColorSchemeProperty, "ColorScheme");
			view.SetBinding(MeshObserverView.IsDisplayProperty, "IsColorAxisVisible");

			// Copies the Comparer's current layout; the checks run in this order and top view is
			// the fallback.
			if (Comparer.InFourView)
			{
				view.InFourView();
			}
			else if (Comparer.InFrontView)
			{
				view.InFrontView();
			}
			else if (Comparer.InPerspectiveView)
			{
				view.InPerspectiveView();
			}
			else if (Comparer.InRightView)
			{
				view.InRightView();
			}
			else
			{
				view.InTopView();
			}
		}

		private void View_MaxMinChanged(double max, double min)
		{
			// Pushes a color range changed in a view back to the Comparer.
			Comparer.ColorAxisMax = max;
			Comparer.ColorAxisMin = min;
		}

		private void AddController(ModelParam p, ModelParamFileInfo fileInfo, Dictionary<ModelParam, Mesh3DControllerObserver> dictionary, MeshObserverView view)
		{
			Mesh3DControllerObserver controller = CreateMesh3DController(view);
			// Each controller loads the mesh of the selected modal file, so SelectedModalFile must
			// be set before any parameter gets selected.
			controller.LoadMesh(SelectedModalFile.Path);
			controller.DataQueueEmptyed += Controller_DataQueueEmptyed;
			// Indexer assignment replaces any controller already stored for this parameter.
			dictionary[p] = controller;
			m_DataManager.Add(controller, p, fileInfo);
			Comparer.AddController(controller);
		}

		private void RemoveController(ModelParam p, Dictionary<ModelParam, Mesh3DControllerObserver> dictionary)
		{
			if (dictionary.ContainsKey(p))
			{
				Mesh3DControllerObserver controller = dictionary[p];
				// Unsubscribed first, so queue-empty events from the detached controller no longer
				// reach this manager.
				controller.DataQueueEmptyed -= Controller_DataQueueEmptyed;
				dictionary.Remove(p);
				m_DataManager.Remove(controller);
				Comparer.RemoveController(controller);
			}
		}

		private Mesh3DControllerObserver CreateMesh3DController(MeshObserverView view)
		{
			ViewEventsBinder binder = new ViewEventsBinder();
			// Detaching then reattaching keeps exactly one View_MaxMinChanged subscription per
			// view, although this runs once per controller on the same view.
			view.MaxMinChanged -= View_MaxMinChanged;
			binder.SetBinder(view, view.ViewBinder, true);
			Mesh3DControllerObserver mesh3dController = binder.GetMesh3DController();
			// New controllers start with the Comparer's current color range.
			mesh3dController.ColorAxisMax = Comparer.ColorAxisMax;
			mesh3dController.ColorAxisMin = Comparer.ColorAxisMin;
			view.MaxMinChanged += View_MaxMinChanged;
			return mesh3dController;
		}

		private void ResetAnimation()
		{
			m_DataManager.Reset();
		}

		private void SaveParamFiles()
		{
			// Saving is refused with a warning while the Comparer is animating.
			if (Comparer.IsAnimationing)
			{
				DHMsgBox.Show(19533, DHMsgBoxIcon.Warning);
				return;
			}

			// Files are written only after the prompt is confirmed; the target file only while
			// comparing.
			if (DHMsgBox.Show(19464, FenbeVel.DHMsgBoxIcon.Question))
			{
				SaveParamFile(SourceParams, SelectedSourceParamFile);
				if (IsComparing)
				{
					SaveParamFile(TargetParams, SelectedTargetParamFile);
				}
			}
		}

		private void SaveParamFile(IEnumerable<ModelParam> ps, ModelParamFileInfo file)
		{
			if (file == null)
			{
				return;
			}
			// The file's parameter list is replaced wholesale by ps before reorganizing and
			// writing; if the write fails an error message is shown, but file.Params keeps the new
			// contents.
			file.Params.Clear();
			foreach (var p in ps)
			{
				file.Params.Add(p);
			}
			ParamFile.ReorganizeFile(file);
			try
			{
				ModelParamFile.Write(file.Path, file);
			}
			catch
			{
				DHMsgBox.Show(19463, DHMsgBoxIcon.Error);
			}
		}

		private void DeleteParamFiles()
		{
			if (Comparer.IsAnimationing)
			{
				DHMsgBox.Show(19533, DHMsgBoxIcon.Warning);
				return;
			}

			// Deletion edits only the in-memory lists; nothing reaches disk until
			// SaveParamsCommand runs.
			if (DHMsgBox.Show(19464, DHMsgBoxIcon.Question))
			{
				if (!IsComparing)
				{
					// DeleteParamFile edits the existing collection; wrapping the result in a new
					// collection gives the setter a different instance, so ChangeSourceParams
					// reselects the first remaining parameter.
					SourceParams = new ObservableCollection<ModelParam>(DeleteParamFile(SelectedSourceParams, SourceParams));
				}
				else
				{
					IEnumerable<ModelParam> deleteParams = null;
					if (IsSourceReference)
					{
						deleteParams = SelectedSourceParams;
					}
					else
					{
						deleteParams = SelectedTargetParams;
					}
					// While comparing, the reference side's selection is removed from both lists,
					// matched by Model.
					SourceParams = new ObservableCollection<ModelParam>(DeleteParamFile(deleteParams, SourceParams));
					if (TargetParams != null)
					{
						TargetParams = new ObservableCollection<ModelParam>(DeleteParamFile(deleteParams, TargetParams));
					}
				}
			}
		}

		/// <summary>
		/// Matches by Model rather than by instance and removes at most one entry per deleted
		/// parameter; for example models [A,B,C] with a selection holding B leaves [A,C]. Returns
		/// the same collection it modified.
		/// </summary>
		private IEnumerable<ModelParam> DeleteParamFile(IEnumerable<ModelParam> deleteParams, ICollection<ModelParam> sourceParams)
		{
			foreach (ModelParam p in deleteParams.ToList())
			{
				ModelParam param = sourceParams.FirstOrDefault(r => r.Model == p.Model);
				if (param != null)
				{
					sourceParams.Remove(param);
				}
			}
			return sourceParams;
		}

		private void ChangeRemark(MeshObserverView view, IEnumerable<ModelParam> ps)
		{
			if (view == null)
			{
				return;
			}
			// Builds one line per parameter: two localized labels with frequency and damping ratio
			// in N3 format under the current culture, so 12.5 shows as 12.500 and 1234.5 as
			// 1,234.500 in an English culture. An empty selection gives an empty remark.
			StringBuilder sb = new StringBuilder();
			foreach (var p in ps)
			{
				sb.AppendFormat("{0}:{1:N3} {2}:{3:N3} \n", MultiLanguage.GetText(2752), p.Frequency, MultiLanguage.GetText(2753), p.DampingRatio);
			}
			if (view != null)
			{
				view.Remark = sb.ToString();
				sb = null;
			}
		}

		public void Dispose()
		{
			// Releases the Comparer.
			Comparer.Dispose();
		}
	}
}
