/*
 * Event payload naming the tabular object whose perspective value changed, fixed once the
 * constructor sets it.
 */
namespace WelriTia.TOMWrapper
{
    public class PerspectiveValueChangedEventArgs
    {
        public PerspectiveValueChangedEventArgs(ITabularObject tabularObject)
        {
            this.TabularObject = tabularObject;
        }

        public ITabularObject TabularObject { get; private set; }
    }
}
