/*
 * Carries the symbol id that Core.GetSymbol matches against.
 */
namespace TradingPlatform.BusinessLayer
{
    public class GetSymbolRequestParameters
    {
        public string SymbolId { get; set; }
    }
}
