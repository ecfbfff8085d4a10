/*
 * Abstract rule that decides, from a position and the count of already saved data, whether a point
 * is taken, and that persists itself to XML and clones itself.
 */
using System.Xml;
using ObdeVio;

namespace DrateZa
{
    public abstract class BaseJump
    {
        public const string Xml_Jump = "Jump";
        public const string Xml_JumpType = "JumpType";

        public abstract bool IsFeach(long pos, long saveDataCount);
        public abstract JumpType JumpType { get; }

        public abstract void SaveLayOut(XmlElement element);
        public abstract void LoadLayOut(XmlNode node);
        public abstract BaseJump Clone();

        public abstract void Dispose();
    }
}
