/*
 * Acoustics analysis that builds its group objects from a numeric group type. CreateGroup makes a
 * concrete group, initializes it and registers it with the analysis. CreatePrjGroup only
 * constructs a project-level group and does not register it. EditAlgorithm opens the sound-matrix
 * editor for signals of the matching type.
 */
using System;
using Common;
using ObdeVio;
using System.Windows;

namespace Algorithm
{
    public class AnalysisAcoustics : Analysis
    {
        public AnalysisAcoustics()
        {
            m_AnalysisMethodType = "4735A532-3D51-4356-9EBA-BEB2F7A13611";
        }

        /// <summary>
        /// Each case creates, initializes and registers one group type; any value with no case
        /// returns null and adds nothing.
        /// </summary>
        public override Group CreateGroup(int grouptype)
        {
            Group newGroup = null;

            switch (grouptype)
            {
                case (int)AcousticsGroupType.Sound_Press:
                    newGroup = CreateNewGroup<SoundPressGroup>();
                    break;

                case (int)AcousticsGroupType.Sound_I:
                    newGroup = CreateNewGroup<SIGroup>();
                    break;

                case (int)AcousticsGroupType.Sound_E:
                    newGroup = CreateNewGroup<SEGroup>();
                    break;

                case (int)AcousticsGroupType.Sound_Matrix:
                    newGroup = CreateNewGroup<SoundMatrixGroup>();
                    break;
                case (int)AcousticsGroupType.LanguageDefinition:
                    newGroup = CreateNewGroup<LanguageDefinitionGroup>();
                    break;

                case (int)AcousticsGroupType.Sound_Coefficient:
                    newGroup = CreateNewGroup<SoundCoefficientGroup>();
                    break;
            }
            
            return newGroup;
        }

        /// <summary>
        /// Does nothing when either argument is null or the signal is not a sound-matrix signal;
        /// otherwise the editor gets this analysis, the signal lookup and the project.
        /// </summary>
        public override void EditAlgorithm(Signal dessignal, ILookupSignal _ILookupSignal, IProject _iproject)
        {
            if (dessignal == null || _ILookupSignal == null)
                return;

            if (dessignal.GetSignalType() == (int)Common.SignalPropertyEnum.SoundMart)
            {
                SoundMartixEdit edit = new SoundMartixEdit();
                edit.SetInterface(this, _ILookupSignal, _iproject);
            }
        }
        /// <summary>
        /// Needs a public parameterless constructor on T. InitGroup runs before AddGroup, so a
        /// group is only registered once it is initialized.
        /// </summary>
        protected T CreateNewGroup<T>() where T : Group
        {
            T newGroup = Activator.CreateInstance<T>();

            InitGroup(newGroup);


            
            AddGroup(newGroup);

            return newGroup;
        }

        public override string GetFileName()
        {
            return "AnalysisAcoustics";
        }

        /// <summary>
        /// Unlike CreateGroup, this uses plain construction with no InitGroup or AddGroup, so the
        /// caller decides what to do with the result; unknown types return null.
        /// </summary>
        public override Group CreatePrjGroup(int groupType)
        {
            Group newGroup = null;

            switch (groupType)
            {
                case (int)AcousticsGroupType.SPW:
                    newGroup = new SPWGroup();
                    break;

                case (int)AcousticsGroupType.Strength_Map:
                    newGroup = new StrengMapGroup();
                    break;
            }

            return newGroup;
        }
    }
}
