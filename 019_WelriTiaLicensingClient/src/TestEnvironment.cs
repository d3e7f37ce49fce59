/*
 * Holds a settable machine name and hash: Randomize sets a name containing 16 random characters
 * plus its SHA-256 digest, and Reset sets both back to null.
 */
namespace WelriTia.Licensing.Client
{
    public static class TestEnvironment
    {
        public static string MachineName { get; set; }
        public static string MachineHash { get; set; }

        public static void Reset()
        {
            MachineName = null;
            MachineHash = null;
        }
        public static void Randomize()
        {
            MachineName = "Test Machine (" + StringCipher.GetRandomString(16) + ")";
            MachineHash = StringCipher.CreateSHA256(MachineName);
        }
    }
}
