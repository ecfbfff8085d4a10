/*
 * Sets up the modal analysis measurement module. On initialization it registers the MISO, SIMO and
 * MIMO experiment methods, with MISO as the default. Load only points the data file store at the
 * project folder, loads the tree and runs the base load when a project path is set.
 */
using System.IO;

using AnalysisInterface;

namespace ModalAnalysis
{
    /// <summary>
    /// 模态分析模块
    /// </summary>
    public class MAModel : BaseModel
    {
        protected override void Initialization()
        {
            this.method = MeasureType.MA;

            this.fileFilter = 4812;
            this.defaultMethod = new MISO();
            this.experimentMethods.Add(this.defaultMethod);
            ExperimentMethod em = new SIMO();
            this.experimentMethods.Add(em);

            MIMO mm = new MIMO();
            this.experimentMethods.Add(mm);
            this.HasExperimentMethods = true;
        }

        public override void Load()
        {
            if (MAGlobal.ST.ProjectPath != null)
            {
                this.DataFile.DirectoryPath = Path.Combine(MAGlobal.ST.ProjectPath, ObdeVio.MultiLanguage.GetText(4438));
                this.DataFile.Extension = MAGlobal.ST.MAExt;
                this.LoadTreeData();
                base.Load();
            }
        }

        /// <summary>
        /// Fixed signal type code reported to the base model.
        /// </summary>
        protected override int SignalType
        {
            get { return 26; }
        }
    }
}
