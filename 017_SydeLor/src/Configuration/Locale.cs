namespace SydeLor.Configuration;

// Breaking change - values significant.
public enum Locale
{
    US=0,
    NonUS=1,
    en_US = US,
    English = US,
    European = NonUS,
}
