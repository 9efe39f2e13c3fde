/*
 * A history source: GetHistory takes a stepper, and GetStepper produces one for a request.
 */
namespace TradingPlatform.BusinessLayer
{
    public interface IHistoryDataProvider
    {
        HistoryHolder GetHistory(HistoryRequestParameters historyRequestParameters, IHistoryStepper historyStepper);

        IHistoryStepper GetStepper(HistoryRequestParameters historyRequestParameters);
    }
}
