/*
 * Tests that exchange and symbol keys are equal only when every id matches in the same position,
 * that link state names come in a fixed order, that the progress object keeps the last value
 * reported, and that the shared loggers write exceptions to standard error.
 */
using Xunit;

namespace TradingPlatform.BusinessLayer.Tests
{
    public class KeysLinkStateAndLoggingTests
    {
        [Fact]
        public void KeysAreEqualOnlyWhenEveryIdMatches()
        {
            var exchanges = new Dictionary<ExchangeKey, int> { [new ExchangeKey("c1", "e1")] = 1 };
            Assert.Equal(1, exchanges[new ExchangeKey("c1", "e1")]);
            // The same ids in swapped positions make a different key.
            Assert.False(exchanges.ContainsKey(new ExchangeKey("e1", "c1")));
            Assert.True(new ExchangeKey("c1", "e1") != new ExchangeKey("c1", "e2"));

            var symbols = new Dictionary<SymbolKey, int> { [new SymbolKey("c1", "e1", "s1")] = 1 };
            Assert.Equal(1, symbols[new SymbolKey("c1", "e1", "s1")]);
            Assert.False(symbols.ContainsKey(new SymbolKey("c1", "e2", "s1")));
            Assert.False(symbols.ContainsKey(new SymbolKey("c1", "e1", "s2")));
            // The != operator agrees with dictionary lookups when only the connection id differs.
            Assert.True(new SymbolKey("c2", "e1", "s1") != new SymbolKey("c1", "e1", "s1"));
        }

        [Fact]
        public void LinkStatesListUnlinkThenTheFiveColours()
        {
            // "unlink" comes first, followed by the five numbered link states.
            Assert.Equal(new[] { "unlink", "link1", "link2", "link3", "link4", "link5" }, LinkState.States);
            Assert.Equal(LinkState.Purple, LinkState.PurpleIconName);
        }

        [Fact]
        public void ProgressInfoKeepsTheLastReport()
        {
            // The value is reported through the IProgress interface, and each report replaces the
            // one before it.
            IProgress<float> progress = new HistoryRequestParametersProgressInfo();
            progress.Report(0.25f);
            progress.Report(0.5f);
            Assert.Equal(0.5f, ((HistoryRequestParametersProgressInfo)progress).ProgressValue);
        }

        [Fact]
        public void LoggersWriteTheExceptionToStandardError()
        {
            // The log output includes the exception type followed by its message.
            var errors = Helpers.CaptureErrors(() => Core.Instance.Loggers.Log(new InvalidOperationException("boom")));
            Assert.Contains("InvalidOperationException: boom", errors);
        }
    }
}
