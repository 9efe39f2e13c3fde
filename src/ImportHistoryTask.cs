namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// An import of the history that its request parameters describe, with its state and progress.
    /// </summary>
    public class ImportHistoryTask
    {
        public ImportHistoryTask(HistoryRequestParameters historyRequestParameters) => HistoryRequestParameters = historyRequestParameters;

        public HistoryRequestParameters HistoryRequestParameters { get; }

        public HistoryTaskStateEnum State { get; private set; }

        public event Action<HistoryTaskStateEnum> TaskStateChanged;

        public long ProcessedItemsCount { get; set; }

        /// <summary>
        /// The part done, from 0 to 1.
        /// </summary>
        public float ProcessedPercent { get; private set; }

        public void SetProcessedPercent(float processedPercent) => ProcessedPercent = processedPercent;

        public void Start() => SetState(HistoryTaskStateEnum.Active);
        public void Pause() => SetState(HistoryTaskStateEnum.Paused);
        public void Stop() => SetState(HistoryTaskStateEnum.Stopped);
        public void Complete() => SetState(HistoryTaskStateEnum.Completed);

        private void SetState(HistoryTaskStateEnum state)
        {
            State = state;
            TaskStateChanged?.Invoke(state);
        }
    }
}
