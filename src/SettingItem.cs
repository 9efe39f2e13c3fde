namespace TradingPlatform.BusinessLayer
{
    public class SettingItem
    {
        public string Name { get; set; }
        public object Value { get; set; }

        public T GetValue<T>() => (T)Convert.ChangeType(Value, typeof(T));
    }

    public static class SettingItemExtensions
    {
        /// <summary>
        /// The first item with that name, or null.
        /// </summary>
        public static SettingItem GetItemByName(this IEnumerable<SettingItem> settings, string name) => settings.FirstOrDefault(s => s.Name == name);
    }
}
