/*
 * Defines the objects that RequestHelper deserializes from licensing server replies, plus the
 * clock used for license dates. Dating is the static entry point: it reads the time from whichever
 * IDateService is assigned and falls back to the UTC clock when none is. OffsetDateService shifts
 * the real UTC clock by a stored offset, so callers can move time forward or pin it to a chosen
 * moment.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Text.Json.Serialization;

namespace WelriTia.Licensing.Client
{
    public class ActivationResponse
    {
        /// <summary>
        /// Enum values travel as their names under both JSON libraries, so renaming a member of
        /// ActivationStatus or ActivationReason changes how server replies are parsed.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
        [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
        public ActivationStatus Status { get; set; }
        [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
        [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
        public ActivationReason Reason { get; set; }
        public string ActivationKey { get; set; }
        /// <summary>
        /// Newtonsoft calls these ShouldSerialize methods by convention: ActivationKey is written
        /// only when non-empty and TaxInfoNeeded only when true.
        /// </summary>
        public bool ShouldSerializeActivationKey() => !String.IsNullOrEmpty(ActivationKey);
        public bool TaxInfoNeeded { get; set; }
        public bool ShouldSerializeTaxInfoNeeded() => TaxInfoNeeded;

        protected ActivationResponse()
        {
        }
    }

    public class TrialActivationResponse : ActivationResponse
    {
        public string TrialLicenseKey { get; set; }
    }

    public class CheckInResponse
    {
        public bool LicenseValid { get; set; }
        public CheckInConfig Config { get; set; }
        public ExpirationNotification ExpirationNotification { get; set; }
    }

    public class CheckInConfig
    {

    }

    public class ExpirationNotification
    {

    }

    public class CheckLicenseResponse
    {
        public bool IsValid { get; set; }
        public bool IsMultiUser { get; set; }
    }

    public class DateService : IDateService
    {
        public DateTime Now => DateTime.UtcNow;
    }

    public class OffsetDateService : IDateService
    {
        public TimeSpan Offset { get; set; }
        public OffsetDateService(int offsetDays = 0)
        {
            Offset = new TimeSpan(offsetDays, 0, 0, 0);
        }

        public void AddHours(int hours, int minutes = 0)
        {
            Offset += new TimeSpan(hours, minutes, 0, 0);
        }

        public OffsetDateService(TimeSpan offset)
        {
            Offset = offset;
        }

        public DateTime Now => DateTime.UtcNow + Offset;

        /// <summary>
        /// The offset is taken against the clock at construction, so Now starts at about
        /// currentTime and then advances in real time; a target one hour ahead gives an offset of
        /// roughly +1:00:00.
        /// </summary>
        public OffsetDateService(DateTime currentTime)
        {
            Offset = currentTime - DateTime.UtcNow;
        }
    }

    public static class Dating
    {
        public static IDateService DateService { get; set; }
        /// <summary>
        /// With no DateService assigned, Now and Today fall back to the real UTC clock.
        /// </summary>
        public static DateTime Now => DateService?.Now ?? DateTime.UtcNow;
        public static DateTime Today => DateService?.Now.Date ?? DateTime.UtcNow.Date;

        public static DateTime Latest(DateTime value1, DateTime value2) => value1 > value2 ? value1 : value2;
        public static DateTime Earliest(DateTime value1, DateTime value2) => value1 < value2 ? value1 : value2;
    }
}
