namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Keeps an order screen's quantity-related settings in step as the user edits them.
    /// </summary>
    public interface IBalanceCalculator
    {
        void Populate(SettingItem[] orderSettings, OrderRequestParameters requestParameters);

        void OnOrderSettingChanged(string settingName, OrderRequestParameters requestParameters);

        void OnTimerTick();
    }
}
