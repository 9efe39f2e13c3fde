/*
 * Value key that identifies a symbol by connection, exchange and symbol id. It holds the first two
 * as an ExchangeKey, and all three strings must be equal for two keys to match.
 */
namespace TradingPlatform.BusinessLayer
{
    public readonly struct SymbolKey : IEquatable<SymbolKey>
    {
        public ExchangeKey ExchangeKey { get; }
        public string SymbolId { get; }

        public SymbolKey(string connectionId, string exchangeId, string symbolId)
        {
            ExchangeKey = new ExchangeKey(connectionId, exchangeId);
            SymbolId = symbolId;
        }

        public bool Equals(SymbolKey other) => this.ExchangeKey.Equals(other.ExchangeKey) && SymbolId == other.SymbolId;

        public override bool Equals(object obj) => obj is SymbolKey other && Equals(other);

        public override int GetHashCode()
        {
            unchecked
            {
                // This is the same multiply-by-397 and XOR mixing as ExchangeKey, applied to the
                // exchange key's hash and the symbol id's hash.
                return (this.ExchangeKey.GetHashCode() * 397) ^ SymbolId.GetHashCode();
            }
        }

        public static bool operator ==(SymbolKey left, SymbolKey right) => left.Equals(right);

        public static bool operator !=(SymbolKey left, SymbolKey right) => !left.Equals(right);
    }
}
