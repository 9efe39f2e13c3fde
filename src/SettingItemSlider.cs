/*
 * A setting shown as a slider; the tests keep its percent as a ulong.
 */
namespace TradingPlatform.BusinessLayer
{
    public class SettingItemSlider : SettingItem
    {
        public const string PERCENT_NAME = "Percent";
    }
}
