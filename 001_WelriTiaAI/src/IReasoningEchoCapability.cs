/*
 * Declares a per endpoint and model setting that callers query, or mark required or forbidden.
 */
namespace WelriTia.AI
{
    internal interface IReasoningEchoCapability
    {
        bool IsEchoRequired(string endpoint, string model);
        void SetRequired(string endpoint, string model);
        void SetForbidden(string endpoint, string model);
    }
}
