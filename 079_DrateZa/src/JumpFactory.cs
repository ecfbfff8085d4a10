/*
 * Creates a jump for a JumpType. Only Common is handled, so any other value returns null.
 */
namespace DrateZa
{
    public class JumpFactory
    {
        public static BaseJump CreateJump(JumpType jumpType)
        {
            BaseJump jump = null;

            switch (jumpType)
            {
                case JumpType.Common:
                    jump =  new CommonJump();
                    break;
            }

            return jump;
        }
    }
}
