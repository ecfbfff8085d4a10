/*
 * Base for torque algorithms that keep their results in a data file of their own, named by a GUID
 * plus a type-specific suffix, and that own one position index shared with every torque signal
 * they create. Signals made through CreateSignal are wired to the same data operator and index.
 * After loading or cloning, InitAllDesSignal wires the destination signals in the same way. The
 * file name and suffix are stored in XML and are restored before the file is opened. StopSample
 * writes the final file length and clears the index on the algorithm that holds the saved data.
 */
using System;
using Channel;
using System.Xml;
using DHB = ObdeVio.ExtFun;
using ObdeVio;




namespace Algorithm
{
    public class TorqueAlgorithm :DHHardwareAlgorithm
    {
        public TorqueAlgorithm()
        {
            // Each new algorithm gets a unique file name; loading or cloning replaces it with the
            // stored one.
            m_FileName = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// A single index instance is handed to every torque signal by reference, so positions
        /// recorded during sampling are the ones signal reads use; StopSample resets it.
        /// </summary>
        protected StaticPosProcessEx m_lstDataPos=new StaticPosProcessEx();


        public override void  CloseFile()
        {
            // Closes the torque data file after whatever the base closes.
            base.CloseFile();
            m_DataOperator.CloseFile();
        }

        public override  void DelAllFile()
        {
            base.DelAllFile();
            m_DataOperator.DelFile();
        }

        public string GetFilePath()
        {
            return m_DataOperator.DataFilePath;
        }
        public Int32 GetFileHeadSize()
        {
            return m_DataOperator.GetFileHeadSize();
        }

        #region 扭矩算法生成信号
        /// <summary>
        /// Gives each destination signal that is a TorqueSignal this algorithm's index and data
        /// operator; other signal types are skipped. Load and clone call it after opening the file.
        /// </summary>
        protected void InitAllDesSignal()
        {
            for (int i = 0; i < DesSignals.Count; i++)
            {
                TorqueSignal torsignal = DesSignals[i] as TorqueSignal;
                if (torsignal != null)
                {
                    torsignal.SetDataIndex(m_lstDataPos);
                    torsignal.SetDataOperator(m_DataOperator);
                }
                
            }
        }
        #endregion

        public override void SaveAlgorithm(XmlElement node)
        {
            base.SaveAlgorithm(node);
            DHB.AddChild(node, "FileName", m_FileName);
            DHB.AddChild(node, "FileSuffix", m_FileSuffix);
        }

        /// <summary>
        /// The file name and suffix are read before the base load and before CreateOrOpenFile, so
        /// the file opened is the saved one and not the GUID from the constructor.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew,           bool bOnLine)
        {
            DHB.GetValue(node, "FileName", ref m_FileName);
            DHB.GetValue(node, "FileSuffix", ref m_FileSuffix);
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);

            CreateOrOpenFile(strDirectory, bNew);
            InitAllDesSignal();

        }
        /// <summary>
        /// The clone keeps the same file name and suffix, opens that file in strDirectory and wires
        /// its signals to its own index and operator.
        /// </summary>
        public override DHAlgorithm  Clone(Group cloneParentGroup, PassParam passparam,string strDirectory, bool bNew)
        {
            TorqueAlgorithm cloneAlg = (TorqueAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            cloneAlg.m_FileName = m_FileName;
            cloneAlg.m_FileSuffix = m_FileSuffix;
            cloneAlg.CreateOrOpenFile(strDirectory, bNew);
            cloneAlg.InitAllDesSignal();
            return cloneAlg;
        }

       /// <summary>
       /// Empty overrides, so unit and coordinate changes on the signals trigger no action in this
       /// algorithm.
       /// </summary>
       protected override void signal_EventUnitChanged(object sender, SignalInfoChangeEventArgs e)
        {
        }

        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
        }
        public override Signal CreateSignal(int _type)
        {
            Signal cloneSignal =  CreateTorqueSignal(_type);
            return cloneSignal;
        }

        //创建扭矩算法的用到的信号
        protected TorqueSignal CreateTorqueSignal(int _Type)
        {
            // Builds a signal of the given type and sets its unit and initial axis range: instant
            // and average deg/s run 0 to 30000, torque deg/s -10000 to 10000, and torque deg -10
            // to 10. Other types keep their defaults. The signal is then wired to the shared
            // operator and index and registered as a destination signal.
            TorqueSignal newSignal = CreateInstance(_Type);
            InitSignal(newSignal);

            int type = _Type;
            switch (type)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_INSTANT_DEG_S:
                case SIGNAL_TYPE.SIGNAL_TYPE_AVERAGE_DEG_S:
                    {
                        newSignal.SetUnit("deg/s");
                        newSignal.UpdateMaxMinCoordValue(30000F, 0);
                        break;
                    }
                case SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG_S:
                    {
                        newSignal.SetUnit("deg/s");
                        newSignal.UpdateMaxMinCoordValue(10000F, -10000F);
                        break;
                    }
                case SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG:
                    {
                        newSignal.SetUnit("deg");
                        newSignal.UpdateMaxMinCoordValue(10F, -10F);
                        break;
                    }
                default:
                    break;
            }
            
            newSignal.SetDataOperator(m_DataOperator);
           newSignal.SetDataIndex(m_lstDataPos);
            this.AddDesSignal(newSignal);
            return newSignal;
        }

         /// <summary>
         /// Maps a signal type to its class; any other type gives null.
         /// </summary>
         protected TorqueSignal CreateInstance(int _SignalType)
        {
            TorqueSignal newSignal = null;
            int type = _SignalType;
            switch (type)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_INSTANT_DEG_S:
                    {
                        newSignal = new TorqueInsantDeg_SSignal();
                        break;
                    }
                case SIGNAL_TYPE.SIGNAL_TYPE_AVERAGE_DEG_S:
                    {
                        newSignal = new TorqueAverageDeg_SSignal();
                        break;
                    }
                 case SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG_S:
                    {
                        newSignal = new TorqueDeg_SSignal();
                        break;
                    }
                case SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG:
                    {
                        newSignal = new TorqueDegSignal();
                        break;
                    }
                default:
                    break;
            }

            return newSignal;
        }
        
         /// <summary>
         /// Online, the saved data lives in the algorithm returned by GetSaveDataAlgorithm;
         /// offline, this algorithm saves its own. That algorithm's file length is written and its
         /// index cleared before the base stops sampling.
         /// </summary>
         public override void StopSample()
        {
            TorqueAlgorithm savedataAlgorithm = GetSaveDataAlgorithm(true) as TorqueAlgorithm;

            if (m_IsOnLineStatus == false)
            {
                savedataAlgorithm = this;
            }

            if (savedataAlgorithm != null)
            {
                savedataAlgorithm.m_DataOperator.ModifyFileLength();
                savedataAlgorithm.m_lstDataPos.Reset();
            }
            base.StopSample();
        }
    }
}
