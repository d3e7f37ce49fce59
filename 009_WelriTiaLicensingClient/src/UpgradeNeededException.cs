/*
 * A LicensingException subtype that callers can catch on its own; it carries only a message.
 */
namespace WelriTia.Licensing.Client
{
    public class UpgradeNeededException : LicensingException
    {
        public UpgradeNeededException(string message) : base(message)
        {
        }
    }
}
