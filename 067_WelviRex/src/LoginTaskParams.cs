/*
 * Carries one camera's connection settings, plus the shared result array and the slot index that
 * its connect task fills in.
 */
namespace WelviRex
{
    public class LoginTaskParams
    {
        public const int millisecondsWait = 3000;

        public string Server { get; set; }
        public string IP { get; set; }
        public short Port { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public DHInnoView[] Devices { get; set; }
        public int Index { get; set; }
    }
}
