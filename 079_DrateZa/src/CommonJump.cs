/*
 * Takes the first point and then every JumpCount-th point after it, judged only by the saved
 * count. JumpCount starts from the configured auto count, which is also the default on load. It is
 * written to and read from XML as a child value.
 */
using ObdeVio;
using System.Xml;

namespace DrateZa
{
    public class CommonJump : BaseJump
    {
        private const string Xml_JumpCount = "JumpCount";

        public int JumpCount { get; set; }

        public CommonJump()
        {
            JumpCount = ElecChemistryConfigHelper.AutoChouDianCount;
        }

        public override bool IsFeach(long pos, long saveDataCount)
        {
            // With a JumpCount of 5, a saveDataCount of 0, 4, 9 or 14 returns true. Any other
            // count returns false.
            if (0 == saveDataCount || (saveDataCount + 1) % JumpCount == 0)
                return true;
            else
                return false;
        }

        public override JumpType JumpType
        {
            get { return global::DrateZa.JumpType.Common; }
        }

        public override void SaveLayOut(XmlElement element)
        {
            ExtFun.AddChild(element, Xml_JumpCount, JumpCount);
        }

        public override void LoadLayOut(XmlNode node)
        {
            int jumpCount = ElecChemistryConfigHelper.AutoChouDianCount;
            ExtFun.GetValue(node, Xml_JumpCount, ref jumpCount);
            JumpCount = jumpCount;
        }

        public override BaseJump Clone()
        {
            // This is a shallow copy, and it is enough here because the only state is the int
            // JumpCount.
            return this.MemberwiseClone() as CommonJump;
        }

        public override void Dispose()
        {
        }
    }
}
