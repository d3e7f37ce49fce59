namespace WelriTia.Shared.Services
{
    /// <summary>
    /// The locally running instance the open model is connected to (see <see cref="LocalInstanceType"/>).
    /// </summary>
    public class LocalInstance
    {
        public LocalInstanceType Type { get; init; }
    }
}
