namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A stop loss or take profit level. Records compare by value, as SlTpHoldersEqualityComparer expects.
    /// </summary>
    public record SlTpHolder(double Price, bool IsTrailing = false);
}
