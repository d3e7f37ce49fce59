/*
 * Event payload naming the tabular object whose translation value changed, fixed once the
 * constructor sets it.
 */
namespace WelriTia.TOMWrapper
{
    public class TranslationValueChangedEventArgs
    {
        public TranslationValueChangedEventArgs(ITabularObject tabularObject)
        {
            this.TabularObject = tabularObject;
        }
        
        public ITabularObject TabularObject { get; private set; }
    }
}
