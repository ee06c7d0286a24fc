using Xunit;

// The engine stand-in is one world per process, as Unity's player is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The name filter that creating a clan, renaming and the ruler name rest on, and the amount
    /// format every label shows.
    /// </summary>
    public class TextRulesTests
    {
        [Fact]
        public void SensitiveWordFindsABannedWordInsideANameAndPassesACleanOne()
        {
            Assert.True(SensitiveWord.Test("my fuck clan"));
            Assert.False(SensitiveWord.Test("Stone Valley"));
            // A common character alone bans nothing: "日出之城" (City of the Sunrise).
            Assert.False(SensitiveWord.Test("日出之城"));
        }

        [Fact]
        public void FormatNumberShortensLargeAmountsAtStrictThresholds()
        {
            Assert.Equal("10000", FormatNumber.Format(10000L));
            Assert.Equal("10.0k", FormatNumber.Format(10001L));
            Assert.Equal("1.5m", FormatNumber.Format(1500000L));
        }
    }
}
