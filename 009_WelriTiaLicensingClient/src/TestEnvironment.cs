/*
 * Process-wide static overrides for the machine name and hash, which InstallationInfo.Collect uses
 * in place of real values whenever they are non-null.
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
            // The hash is derived from the generated name, so the pair stays consistent.
            MachineHash = StringCipher.CreateSHA256(MachineName);
        }
    }
}
