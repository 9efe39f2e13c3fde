namespace TradingPlatform.BusinessLayer
{
    public enum SettingItemApplyingType
    {
        /// <summary>
        /// Changes are applied automatically after changing of item value.
        /// </summary>
        Automatically,

        /// <summary>
        /// Changes are applied when <see cref="Settings.ApplyChanges"/> method has been invoked.
        /// </summary>
        Manually
    }
}
