using WelriTia.Shared.Services;
using Xunit;

namespace WelriTia.Shared.Tests
{
    /// <summary>VB date format conversion, through the lexer generated from the grammar.</summary>
    public class VbFormatStringTests
    {
        [Fact]
        public void VbDateFormatIsConvertedToDotNet()
        {
            Assert.Equal("dd/MM/yyyy\\ HH:mm:ss", FormatStringConverter.ConvertDateTimeFormatStringFromVb("dd/mm/yyyy hh:nn:ss"));
        }

        [Theory]
        // an AM/PM designator makes hours 12-hour; m after an hour stays minutes
        [InlineData("h:m AM/PM", "h:m\\ tt")]
        // named formats and literal words
        [InlineData("Short Date", "d")]
        [InlineData("Long Date", "D")]
        [InlineData("Long Time", "T")]
        [InlineData("mmm d\"th\" at", "MMM\\ d\"th\"\\ \"at\"")]
        public void ConversionRules(string vb, string expected)
        {
            Assert.Equal(expected, FormatStringConverter.ConvertDateTimeFormatStringFromVb(vb));
        }
    }
}
