// 缺失的数据处理服务，按调用方(ModalDataViewModel)所用成员写出
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Algorithm;
using PelviFen;

namespace MilaRix
{
    /// <summary>
    /// 模态数据的信号处理：从工程中取可加入的信号组成信号树(有力锤取传递函数信号，无力锤取时域信号)，
    /// 按方向过滤；把树中勾选的信号加入当前模态数据文件，或从中删除、清空；
    /// 把模态方法和校验结果写入当前模态数据
    /// </summary>
    public class DataService
    {
        private ModalDataViewModel m_ViewModel;

        private Func<IProject> m_GetProject;

        public DataService(ModalDataViewModel viewmodel, Func<IProject> getProject)
        {
            m_ViewModel = viewmodel;
            m_GetProject = getProject;
        }

        /// <summary>
        /// 当前选中的模态数据文件；没有选中的力锤类型或文件时为 null
        /// </summary>
        private ModalData CurrentData
        {
            get
            {
                if (m_ViewModel == null || m_ViewModel.SelectedForceType == null)
                {
                    return null;
                }
                return ModelService.ST.ModalData.GetCurSelModalData(m_ViewModel.SelectedForceType.ForceType);
            }
        }

        /// <summary>
        /// 工程中该力锤类型可加入的信号(有力锤：传递函数信号 26；无力锤：时域信号 1)，
        /// 方向名以所选过滤名之一开头的才列出
        /// </summary>
        public TreeNodeModel GetSignalTree(ForceType forceType, ModalMethod method, List<string> filters)
        {
            TreeNodeModel root = new TreeNodeModel();
            root.Name = ObdeVio.MultiLanguage.GetText(forceType == ForceType.MEASUER_FORCE ? 27613 : 27614);
            IProject project = m_GetProject == null ? null : m_GetProject();
            if (project == null)
            {
                return root;
            }
            List<Signal> signals = new List<Signal>();
            project.FindSignal(new List<int> { forceType == ForceType.MEASUER_FORCE ? 26 : 1 }, ref signals, true, false);
            foreach (Signal signal in signals)
            {
                if (IsInFilters(signal, filters))
                {
                    root.Children.Add(new SignalTreeNodeModel(signal));
                }
            }
            return root;
        }

        /// <summary>
        /// 以新的过滤重建信号树，原树中已勾选的信号保持勾选
        /// </summary>
        public TreeNodeModel FilterSignalTree(ForceType forceType, ModalMethod method, TreeNodeModel root, List<string> filters)
        {
            HashSet<Signal> checkedSignals = new HashSet<Signal>(CheckedSignals(root));
            TreeNodeModel tree = GetSignalTree(forceType, method, filters);
            foreach (SignalTreeNodeModel node in tree.Children.OfType<SignalTreeNodeModel>())
            {
                node.IsChecked = checkedSignals.Contains(node.Signal);
            }
            return tree;
        }

        /// <summary>
        /// 把树中勾选、尚未加入的信号加入当前模态数据文件；数据文件不接受的信号(类型不符)不加入
        /// </summary>
        public void InsertSignals(TreeNodeModel root, ObservableCollection<SignalModel> signals, Action<SignalModel> signalChanged, Action<SignalModel> selectedChanged)
        {
            ModalData data = CurrentData;
            if (data == null || signals == null)
            {
                return;
            }
            foreach (Signal signal in CheckedSignals(root))
            {
                if (signals.Any(r => r.SerialNumber == signal.GetSerialNumber()))
                {
                    continue;
                }
                Signal modalSignal = data.AddSignal(signal);
                if (modalSignal != null)
                {
                    signals.Add(new SignalModel(modalSignal, signalChanged, selectedChanged));
                }
            }
        }

        /// <summary>
        /// 删除选中的信号
        /// </summary>
        public void RemoveSignals(ObservableCollection<SignalModel> signals)
        {
            if (signals == null)
            {
                return;
            }
            ModalData data = CurrentData;
            foreach (SignalModel model in signals.Where(r => r.IsSelected).ToList())
            {
                if (data != null)
                {
                    data.DelSignal(model.Signal);
                }
                signals.Remove(model);
            }
        }

        public void ClearSignals(ObservableCollection<SignalModel> signals)
        {
            ModalData data = CurrentData;
            if (data != null)
            {
                data.RemoveAllSignal();
            }
            if (signals != null)
            {
                signals.Clear();
            }
        }

        /// <summary>
        /// 当前模态数据记下工程参数中的模态方法
        /// </summary>
        public void ChangeModalMethod()
        {
            ModalData data = CurrentData;
            if (data != null)
            {
                data.Data.ModelExperMethod = ModelService.ST.ModelParam.Method;
            }
        }

        /// <summary>
        /// 当前模态数据记下校验是否通过
        /// </summary>
        public void ChangeValidateState(bool isValid)
        {
            ModalData data = CurrentData;
            if (data != null)
            {
                data.Data.IsValid = isValid;
            }
        }

        private static IEnumerable<Signal> CheckedSignals(TreeNodeModel node)
        {
            if (node == null)
            {
                yield break;
            }
            SignalTreeNodeModel signalNode = node as SignalTreeNodeModel;
            if (signalNode != null && signalNode.IsChecked)
            {
                yield return signalNode.Signal;
            }
            foreach (var child in node.Children)
            {
                foreach (var s in CheckedSignals(child))
                {
                    yield return s;
                }
            }
        }

        private static bool IsInFilters(Signal signal, List<string> filters)
        {
            if (filters == null)
            {
                return true;
            }
            string direction = CoordinateUtil.ConvertDirectionToString(signal.GetCoordinate(), signal.GetDirection());
            return direction != null && filters.Any(f => direction.StartsWith(f, StringComparison.Ordinal));
        }
    }
}
