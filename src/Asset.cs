/*
 * A plain holder for an asset's name, minimum change and precision.
 */
namespace TradingPlatform.BusinessLayer
{
    public class Asset
    {
        public string Name { get; set; }
        public double MinimumChange { get; set; }
        public int Precision { get; set; }
    }
}
