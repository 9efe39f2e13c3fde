/*
 * Runs an import history task on a background loop that the task's state changes start, pause and
 * stop. Each pass of the loop asks the data provider for one stepper step of history and passes
 * any non-empty result to the receiver. After each handled step, the loop writes the item count
 * and progress back to the task. The stepper and the unfinished-step flag are kept across a pause,
 * so a resumed run continues where the last one stopped. Only a stop makes the next start build a
 * new stepper.
 */
namespace TradingPlatform.BusinessLayer
{
    public class ImportHistoryTaskProcessor : IDisposable
    {
        private readonly IHistoryDataProvider _historyDataProvider;
        private readonly IHistoryDataReceiver _historyDataReceiver;

        private readonly ImportHistoryTask _importHistoryTask;
        /// <summary>
        /// The provider creates it on the first start and again on the first start after each stop;
        /// a pause keeps it.
        /// </summary>
        private IHistoryStepper _historyStepper;
        private CancellationTokenSource _historyTaskCancellationTokenSource;
        /// <summary>
        /// This flag is set at construction and on Stopped, so the next Active state builds the
        /// stepper again from the task's request parameters.
        /// </summary>
        private bool _needToRecreateStepper;
        /// <summary>
        /// This flag is true from the moment a step is entered until its history is saved. While it
        /// is set, the loop retries the same step instead of calling MoveNext.
        /// </summary>
        private bool _stepNotProcessed;

        public ImportHistoryTaskProcessor(ImportHistoryTask importHistoryTask, IHistoryDataProvider historyDataProvider, IHistoryDataReceiver historyDataReceiver)
        {
            _historyDataProvider = historyDataProvider;
            _historyDataReceiver = historyDataReceiver;
            _importHistoryTask = importHistoryTask;

            _importHistoryTask.TaskStateChanged += ImportHistoryTaskTaskStateChanged;

            _needToRecreateStepper = true;
        }

        public void Dispose()
        {
            if (_historyStepper is IDisposable disposable)
                disposable.Dispose();

            _importHistoryTask.TaskStateChanged -= ImportHistoryTaskTaskStateChanged;
        }

        private void ImportHistoryTaskTaskStateChanged(HistoryTaskStateEnum historyTaskState)
        {
            switch (historyTaskState)
            {
                case HistoryTaskStateEnum.Active:
                    OnTaskRestart();
                    break;
                case HistoryTaskStateEnum.Paused:
                    // A pause cancels the running loop but keeps the stepper and the flag, so the
                    // next Active resumes from the same point.
                    _historyTaskCancellationTokenSource.Cancel();
                    break;
                case HistoryTaskStateEnum.Stopped:
                    _historyTaskCancellationTokenSource.Cancel();
                    _needToRecreateStepper = true;
                    break;
                case HistoryTaskStateEnum.Completed:
                    break;
            }
        }

        private void OnTaskRestart()
        {
            // Each restart gets a new token source, because a source that has been cancelled
            // cannot be reset for a new run.
            _historyTaskCancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = _historyTaskCancellationTokenSource.Token;

            _importHistoryTask.HistoryRequestParameters.CancellationToken = cancellationToken;

            if (_needToRecreateStepper)
            {
                _needToRecreateStepper = false;
                _historyStepper = _historyDataProvider.GetStepper(_importHistoryTask.HistoryRequestParameters);
                _stepNotProcessed = false;
            }

            Task.Factory.StartNew(() =>
            {
                // The token is checked before moving, and a step stays marked until its result is
                // handled, so a paused run leaves the current or next step to the run that resumes it.
                while (!cancellationToken.IsCancellationRequested && (_stepNotProcessed || _historyStepper.MoveNext()))
                {
                    _stepNotProcessed = true;
                    try
                    {
                        if (cancellationToken.IsCancellationRequested)
                            return;

                        var hrp = _importHistoryTask.HistoryRequestParameters.Copy;
                        hrp.CancellationToken = cancellationToken;
                        // The provider gets a copy that carries this run's token. A cancel during
                        // loading is seen right after the call returns, and the step stays
                        // unprocessed for the next run.
                        var history = _historyDataProvider.GetHistory(hrp, _historyStepper);
                        if (hrp.CancellationToken.IsCancellationRequested)
                            return;

                        if (history.History.Count > 0)
                            _historyDataReceiver.SaveHistory(history);
                        _stepNotProcessed = false;

                        _importHistoryTask.ProcessedItemsCount += history.History.Count;
                        // Stepper progress is a percentage, so 25 is passed as 0.25.
                        _importHistoryTask.SetProcessedPercent(_historyStepper.ProgressPercent / 100f);
                    }
                    catch (Exception exception)
                    {
                        // Any failure in loading or saving is logged, stops the task and ends this
                        // run.
                        Core.Instance.Loggers.Log(exception);
                        _importHistoryTask.Stop();
                        return;
                    }
                }

                // Completes only when the stepper is exhausted without a cancel or a failure.
                if (!cancellationToken.IsCancellationRequested)
                    _importHistoryTask.Complete();
            }, cancellationToken);
        }
    }
}
