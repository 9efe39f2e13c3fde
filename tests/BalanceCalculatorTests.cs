/*
 * Tests a balance calculator through a subclass whose link and percent hooks do nothing. Each test
 * populates the shared settings with an order, changes one setting and asserts how quantity, total
 * and the percent slider follow. The tests cover lots and units, the asynchronous mode and its
 * disposal, timer refreshes, limits taken from the quoting asset, recovery after a failing change,
 * and missing settings or price.
 */
using Xunit;

namespace TradingPlatform.BusinessLayer.Tests
{
    public class BalanceCalculatorTests
    {
        private class Calculator : RegularBalanceCalculator
        {
            protected override void OnLinkAction(object obj)
            {
            }

            protected override void OnPercentChanged()
            {
            }
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts from quantity 2, total
        /// 0 and slider 50.
        /// </summary>
        private readonly SettingItem _quantity = new() { Name = OrderRequestParameters.QUANTITY_SETTING, Value = 2d };
        private readonly SettingItemDoubleWithLink _total = new() { Name = SettingItemDoubleWithLink.TOTAL_SETTING, Value = 0d };
        /// <summary>
        /// The slider holds a ulong because the assertions compare boxed values, and an int 0 would
        /// not equal 0UL.
        /// </summary>
        private readonly SettingItemSlider _slider = new() { Name = SettingItemSlider.PERCENT_NAME, Value = 50UL };

        private SettingItem[] Settings => new SettingItem[] { _quantity, _total, _slider };

        /// <summary>
        /// NaN means no price. The default symbol has lot step 0.01, bid 9, ask 10 and lot size 1,
        /// so a market buy fills at 10.
        /// </summary>
        private static OrderRequestParameters Order(OrderTypeBehavior behavior, double price = double.NaN, Symbol symbol = null) => new()
        {
            Symbol = symbol ?? new Symbol { LotStep = 0.01, Bid = 9, Ask = 10 },
            OrderType = new OrderType { Behavior = behavior },
            Side = Side.Buy,
            Price = price
        };

        private void Change(RegularBalanceCalculator calculator, SettingItem setting, object value, OrderRequestParameters order)
        {
            // The value is set before the notification, so the calculator reacts to the new value.
            setting.Value = value;
            calculator.OnOrderSettingChanged(setting.Name, order);
        }

        [Fact]
        public void QuantityAndTotalDriveEachOther()
        {
            var order = Order(OrderTypeBehavior.Limit, 300);
            using var calculator = new Calculator { DisplayQuantityInLots = true };
            calculator.Populate(Settings, order);
            Assert.Equal(600d, _total.Value);

            Change(calculator, _quantity, 3d, order);
            Assert.Equal(900d, _total.Value);

            // 1000 / 300 is 3.333…, kept to the 0.01 lot step as 3.33; the total then defines the
            // quantity, and the slider drops to 0.
            Change(calculator, _total, 1000d, order);
            Assert.Equal(3.33, _quantity.Value);
            Assert.Equal(SettingItemDoubleWithLink.TOTAL_SETTING, calculator.QuantityDefiningSettingName);
            Assert.Equal(0UL, _slider.Value);

            order.Price = 500;
            // A price change keeps the total at 1000 and recomputes the quantity as 1000 / 500 =
            // 2.
            calculator.OnOrderSettingChanged("Price", order);
            Assert.Equal(2d, _quantity.Value);
        }

        [Fact]
        public void AsyncCalculatorUpdatesInTheBackgroundAndLetsGoOnDispose()
        {
            var order = Order(OrderTypeBehavior.Limit, 300);
            var calculator = new Calculator { DisplayQuantityInLots = true, AsyncBehavior = true };
            calculator.Populate(Settings, order);
            // In async mode the total is polled for up to five seconds instead of being read at
            // once.
            Assert.True(SpinWait.SpinUntil(() => 600d.Equals(_total.Value), 5000));

            Change(calculator, _quantity, 3d, order);
            Assert.True(SpinWait.SpinUntil(() => 900d.Equals(_total.Value), 5000));

            // After Dispose, a later change must leave the total at 900; the sleeps give any
            // pending background work time to finish.
            calculator.Dispose();
            Thread.Sleep(300);
            Change(calculator, _quantity, 4d, order);
            Thread.Sleep(300);
            Assert.Equal(900d, _total.Value);
        }

        [Fact]
        public void QuantityInUnitsIsDividedByTheLotSize()
        {
            _quantity.Value = 500d;
            var order = Order(OrderTypeBehavior.Limit, 2, new Symbol { LotSize = 100 });
            var calculator = new Calculator();
            // In units, 500 over a lot size of 100 is 5 lots, and 5 × price 2 gives 10; a total of
            // 20 maps back to 10 lots, which is 1000 units.
            calculator.Populate(Settings, order);

            Assert.Equal(10d, _total.Value);

            Change(calculator, _total, 20d, order);
            Assert.Equal(1000d, _quantity.Value);
        }

        [Fact]
        public void TimerTickRecalculatesMarketOrdersOnly()
        {
            var market = Order(OrderTypeBehavior.Market);
            var calculator = new Calculator { DisplayQuantityInLots = true };
            calculator.Populate(Settings, market);
            // A market buy uses the ask: 2 × 10 = 20, and once the ask moves to 11, a tick gives
            // 22.
            Assert.Equal(20d, _total.Value);

            market.Symbol.Ask = 11;
            calculator.OnTimerTick();
            Assert.Equal(22d, _total.Value);

            market.Side = Side.Sell;
            // A side change alone leaves the total at 22; the next tick prices the sell at bid 9,
            // giving 18.
            calculator.OnOrderSettingChanged(OrderRequestParameters.SIDE_SETTING, market);
            Assert.Equal(22d, _total.Value);
            calculator.OnTimerTick();
            Assert.Equal(18d, _total.Value);

            var limit = Order(OrderTypeBehavior.Limit, 5);
            calculator.Populate(Settings, limit);
            _quantity.Value = 3d;
            // The quantity was set without a notification, and the tick leaves the limit total at
            // 2 × 5 = 10, because only market orders are refreshed on a tick.
            calculator.OnTimerTick();
            Assert.Equal(10d, _total.Value);
        }

        [Fact]
        public void TotalTakesItsLimitsFromTheQuotingAsset()
        {
            var symbol = new Symbol { QuotingCurrency = new Asset { Name = "USD", MinimumChange = 0.01, Precision = 2 } };
            new Calculator().Populate(Settings, Order(OrderTypeBehavior.Limit, 1, symbol));
            // With a quoting currency, the total's minimum and increment are the currency's
            // minimum change, its decimals are the currency's precision, and its dimension is the
            // currency's name.
            Assert.Equal((0.01, double.MaxValue, 0.01, 2, "USD"), (_total.Minimum, _total.Maximum, _total.Increment, _total.DecimalPlaces, _total.Dimension));
            Assert.NotNull(_total.LinkAction);

            new Calculator().Populate(Settings, Order(OrderTypeBehavior.Limit, 1));
            // Without a quoting currency, the minimum and increment are 1, with no decimals and an
            // empty dimension.
            Assert.Equal((1d, 1d, 0, ""), (_total.Minimum, _total.Increment, _total.DecimalPlaces, _total.Dimension));
        }

        [Fact]
        public void FailingChangeIsLoggedAndDoesNotBlockTheNextOne()
        {
            var order = Order(OrderTypeBehavior.Limit, 10);
            var calculator = new Calculator { DisplayQuantityInLots = true };
            calculator.Populate(Settings, order);

            // A string quantity makes the change fail, and the error must reach the captured
            // output rather than escape the call.
            var errors = Helpers.CaptureErrors(() => Change(calculator, _quantity, "not a number", order));
            Assert.Contains("FormatException", errors);

            // The next change still works: 4 × 10 = 40.
            Change(calculator, _quantity, 4d, order);
            Assert.Equal(40d, _total.Value);
        }

        [Fact]
        public void MissingSettingsOrPriceChangeNothing()
        {
            var calculator = new Calculator { DisplayQuantityInLots = true };
            // Null settings must let both calls return without throwing.
            calculator.Populate(null, Order(OrderTypeBehavior.Limit, 10));
            calculator.OnOrderSettingChanged(OrderRequestParameters.QUANTITY_SETTING, Order(OrderTypeBehavior.Limit, 10));

            calculator.Populate(Settings, Order(OrderTypeBehavior.Limit));
            // With no price, the total stays at 0.
            Assert.Equal(0d, _total.Value);

            calculator.Populate(Settings, Order(OrderTypeBehavior.Limit, 0));
            Change(calculator, _total, 100d, Order(OrderTypeBehavior.Limit, 0));
            // A price of 0 leaves the quantity at 2 when a total is entered.
            Assert.Equal(2d, _quantity.Value);
        }
    }
}
