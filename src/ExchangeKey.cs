/*
 * Value key that pairs a connection id with an exchange id; two keys are equal only when both
 * strings are equal, so it can index dictionaries and sets.
 */
namespace TradingPlatform.BusinessLayer
{
    public readonly struct ExchangeKey : IEquatable<ExchangeKey>
    {
        public string ConnectionId { get; }
        public string ExchangeId { get; }

        public ExchangeKey(string connectionId, string exchangeId)
        {
            ConnectionId = connectionId;
            ExchangeId = exchangeId;
        }

        public bool Equals(ExchangeKey other) => ConnectionId == other.ConnectionId && ExchangeId == other.ExchangeId;

        public override bool Equals(object obj) => obj is ExchangeKey other && Equals(other);

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying the first hash by 397 before the XOR keeps swapped pairs apart;
                // unchecked lets the product wrap.
                return (ConnectionId.GetHashCode() * 397) ^ ExchangeId.GetHashCode();
            }
        }

        public static bool operator ==(ExchangeKey left, ExchangeKey right) => left.Equals(right);

        public static bool operator !=(ExchangeKey left, ExchangeKey right) => !left.Equals(right);
    }
}
