/*
 * Tests how a trading deal ticket is built from an open-order message. DealTicketGenerator turns
 * the order into a MessageTradingDealTicket, and TradingDealTicket renders a header, a description
 * and named lines for one connection. The static constructor registers one symbol and one order
 * type for the "deal-tickets" connection in the shared Core.Instance. Tickets for that connection
 * therefore show names and rounded numbers, while tickets for any other connection fall back to
 * raw ids and unrounded values. Separate tests cover the status wording, lines that appear only
 * when set, refuse tickets, and plain info, warning and refuse tickets.
 */
using TradingPlatform.BusinessLayer.Integration;
using Xunit;

namespace TradingPlatform.BusinessLayer.Tests
{
    public class DealTicketTests
    {
        /// <summary>
        /// The connection the symbol and order type are registered under; Ticket uses it unless a
        /// test passes another id.
        /// </summary>
        private const string Connection = "deal-tickets";
        /// <summary>
        /// A fixed UTC update time; the expected strings render it as "03/01/2024 12:00:00".
        /// </summary>
        private static readonly DateTime Updated = new(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);

        static DealTicketTests()
        {
            // PricePrecision 5 turns the price 1.23456789 into "1.23457", and LotStep 0.01 shows
            // quantities with two decimals, such as 2 as "2.00" and 1.5 as "1.50".
            Core.Instance.Symbols.Add(new Symbol { Id = "EURUSD", ConnectionId = Connection, Name = "Euro", PricePrecision = 5, LotStep = 0.01 });
            // The name "Limit" appears in the header and the "Order type" line, while the
            // description keeps the raw id "lmt".
            Core.Instance.OrderTypes.Add(new OrderType { Id = "lmt", ConnectionId = Connection, Name = "Limit" });
        }

        /// <summary>
        /// The base order every test starts from: a 1.5-of-2 partially filled sell whose price has
        /// more digits than the symbol's precision.
        /// </summary>
        private static MessageOpenOrder Order(OrderStatus status) => new()
        {
            Status = status,
            AccountId = "acc",
            OrderId = "7",
            SymbolId = "EURUSD",
            OrderTypeId = "lmt",
            Side = Side.Sell,
            TimeInForce = TimeInForce.GTC,
            TotalQuantity = 2,
            FilledQuantity = 1.5,
            Price = 1.23456789,
            LastUpdateTime = Updated
        };

        /// <summary>
        /// TradingDealTicket's constructor takes a MessageTradingDealTicket, so the generator's
        /// result is cast to that type.
        /// </summary>
        private static TradingDealTicket Ticket(MessageOpenOrder order, string connectionId = Connection) =>
            new(connectionId, (MessageTradingDealTicket)DealTicketGenerator.CreateTradingDealTicket(order));

        [Fact]
        public void TradingTicketUsesTheConnectionsSymbolAndOrderType()
        {
            var ticket = Ticket(Order(OrderStatus.Filled));

            // The header joins the order type name and a lower-case status word.
            Assert.Equal("Limit filled", ticket.Header);
            // The description follows the order side, raw order type id, symbol name, unformatted
            // total quantity, rounded price, status word and update time.
            Assert.Equal("Sell, lmt, Euro, 2, 1.23457, updated, 03/01/2024 12:00:00", ticket.Description);
            // Lines come in a fixed order, and Position ID, Group ID, Comment and similar lines
            // are left out because this order does not set them.
            Assert.Equal(new[]
            {
                ("Account", "acc"), ("ID", "7"), ("Symbol", "Euro"), ("Quantity", "2.00"), ("Side", "Sell"), ("Order type", "Limit"),
                ("Time in force", "GTC"), ("Price", "1.23457"), ("Updated", "03/01/2024 12:00:00"), ("Filled", "1.50")
            }, ticket.Lines);
            Assert.Equal(OrderStatus.Filled, ticket.OrderStatus);
            Assert.False(ticket.IsRefuse);
        }

        [Fact]
        public void OptionalLinesAppearOnlyWithTheirValues()
        {
            var order = Order(OrderStatus.Opened);
            order.PositionId = "p";
            order.GroupId = "g";
            order.OriginalStatus = "new";
            order.TimeInForce = TimeInForce.GTD;
            order.ExpirationTime = Updated;
            // A zero price and a NaN trigger price both leave their lines out.
            order.Price = 0;
            order.TriggerPrice = double.NaN;
            order.TrailOffset = 0.0005;
            // A trailing stop loss is named "Stop loss relatively best price"; the non-trailing
            // one set later is named plain "Stop loss".
            order.StopLoss = new SlTpHolder(1.1, IsTrailing: true);
            order.TakeProfit = new SlTpHolder(1.3);
            // With a MinValue update time and a zero price, the description stops after the
            // quantity ("Sell, lmt, Euro, 2, ") and no Updated line appears.
            order.LastUpdateTime = DateTime.MinValue;
            order.Comment = "note";

            var timeUtils = Core.Instance.TimeUtils;
            var selected = timeUtils.SelectedTimeZone;
            // At +2 hours, the 12:00 UTC expiration shows as "14:00:00", proving lines use the
            // selected time zone.
            timeUtils.SelectedTimeZone = new TimeZone(TimeZoneInfo.CreateCustomTimeZone("UTC+2", TimeSpan.FromHours(2), "UTC+2", "UTC+2"));
            // The finally block restores the zone even when an assert fails, because Core.Instance
            // is shared by every test.
            try
            {
                var ticket = Ticket(order);

                Assert.Equal(new[]
                {
                    ("Account", "acc"), ("ID", "7"), ("Position ID", "p"), ("Group ID", "g"), ("Symbol", "Euro"), ("Quantity", "2.00"), ("Side", "Sell"),
                    ("Order type", "Limit"), ("Time in force", "GTD"), ("Original status", "new"), ("Expiration time", "03/01/2024 14:00:00"),
                    ("Trail offset", "0.00050"), ("Stop loss relatively best price", "1.10000"), ("Take profit", "1.30000"), ("Comment", "note")
                }, ticket.Lines);
                Assert.Equal("Sell, lmt, Euro, 2, ", ticket.Description);
            }
            finally
            {
                timeUtils.SelectedTimeZone = selected;
            }

            // With Day time in force, the Expiration time line disappears even though
            // ExpirationTime is still set.
            order.TimeInForce = TimeInForce.Day;
            order.StopLoss = new SlTpHolder(1.1);
            var lines = Ticket(order).Lines.Select(l => l.Name).ToList();
            Assert.DoesNotContain("Expiration time", lines);
            Assert.Contains("Stop loss", lines);
        }

        /// <summary>
        /// Inactive and Unknown both use "open" in the description, Unknown gives an empty header,
        /// and PartiallyFilled puts the status before the order type name.
        /// </summary>
        [Theory]
        [InlineData(OrderStatus.Opened, "Limit opened", "open")]
        [InlineData(OrderStatus.PartiallyFilled, "Partially filled Limit order", "updated")]
        [InlineData(OrderStatus.Cancelled, "Limit cancelled", "cancelled")]
        [InlineData(OrderStatus.Inactive, "Limit inactivated", "open")]
        [InlineData(OrderStatus.Unknown, "", "open")]
        public void FormatterNamesTheStatus(OrderStatus status, string header, string statusWord)
        {
            // The formatter is used without a ticket, so the connection id is passed to each
            // format call.
            var formatter = new TradingDealTicketFormatter(Order(status));

            Assert.Equal(header, formatter.FormatHeader(Connection));
            Assert.EndsWith($", {statusWord}, 03/01/2024 12:00:00", formatter.FormatDescription(Connection));
        }

        [Fact]
        public void RefusedOrderGivesARefuseTicket()
        {
            // A Refused status makes the generator choose the Refuse ticket type.
            var message = DealTicketGenerator.CreateTradingDealTicket(Order(OrderStatus.Refused));
            var ticket = new TradingDealTicket(Connection, (MessageTradingDealTicket)message);

            Assert.Equal(DealTicketType.Refuse, message.DealTicketType);
            Assert.Equal("Limit refused", ticket.Header);
            Assert.True(ticket.IsRefuse);
        }

        [Fact]
        public void UnknownSymbolAndOrderTypeFallBackToRawValues()
        {
            var order = Order(OrderStatus.PartiallyFilled);
            order.TotalQuantity = 2.5;
            // No symbol or order type is registered for this connection, so raw ids are shown and
            // numbers are not rounded: 2.5, 1.5 and 1.23456789 stay as given.
            var ticket = Ticket(order, "another-connection");

            Assert.Equal("Partially filled lmt order", ticket.Header);
            Assert.StartsWith("Sell, lmt, EURUSD, ", ticket.Description);
            Assert.Contains(", 1.23456789, updated", ticket.Description);
            var lines = ticket.Lines.ToDictionary(l => l.Name, l => l.Text);
            Assert.Equal("EURUSD", lines["Symbol"]);
            Assert.Equal("2.5", lines["Quantity"]);
            Assert.Equal("lmt", lines["Order type"]);
            Assert.Equal("1.23456789", lines["Price"]);
            Assert.Equal("1.5", lines["Filled"]);
        }

        [Fact]
        public void PlainTicketsKeepTheirHeaderTextAndType()
        {
            // Plain tickets pass the given header and text straight through as the header and
            // description.
            var info = new DealTicket(Connection, DealTicketGenerator.CreateInfoDealTicket("Info", "text"));
            Assert.Equal(("Info", "text", DealTicketType.Info), (info.Header, info.Description, info.DealTicketType));
            Assert.Equal(DealTicketType.Warning, DealTicketGenerator.CreateWarningDealTicket("Careful", "text").DealTicketType);

            // The one-argument refuse overload uses the header "Request has been rejected", while
            // the two-argument overload takes the header from the caller.
            var refuse = new DealTicket(Connection, DealTicketGenerator.CreateRefuseDealTicket("no money"));
            Assert.Equal(("Request has been rejected", "no money"), (refuse.Header, refuse.Description));
            Assert.True(refuse.IsRefuse);
            Assert.Equal("Rejected", DealTicketGenerator.CreateRefuseDealTicket("Rejected", "no money").Header);

            // The string overload still returns a trading message, but with no lines.
            var trading = DealTicketGenerator.CreateTradingDealTicket("Order", "placed");
            Assert.IsType<MessageTradingDealTicket>(trading);
            Assert.False(new TradingDealTicket(Connection, (MessageTradingDealTicket)trading).IsRefuse);
            Assert.Empty(trading.Lines);
        }
    }
}
