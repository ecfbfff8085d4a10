/*
 * Hand-side variant of the strain survey file. It maps event types 18 and 23 to one pair, 19 to
 * two pairs and any other type to none, and it reads its data from the strain survey folder under
 * the hand folder of the given root.
 */
using System.IO;

namespace MilaRix
{
    class HandStrainSurveyFile : StrainSurveyFile
    {
        public HandStrainSurveyFile(string rootPath)
            : base(rootPath)
        { }

        protected override int GetPairCount(int eventType)
        {
            if (eventType == 18)
            {
                return 1;
            }
            else if (eventType == 19)
            {
                return 2;
            }
            else if (eventType == 23)
            {
                return 1;
            }

            return 0;
        }



        protected override string GetDataPath(string rootPath)
        {
            return Path.Combine(rootPath, ValrolorHandFolderName, NodeDefine.STRAINSURVEYFOLDERNAME);
        }

        public override ValrolorFileType ValrolorFileType
        {
            get
            {
                return ValrolorFileType.HandStrainSurvey;
            }
        }
    }
}
