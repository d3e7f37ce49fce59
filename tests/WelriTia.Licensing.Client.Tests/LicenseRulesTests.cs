/*
 * Checks the licence rules that need no server: key format checks, the machine hash, and what an
 * ActivationInfo derives from its type and custom-data tokens. The title test replaces the static
 * Dating.DateService with a fixed clock and sets it back to null in finally, so the clock cannot
 * leak into other tests.
 */
using System;
using Xunit;

namespace WelriTia.Licensing.Client.Tests;

public class LicenseRulesTests
{
    [Theory]
    [InlineData(null)]
    [InlineData("ABCDE-FGHIJ-KLMNO-PQRST-UVWX")]       // 24 letters
    [InlineData("ABCDE-FGHIJ-KLMNO-PQRST-UVWXY")]      // checksum letters wrong
    public void ValidateKeyHash_RejectsMalformedKeys(string? key) => Assert.False(LicenseChecker.ValidateKeyHash(key));

    [Fact]
    public void GetMachineHash_IsStableSha256()
    {
        var hash = MachineInfo.GetMachineHash();
        Assert.Equal(hash, MachineInfo.GetMachineHash());
        // A SHA-256 digest is 32 bytes, so the base64 text must decode to exactly that length.
        Assert.Equal(32, Convert.FromBase64String(hash).Length);
    }

    /// <summary>
    /// Tokens in CustomData are split on ';' and matched regardless of case: daxo-p gives Always,
    /// and NO-DAXO gives Never even when DAXO-P follows. Without a deciding token the type decides,
    /// as with Enterprise and no data, which gives WhenPaid.
    /// </summary>
    [Theory]
    [InlineData(LicenseType.Enterprise, "NO-DAXO; DAXO-P", ThirdPartyServiceEligibility.Never)]
    [InlineData(LicenseType.Standard, "X001;daxo-p", ThirdPartyServiceEligibility.Always)]
    [InlineData(LicenseType.Enterprise, null, ThirdPartyServiceEligibility.WhenPaid)]
    [InlineData(LicenseType.Standard, "X001 ; daxo ", ThirdPartyServiceEligibility.WhenPaid)]
    [InlineData(LicenseType.Trial30, "DAXOX", ThirdPartyServiceEligibility.Never)]
    public void DaxOptimizerEligibility_FollowsTokensThenType(LicenseType type, string? customData, ThirdPartyServiceEligibility expected) =>
        Assert.Equal(expected, new ActivationInfo { Type = type, CustomData = customData }.GetDaxOptimizerEligibility());

    [Theory]
    [InlineData(LicenseType.Trial90, null, true)]
    [InlineData(LicenseType.Standard, null, false)]
    [InlineData(LicenseType.PbiDesktop, "X002; anyxmla", true)]
    public void AllowAnyXmlaEndpoint_ByTypeOrToken(LicenseType type, string? customData, bool expected) =>
        Assert.Equal(expected, new ActivationInfo { Type = type, CustomData = customData }.GetAllowAnyXmlaEndpoint());

    [Fact]
    public void TitleSuffix_ShowsOrganisationCustomTitleTrialDaysOrEdition()
    {
        Dating.DateService = new OffsetDateService(new DateTime(2030, 1, 1, 0, 0, 0, DateTimeKind.Utc));
        try
        {
            Assert.Equal("Contoso (NGO)", new ActivationInfo { Organization = "Contoso", CustomData = "X001", Type = LicenseType.Standard }.GetTitleSuffix());
            // An X004 token sets the title to the text after its ':'.
            Assert.Equal("My Title", new ActivationInfo { CustomData = "DAXO;X004:My Title", Type = LicenseType.Standard }.GetTitleSuffix());
            // The fixed clock is nine and a half days before this expiry and the suffix shows 9,
            // so partial days are dropped.
            Assert.Equal("EVALUATION - 9 days remaining", new ActivationInfo { Type = LicenseType.Trial30, Expiry = new DateTime(2030, 1, 10, 12, 0, 0, DateTimeKind.Utc) }.GetTitleSuffix());
            Assert.Equal("Business Edition", new ActivationInfo { Type = LicenseType.Standard }.GetTitleSuffix());
        }
        finally { Dating.DateService = null; }
    }

    [Fact]
    public void Edition_UnknownTypeThrows() =>
        Assert.Throws<NotSupportedException>(() => new ActivationInfo { Type = LicenseType.Null }.GetEdition());
}
