/*
 * Keeps an order form's quantity, total and percent-slider settings consistent for a fill price
 * taken from the order type. Populate stores the request parameters, reads the fill price, finds
 * the three settings by name and recalculates. After that, OnOrderSettingChanged routes each
 * changed setting. Whichever of quantity, total or percent was edited last becomes the defining
 * value, and Recalculate derives the others from it. _settingName marks a change or recalculation
 * in progress, and new changes are ignored while it is set. With AsyncBehavior, population and
 * change handling run on the thread pool, and Dispose waits for both before it releases the
 * settings.
 */
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.BusinessLayer
{
    public abstract class RegularBalanceCalculator : IBalanceCalculator, IDisposable
    {
        private SettingItem _quantitySetting;
        private SettingItemDoubleWithLink _totalSetting;
        private SettingItemSlider _sliderSetting;

        /// <summary>
        /// Set by Populate and by each handled change. The fill price, lot size and lot step are
        /// all read through it.
        /// </summary>
        protected OrderRequestParameters RequestParameters;

        /// <summary>
        /// When false, the quantity setting holds units, and each read and write converts through
        /// the symbol's lot size.
        /// </summary>
        public bool DisplayQuantityInLots { get; set; }
        /// <summary>
        /// This value is null when there is no order type; the updates that need a price then do
        /// nothing.
        /// </summary>
        public double? CurrentFillPrice { get; set; }

        /// <summary>
        /// This field is non-null only while a change or a recalculation is being handled. It
        /// serves both as the guard against re-entry and as the text that GetTotalLinkText returns.
        /// </summary>
        private string _settingName;

        /// <summary>
        /// This is the last of quantity, total or percent to be edited; when it is null,
        /// Recalculate treats quantity as the defining value.
        /// </summary>
        public string QuantityDefiningSettingName { get; set; }

        private bool _skipChanges;

        protected bool SkipChanges
        {
            get => _skipChanges;
            set => _skipChanges = value;
        }

        private bool _asyncBehavior;

        public bool AsyncBehavior
        {
            get => _asyncBehavior;
            // It is init-only, so Populate, OnOrderSettingChanged and Dispose all see the same
            // mode for the life of the object.
            init => _asyncBehavior = value;
        }

        private Task _populateTask;
        private Task _orderSettingChangedTask;

        protected RegularBalanceCalculator() => AsyncBehavior = false;

        protected abstract void OnLinkAction(object obj);

        public void Populate(SettingItem[] orderSettings, OrderRequestParameters requestParameters)
        {
            if (AsyncBehavior)
                _populateTask = Task.Run(() => PopulateAction(orderSettings, requestParameters));
            else
                PopulateAction(orderSettings, requestParameters);
        }

        protected virtual void PopulateAction(SettingItem[] orderSettings, OrderRequestParameters requestParameters)
        {
            RequestParameters = requestParameters;

            SetCurrentFillPrice();

            // The previously bound total setting stops calling back into this calculator before
            // the new one is looked up.
            if (_totalSetting != null)
                _totalSetting.LinkAction = null;

            // Each lookup gives null when the settings array is null, or when the item is missing
            // or of another type; every update then skips the null setting.
            _quantitySetting = orderSettings?.GetItemByName(OrderRequestParameters.QUANTITY_SETTING);
            _totalSetting = orderSettings?.GetItemByName(SettingItemDoubleWithLink.TOTAL_SETTING) as SettingItemDoubleWithLink;
            _sliderSetting = orderSettings?.GetItemByName(SettingItemSlider.PERCENT_NAME) as SettingItemSlider;

            if (_totalSetting != null)
            {
                _totalSetting.LinkAction = OnLinkAction;

                PopulateTotal(requestParameters);
            }

            Recalculate();
        }

        public void OnOrderSettingChanged(string settingName, OrderRequestParameters requestParameters)
        {
            // A change is ignored while SkipChanges is set or while another change or
            // recalculation is in progress, so a change reported during handling does not start
            // another round.
            if (_skipChanges || _settingName != null)
                return;

            Action handleChange = () =>
            {
                try
                {
                    RequestParameters = requestParameters;

                    _settingName = settingName;
                    OnOrderSettingChanged(settingName);
                }
                catch (Exception exception)
                {
                    Core.Instance.Loggers.Log(exception);
                }
                finally
                {
                    // The marker is cleared even after a failure; if it were not, every later
                    // change would be ignored.
                    _settingName = null;
                }
            };

            if (AsyncBehavior)
                _orderSettingChangedTask = Task.Run(handleChange);
            else
                handleChange();
        }

        /// <summary>
        /// A side change, and any unrecognised setting, leaves the defining value as it is; an
        /// unrecognised setting only recalculates from that value.
        /// </summary>
        protected virtual void OnOrderSettingChanged(string settingName)
        {
            switch (settingName)
            {
                case OrderRequestParameters.SIDE_SETTING:
                    OnSideChanged();
                    break;
                case OrderRequestParameters.QUANTITY_SETTING:
                    QuantityDefiningSettingName = settingName;
                    OnQuantityChanged();
                    break;
                case SettingItemDoubleWithLink.TOTAL_SETTING:
                    QuantityDefiningSettingName = settingName;
                    OnTotalChanged();
                    break;
                case SettingItemSlider.PERCENT_NAME:
                    QuantityDefiningSettingName = settingName;
                    OnPercentChanged();
                    break;
                default:
                    Recalculate();
                    break;
            }
        }

        public void OnTimerTick()
        {
            // Only market orders are refreshed on ticks, and only when no change is being handled.
            if (RequestParameters?.OrderType?.Behavior == OrderTypeBehavior.Market && _settingName == null)
                Recalculate();
        }

        protected void Recalculate()
        {
            var previousValue = _settingName;
            try
            {
                // The previous marker is restored in finally, so a Recalculate nested inside
                // change handling leaves the outer handling still marked.
                _settingName = QuantityDefiningSettingName ?? OrderRequestParameters.QUANTITY_SETTING;
                SetCurrentFillPrice();

                // Any other defining name leaves every setting unchanged; a null name falls back
                // to quantity, which rewrites total and slider.
                switch (_settingName)
                {
                    case OrderRequestParameters.QUANTITY_SETTING:
                        OnQuantityChanged();
                        break;
                    case SettingItemDoubleWithLink.TOTAL_SETTING:
                        OnTotalChanged();
                        break;
                    case SettingItemSlider.PERCENT_NAME:
                        OnPercentChanged();
                        break;
                }
            }
            catch (Exception exception)
            {
                Core.Instance.Loggers.Log(exception);
            }
            finally
            {
                _settingName = previousValue;
            }
        }

        protected abstract void OnPercentChanged();

        public virtual void Dispose()
        {
            // The settings are released only after the last stored populate task and the last
            // stored change task finish, so neither task sees them cleared midway.
            if (AsyncBehavior)
                Task.WhenAll(_populateTask ?? Task.CompletedTask, _orderSettingChangedTask ?? Task.CompletedTask).ContinueWith(OnHandlingCompleted);
            else
                OnHandlingCompleted();
        }

        private void OnHandlingCompleted(Task _) => OnHandlingCompleted();

        private void OnHandlingCompleted()
        {
            _quantitySetting = null;
            _totalSetting = null;
            _sliderSetting = null;
        }

        /// <summary>
        /// Quantity is total divided by price, so a total of 1000 at a price of 300 gives 3.333…;
        /// the arithmetic is done in decimal and converted back.
        /// </summary>
        protected virtual double CalculateQuantity(double total, double fillPrice) => (double)((decimal)total / (decimal)fillPrice);
        /// <summary>
        /// Decimal avoids binary drift, so a quantity of 3 at a price of 0.1 gives exactly 0.3, not
        /// 0.30000000000000004.
        /// </summary>
        protected virtual double CalculateTotal(double quantity, double fillPrice) => (double)((decimal)fillPrice * (decimal)quantity);

        protected virtual string GetTotalLinkText() => _settingName;

        /// <summary>
        /// By default the step is 0, so each update sets the slider to zero unless a derived class
        /// computes a position.
        /// </summary>
        protected virtual ulong CalculateSliderStep() => default;
        protected virtual void OnSideChanged()
        {
        }

        /// <summary>
        /// The quantity is read in lots, and then the total is lots times price. For example, 200
        /// units with a lot size of 100 at a price of 50 gives 2 lots and a total of 100.
        /// </summary>
        protected virtual void OnQuantityChanged()
        {
            if (_quantitySetting == null)
                return;

            UpdateTotal(GetQuantity());
            UpdateSlider();
        }

        protected virtual void OnTotalChanged()
        {
            if (_totalSetting == null)
                return;

            UpdateQuantity(GetTotal());
            UpdateSlider();
        }

        protected void UpdateQuantity(double? total)
        {
            if (!total.HasValue || _quantitySetting == null || !CurrentFillPrice.HasValue)
                return;

            var fillPrice = CurrentFillPrice.Value;
            if (fillPrice.IsNanOrDefault())
                return;

            var quantity = CalculateQuantity(total.Value, fillPrice);

            // Rounded down to the symbol's lot step. For example, a total of 1000 at a price of
            // 300 gives 3.333…, which becomes 3.33 with a lot step of 0.01. Lots are shown in units
            // again when the quantity is, as GetQuantity reads it.
            quantity = CoreMath.FloorToIncrement(quantity, RequestParameters.Symbol.LotStep);
            _quantitySetting.Value = !DisplayQuantityInLots ? quantity * RequestParameters.Symbol.LotSize : quantity;
        }

        protected void UpdateTotal(double? quantity)
        {
            if (!quantity.HasValue || _totalSetting == null || !CurrentFillPrice.HasValue)
                return;

            var fillPrice = CurrentFillPrice.Value;
            // Only NaN stops this update; a price of zero produces a total of zero.
            if (double.IsNaN(fillPrice))
                return;

            var total = CalculateTotal(quantity.Value, fillPrice);

            _totalSetting.Value = total;
        }

        protected void UpdateTotalLink()
        {
            if (_totalSetting == null)
                return;

            _totalSetting.LinkText = GetTotalLinkText();
        }

        protected void UpdateSlider()
        {
            if (_sliderSetting == null)
                return;

            _sliderSetting.Value = CalculateSliderStep();
        }

        private void SetCurrentFillPrice()
        {
            // Null when the order type is missing; otherwise the fill price comes from the order
            // type for these parameters.
            CurrentFillPrice = RequestParameters.OrderType?.GetFillPrice(RequestParameters);
        }

        protected void PopulateTotal(OrderRequestParameters requestParameters)
        {
            if (_totalSetting == null)
                return;

            // With no total asset, the total field steps by 1 with no decimals and no unit. An
            // asset with a minimum change of 0.01 and a precision of 2 gives a minimum and an
            // increment of 0.01 with two decimals.
            double minChange = 1;
            var precision = 0;
            var name = string.Empty;

            var asset = GetTotalAsset();
            if (asset != null)
            {
                minChange = asset.MinimumChange;
                precision = asset.Precision;
                name = asset.Name;
            }

            _totalSetting.Minimum = minChange;
            _totalSetting.Maximum = double.MaxValue;
            _totalSetting.Increment = minChange;
            _totalSetting.DecimalPlaces = precision;
            _totalSetting.Dimension = name;
        }

        protected double? GetQuantity()
        {
            var quantity = _quantitySetting?.GetValue<double>();
            if (!quantity.HasValue)
                return null;

            // Units become lots here, so 500 units with a lot size of 100 read as 5; without a
            // symbol the raw value is returned.
            if (!DisplayQuantityInLots && RequestParameters?.Symbol != null)
                return quantity.Value / RequestParameters.Symbol.LotSize;

            return quantity;
        }

        protected double? GetTotal() => _totalSetting?.GetValue<double>();
        /// <summary>
        /// The slider holds a whole percentage, so 25 reads as 0.25; the result is null when there
        /// is no slider.
        /// </summary>
        protected double? GetSliderPercent() => _sliderSetting?.GetValue<ulong>() / 100d;
        /// <summary>
        /// By default totals are in the symbol's quoting currency, and derived classes may use
        /// another asset.
        /// </summary>
        protected virtual Asset GetTotalAsset() => RequestParameters?.Symbol?.QuotingCurrency;
    }
}
