/*
 * Calls StrUtil and MiscUtils directly, with no site, pinning their handling of punctuation, case,
 * null, empty and invalid input.
 */
using System;
using HandheldApp;
using Xunit;

public class UtilTests
{
    [Fact]
    public void ConvertCountryStripsPunctuationBeforeMatchingAndLeavesOthersAsGiven()
    {
        Assert.Equal("United States", StrUtil.ConvertCountry("U.S.A."));
        Assert.Equal("United States", StrUtil.ConvertCountry("united states of america"));
        // With no match the input comes back unchanged, trailing period included.
        Assert.Equal("Canada.", StrUtil.ConvertCountry("Canada."));
        Assert.Null(StrUtil.ConvertCountry(null));
    }

    [Fact]
    public void CompareIgnoresCaseAndTreatsNullAndEmptyAlike()
    {
        Assert.True(StrUtil.Compare("", null));
        Assert.True(StrUtil.Compare("usa", "USA"));
        Assert.False(StrUtil.Compare("", "USA"));
    }

    [Fact]
    public void StringToEnumDefaultsToTheLowestValueOnlyForEmptyNames()
    {
        // Only an empty name falls back to a default. Names match case-sensitively, so "true"
        // throws.
        Assert.Equal(TriState.Unknown, StrUtil.StringToEnum(typeof(TriState), ""));
        Assert.Equal(TriState.True, StrUtil.StringToEnum(typeof(TriState), "True"));
        Assert.Throws<ArgumentException>(() => StrUtil.StringToEnum(typeof(TriState), "true"));
        // A type that is not an enum throws rather than converting.
        Assert.Throws<ArgumentNullException>(() => StrUtil.StringToEnum(typeof(string), "x"));
    }

    [Fact]
    public void ConvertIntegerFallsBackToTheDefaultOnlyForNull()
    {
        Assert.Equal(7, MiscUtils.ConvertInteger(null, 7));
        Assert.Equal(42, MiscUtils.ConvertInteger("42", 7));
        // Text that is not a number throws rather than using the default.
        Assert.Throws<FormatException>(() => MiscUtils.ConvertInteger("abc", 7));
    }

    [Fact]
    public void ConvertEnumTakesANameOrANumber()
    {
        Assert.Equal(TriState.False, MiscUtils.ConvertEnum("False", typeof(TriState)));
        // A number maps to the enum member with that value.
        Assert.Equal(TriState.True, MiscUtils.ConvertEnum(2, typeof(TriState)));
        Assert.Null(MiscUtils.ConvertEnum(null, typeof(TriState)));
    }
}
