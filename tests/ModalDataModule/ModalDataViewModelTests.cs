extern alias ModalDataModule;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Algorithm;
using MilaRix;
using PelviFen;
using Xunit;
using ZalneBex;
using MR = ModalDataModule::MilaRix;

namespace Tests.ModalDataModuleTests
{
    // The modal data module (ModalDataModule, on DHBaseModule: WPF) hands its work to ModalDataViewModel:
    // it lists the project's signals of the kind the measure method takes, filtered by direction, and puts
    // the chosen ones into the current modal data file, checking them as it goes.
    public class ModalDataViewModelTests
    {
        /// <summary>
        /// The host's project as the modal data services read it. The program's project, DHProject, holds a
        /// WPF window field Mono cannot load, so the test answers the calls the services make: an open project
        /// with a folder, its events, and FindSignal by signal type.
        /// </summary>
        class ProjectHost : RealProxy
        {
            public static readonly List<Signal> Signals = new List<Signal>();
            public static readonly string Dir = Path.Combine(Path.GetTempPath(), "clg_modaldata_" + Path.GetRandomFileName()) + Path.DirectorySeparatorChar;

            public ProjectHost() : base(typeof(IProject)) { }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                switch (call.MethodName)
                {
                    case "IsOpenProject":
                        return new ReturnMessage(true, null, 0, call.LogicalCallContext, call);
                    case "GetProjectDir":
                        return new ReturnMessage(Dir, null, 0, call.LogicalCallContext, call);
                    case "add_EventProjectOpen":
                    case "add_EventProjectClosing":
                        return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
                    case "FindSignal":
                        if (call.ArgCount == 4)
                        {
                            List<int> types = (List<int>)call.Args[0];
                            List<Signal> found = Signals.Where(s => types.Contains(s.GetSignalType())).ToList();
                            return new ReturnMessage(null, new object[] { types, found, call.Args[2], call.Args[3] }, 4, call.LogicalCallContext, call);
                        }
                        break;
                }
                throw new NotSupportedException(call.MethodName);
            }
        }

        static readonly IProject Project = Init();

        static IProject Init()
        {
            Directory.CreateDirectory(ProjectHost.Dir);
            IProject project = (IProject)new ProjectHost().GetTransparentProxy();
            ModelService.ST.Init(project);
            return project;
        }

        // a recorded time signal (type 1) at a measuring point, in a coordinate system and direction
        static Signal TimeSignal(string name, int node, int coordinate, int direction)
        {
            float[] data = new float[256];
            for (int i = 0; i < data.Length; i++)
                data[i] = (float)Math.Sin(2 * Math.PI * i / 32.0);
            Signal signal = Signal.CreateSignal(0, "m/s^2", 256f, 10, -10, 1, 0, name, 256, 1, data.Length, null);
            signal.SaveSerialDataToBuffer(0, 0, data.Length, data, 0, false);
            signal.SetMeaNodeID(node);
            signal.SetCoordinate(coordinate);
            signal.SetDirection(direction);
            return signal;
        }

        static object Call(object o, string method)
        {
            return o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
        }

        // The view model as the module leaves it once the measure method without a force hammer is chosen
        // and a new modal data file is made. Choosing it through SelectedForceType first asks (DHMsgBox, a
        // WPF window) whether to save, which Mono cannot load, so the steps after that prompt are taken here:
        // the direction filters, the force type, a new data file and the signal tree.
        static MR.ModalDataViewModel ViewModel(List<IEnumerable<Signal>> charted)
        {
            MR.ModalDataViewModel vm = new MR.ModalDataViewModel(() => Project, s => charted.Add(s));
            Call(vm, "InitializeFilters");
            typeof(MR.ModalDataViewModel).GetField("m_SelectedForceType", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(vm, new MR.ForceTypeModel("", ForceType.NOMEASURE_FORCE, true, null));
            ModelService.ST.ModelParam.MeasureForceType = ForceType.NOMEASURE_FORCE;
            ModelService.ST.ModalData.CreateDefaultModalData(ForceType.NOMEASURE_FORCE);
            Call(vm, "ResetTreeNodeModel");
            return vm;
        }

        [Fact]
        public void CheckedSignalsOfTheFilteredTreeGoIntoTheModalDataFile()
        {
            ProjectHost.Signals.Clear();
            Signal x = TimeSignal("X1", 1, 0, 0);       // X+
            Signal r = TimeSignal("R1", 2, 1, 0);       // R+ (cylindrical)
            Signal frf = Signal.CreateSignal(0, "", 256f, 1, -1, 26, 1, "H1", 256);
            ProjectHost.Signals.AddRange(new[] { x, r, frf });
            List<IEnumerable<Signal>> charted = new List<IEnumerable<Signal>>();
            MR.ModalDataViewModel vm = ViewModel(charted);

            // without a force hammer the tree lists time signals, and only those in X, Y or Z
            Assert.Equal(ForceType.NOMEASURE_FORCE, vm.SelectedForceType.ForceType);
            MR.TreeNodeModel root = vm.SignalTree.Single();
            MR.SignalTreeNodeModel node = Assert.IsType<MR.SignalTreeNodeModel>(root.Children.Single());
            Assert.Same(x, node.Signal);

            node.IsChecked = true;
            vm.InsertSignalsCommand.Execute(null);
            MR.SignalModel added = vm.Signals.Single();
            Assert.Equal(x.GetSerialNumber(), added.SerialNumber);
            Assert.Equal(1, added.MeasureNumber);
            Assert.True(vm.IsDataContentChanged);
            ModalData file = ModelService.ST.ModalData.GetCurSelModalData(ForceType.NOMEASURE_FORCE);
            Assert.Same(added.Signal, file.Data.Signals.Single());

            // inserting again adds nothing twice
            vm.InsertSignalsCommand.Execute(null);
            Assert.Single(vm.Signals);

            // choosing the R direction too lists the cylindrical signal, keeping the check on the first
            vm.Filters.Single(f => f.TypeName == "R").IsSelected = true;
            root = vm.SignalTree.Single();
            Assert.Equal(2, root.Children.Count);
            Assert.True(root.Children.OfType<MR.SignalTreeNodeModel>().Single(n => n.Signal == x).IsChecked);
            Assert.False(root.Children.OfType<MR.SignalTreeNodeModel>().Single(n => n.Signal == r).IsChecked);
        }

        [Fact]
        public void TwoSignalsAtOnePointAndDirectionFailTheCheckAndMarkTheFileInvalid()
        {
            ProjectHost.Signals.Clear();
            Signal a = TimeSignal("A", 5, 0, 2);        // Y+
            Signal b = TimeSignal("B", 5, 0, 2);
            ProjectHost.Signals.AddRange(new[] { a, b });
            MR.ModalDataViewModel vm = ViewModel(new List<IEnumerable<Signal>>());
            MR.TreeNodeModel root = vm.SignalTree.Single();
            root.Children.First().IsChecked = true;
            vm.InsertSignalsCommand.Execute(null);
            Assert.False(vm.IsValidateFailed);

            root.Children.Last().IsChecked = true;
            vm.InsertSignalsCommand.Execute(null);
            Assert.Equal(2, vm.Signals.Count);
            Assert.True(vm.IsValidateFailed);
            Assert.All(vm.Signals, s => Assert.True(s.IsError));
            Assert.False(ModelService.ST.ModalData.GetCurSelModalData(ForceType.NOMEASURE_FORCE).Data.IsValid);

            // removing the selected one clears the fault
            vm.Signals.Last().IsSelected = true;
            vm.RemoveSignalsCommand.Execute(null);
            Assert.Single(vm.Signals);
            Assert.False(vm.IsValidateFailed);
            Assert.True(ModelService.ST.ModalData.GetCurSelModalData(ForceType.NOMEASURE_FORCE).Data.IsValid);
        }
        // Save-as that picks the current file itself, as FileService.ResaveFile does after its dialog: the file
        // is saved under the chosen name and then copied to the chosen path.
        [Fact]
        public void ResavingTheFileUnderItsOwnPathKeepsItsSignals()
        {
            ProjectHost.Signals.Clear();
            ProjectHost.Signals.Add(TimeSignal("X1", 1, 0, 0));
            MR.ModalDataViewModel vm = ViewModel(new List<IEnumerable<Signal>>());
            vm.SignalTree.Single().Children.Single().IsChecked = true;
            vm.InsertSignalsCommand.Execute(null);
            string path = ModelService.ST.ModalData.GetCurSelModalData(ForceType.NOMEASURE_FORCE).DataPath;

            ModelService.ST.ModalData.SaveCurSelModalData(ForceType.NOMEASURE_FORCE, path);
            Assert.True(ModelService.ST.ModalData.SaveToCurSelModalData(ForceType.NOMEASURE_FORCE, path));

            Assert.True(File.Exists(path));
            Assert.Single(ModelService.ST.ModalData.RevertCurSelModalData(ForceType.NOMEASURE_FORCE).Data.Signals);
        }
        // Recorded FRFs (the FRF step's transfer signals, reading their block of complex lines from their own
        // file) put into the modal data file of the measured-force method keep every line, real and imaginary,
        // through saving and reopening, and the peak fit of the reopened lines finds the modes.
        [Fact]
        public void RecordedFRFsKeepAllTheirLinesInTheModalDataFileAndTheFitFindsTheModes()
        {
            const int lines = 2001, block = 5120;      // 0 .. 200 Hz in 0.1 Hz lines: 2000 * 2.56 points at 512 Hz
            ModalResourceData rd = Tests.ModalIDMeasure.PeakFDTests.Resource(lines);
            ModelService.ST.ModelParam.MeasureForceType = ForceType.MEASUER_FORCE;
            ModalData file = ModelService.ST.ModalData.CreateDefaultModalData(ForceType.MEASUER_FORCE);
            for (int c = 0; c < 2; c++)
            {
                float[] block2 = new float[2 * block];
                for (int i = 0; i < lines; i++)
                {
                    block2[2 * i] = (float)rd.FRFre[c * lines + i];
                    block2[2 * i + 1] = (float)rd.FRFim[c * lines + i];
                }
                TransferSignal frf = new TransferSignal();
                frf.SetSampleFreq(512f);
                frf.SetAnalysisBlockSize(block);
                SourceDataOperator op = new SourceDataOperator();
                op.SetFileHeadSize(4096);
                op.SetParam(new CDataCollect(), 4 * block * 2, 1, 512f);
                Assert.True(op.OpenFile(ProjectHost.Dir + "H" + c + Path.GetRandomFileName(), true));
                op.SaveBlockData(0, block2, block2.Length);
                frf.SetDataOperator(op);
                Assert.NotNull(file.AddSignal(frf));
            }
            Assert.True(file.SaveToFile());
            Assert.True(file.Load());

            for (int c = 0; c < 2; c++)
            {
                float[] y, x;
                Assert.Equal(lines, ModalDataInfo.ReadBlockSignalData(file.Data.Signals[c], 0, lines, out y, out x));
                for (int i = 0; i < lines; i++)
                {
                    Assert.Equal((float)rd.FRFre[c * lines + i], y[2 * i]);
                    Assert.Equal((float)rd.FRFim[c * lines + i], y[2 * i + 1]);
                    rd.FRFre[c * lines + i] = y[2 * i];
                    rd.FRFim[c * lines + i] = y[2 * i + 1];
                }
            }
            DestinationData result = new PeakFD { ResourceData = rd }.CalData();
            Assert.Equal(50.0, result.Freq[0], 1);
            Assert.Equal(120.0, result.Freq[1], 1);
        }
    }
}
