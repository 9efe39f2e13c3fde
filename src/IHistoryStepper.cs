/*
 * Stepper that advances through MoveNext and reports its progress as an integer percent.
 */
namespace TradingPlatform.BusinessLayer
{
    public interface IHistoryStepper
    {
        int ProgressPercent { get; }

        bool MoveNext();
    }
}
