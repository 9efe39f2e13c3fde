/*
 * Tests the history import pipeline. ImportHistoryTask holds the request, and
 * ImportHistoryTaskProcessor runs it step by step, loading each step from a provider that wraps a
 * HistoryDataDBProvider over a SQLite folder and handing each HistoryHolder to a receiver. The
 * shared folder holds 48 hourly bars over two days, with closes 0 to 47. Hooks on the receiver and
 * the provider pause or stop the task partway, and the tests poll the task state for up to 20
 * seconds. The remaining tests exercise the DB provider, HistoryStorage.Load and TimeRangeStepper
 * directly.
 */
using TradingPlatform.BusinessLayer.History.Storage;
using TradingPlatform.BusinessLayer.Utils;
using Xunit;

namespace TradingPlatform.BusinessLayer.Tests
{
    public class HistoryImportTests
    {
        private static readonly DateTime Day1 = new(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Only the id is set, because bars are stored and looked up by symbol id.
        /// </summary>
        private static readonly Symbol Symbol = new() { Id = "EURUSD" };

        /// <summary>
        /// Hourly bars of two days.
        /// </summary>
        private static readonly string Folder = Helpers.CreateHistoryFolder(Symbol.Id, Enumerable.Range(0, 48).Select(h => Day1.AddHours(h)).ToList());

        /// <summary>
        /// Records every holder it receives; OnSave lets a test act right after a holder is saved.
        /// </summary>
        private class Receiver : IHistoryDataReceiver
        {
            public readonly List<HistoryHolder> Holders = new();
            public Action OnSave;

            public void SaveHistory(HistoryHolder historyHolder)
            {
                Holders.Add(historyHolder);
                OnSave?.Invoke();
            }
        }

        /// <summary>
        /// The storage's provider, with a hook that runs once after a load.
        /// </summary>
        private class Provider : IHistoryDataProvider
        {
            public HistoryDataDBProvider Storage;
            public Action OnLoad;

            public HistoryHolder GetHistory(HistoryRequestParameters historyRequestParameters, IHistoryStepper historyStepper)
            {
                var history = Storage.GetHistory(historyRequestParameters, historyStepper);
                // OnLoad is cleared before it runs, so the hook fires on the first load only, even
                // after the task is started again.
                var onLoad = OnLoad;
                OnLoad = null;
                onLoad?.Invoke();
                return history;
            }

            public IHistoryStepper GetStepper(HistoryRequestParameters historyRequestParameters) => Storage.GetStepper(historyRequestParameters);
        }

        /// <summary>
        /// Builds a task for the whole range from Day1 to Day1 plus two days, reading the shared
        /// folder unless another is given; the provider is returned so tests can set its hook.
        /// </summary>
        private static (ImportHistoryTask, Receiver, ImportHistoryTaskProcessor, Provider) Import(string folder = null)
        {
            var task = new ImportHistoryTask(new HistoryRequestParameters { Symbol = Symbol, FromTime = Day1, ToTime = Day1.AddDays(2) });
            var receiver = new Receiver();
            var provider = new Provider { Storage = new HistoryDataDBProvider { PathToDataBase = folder ?? Folder } };
            return (task, receiver, new ImportHistoryTaskProcessor(task, provider, receiver), provider);
        }

        /// <summary>
        /// Fails the test if the condition does not hold within 20 seconds.
        /// </summary>
        private static void WaitFor(Func<bool> condition) => Assert.True(SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(20)));

        [Fact]
        public void ImportHandsEveryStoredBarToTheReceiver()
        {
            var (task, receiver, processor, _) = Import();
            using (processor)
            {
                task.Start();
                WaitFor(() => task.State == HistoryTaskStateEnum.Completed);
            }

            // Flattens the bars of every saved holder, which must give all 48 hours in time order.
            var bars = receiver.Holders.SelectMany(h => h.History).Cast<HistoryItemBar>().ToList();
            Assert.Equal(Enumerable.Range(0, 48).Select(h => Day1.AddHours(h)), bars.Select(b => b.Time));
            // The last bar closes at 47 because CreateHistoryFolder gives each bar its index as
            // the close.
            Assert.Equal(new HistoryItemBar(Day1.AddHours(47), 1, 2, 0.5, 47, 10), bars[^1]);
            Assert.Equal(48, task.ProcessedItemsCount);
            Assert.Equal(1f, task.ProcessedPercent);
        }

        /// <summary>
        /// Interrupts the import when it saves its first step, or when it has loaded it, starts it again and gives the
        /// start of each step saved.
        /// </summary>
        private static (IEnumerable<DateTime>, ImportHistoryTask) InterruptAndStartAgain(Action<ImportHistoryTask> interrupt, HistoryTaskStateEnum interrupted, bool whileLoading = false)
        {
            // Either the first save or the first load triggers the interrupt action.
            var (task, receiver, processor, provider) = Import();
            if (whileLoading)
                provider.OnLoad = () => interrupt(task);
            else
                receiver.OnSave = () =>
                {
                    // The hook removes itself so only the first saved step interrupts the task.
                    receiver.OnSave = null;
                    interrupt(task);
                };
            using (processor)
            {
                task.Start();
                // For a save-time interrupt, the test also waits for progress above zero so the
                // saved step has been counted.
                WaitFor(() => task.State == interrupted && (whileLoading || task.ProcessedPercent > 0));
                // Interrupting during the load means that step is never saved, so no holder exists
                // yet; interrupting at save time leaves exactly one holder.
                Assert.Equal(whileLoading ? 0 : 1, receiver.Holders.Count);

                task.Start();
                WaitFor(() => task.State == HistoryTaskStateEnum.Completed);
            }
            // Returns the FromTime of each saved holder, one per saved step.
            return (receiver.Holders.Select(h => h.HistoryRequestParameters.FromTime), task);
        }

        [Fact]
        public void PausedImportGoesOnFromTheNextStep()
        {
            var (steps, task) = InterruptAndStartAgain(t => t.Pause(), HistoryTaskStateEnum.Paused);

            // Once paused after the first day is saved, the resumed task loads only the second
            // day, and the item count stays at 48.
            Assert.Equal(new[] { Day1, Day1.AddDays(1) }, steps);
            Assert.Equal(48, task.ProcessedItemsCount);

            (steps, task) = InterruptAndStartAgain(t => t.Pause(), HistoryTaskStateEnum.Paused, whileLoading: true);
            // A step paused while loading is thrown away and loaded again on resume, still with no
            // duplicate items.
            Assert.Equal(new[] { Day1, Day1.AddDays(1) }, steps);
            Assert.Equal(48, task.ProcessedItemsCount);
        }

        [Fact]
        public void StoppedImportStartsAgainFromTheRequestedRange()
        {
            var (steps, _) = InterruptAndStartAgain(t => t.Stop(), HistoryTaskStateEnum.Stopped);

            // A stop discards progress, so the first day is saved twice: once before the stop and
            // again after the restart.
            Assert.Equal(new[] { Day1, Day1, Day1.AddDays(1) }, steps);
        }

        [Fact]
        public void ImportWithoutAFolderIsLoggedAndStopped()
        {
            // An empty folder path makes the processor log a NullReferenceException and stop the
            // task without saving anything.
            var (task, receiver, processor, _) = Import(folder: string.Empty);
            var errors = Helpers.CaptureErrors(() =>
            {
                using (processor)
                {
                    task.Start();
                    WaitFor(() => task.State == HistoryTaskStateEnum.Stopped);
                }
            });

            Assert.Contains("NullReferenceException", errors);
            Assert.Empty(receiver.Holders);
        }

        [Fact]
        public void ProviderLoadsOneDayPerStepAndLogsAFailedLoad()
        {
            var provider = new HistoryDataDBProvider { PathToDataBase = Folder };
            // A 24-hour range loads as one day-sized step, so one step returns all 24 bars.
            var request = new HistoryRequestParameters { Symbol = Symbol, FromTime = Day1.AddHours(12), ToTime = Day1.AddDays(1).AddHours(12), ForceReload = true };
            var stepper = provider.GetStepper(request);

            Assert.True(stepper.MoveNext());
            var holder = provider.GetHistory(request, stepper);
            Assert.Equal(24, holder.History.Count);
            // The holder carries the step's bounds and the request's ForceReload flag.
            Assert.Equal((Day1.AddHours(12), Day1.AddDays(1).AddHours(12)), (holder.HistoryRequestParameters.FromTime, holder.HistoryRequestParameters.ToTime));
            Assert.True(holder.HistoryRequestParameters.ForceReload);
            Assert.False(stepper.MoveNext());

            var broken = Directory.CreateTempSubdirectory().FullName;
            // A file of 'x' characters with the database's name is not a valid SQLite file, so
            // GetHistory logs a SQLiteException and returns empty history instead of throwing.
            File.WriteAllText(Path.Combine(broken, HistoryStorage.DATABASE_FILE_NAME), new string('x', 4096));
            provider.PathToDataBase = broken;
            var errors = Helpers.CaptureErrors(() => Assert.Empty(provider.GetHistory(request, stepper).History));
            Assert.Contains("SQLiteException", errors);
        }

        [Fact]
        public void StorageLoadsTheSymbolsBarsFromIncludedToExcluded()
        {
            // Bars are inserted out of order; the "other" symbol's bars go to a separate folder,
            // so this folder has none for that symbol.
            var folder = Helpers.CreateHistoryFolder(Symbol.Id, new[] { Day1.AddHours(2), Day1, Day1.AddHours(1), Day1.AddHours(3) });
            Helpers.CreateHistoryFolder("other", new[] { Day1.AddHours(1) });
            using var storage = HistoryStorage.Create(folder);
            var request = new HistoryRequestParameters { Symbol = Symbol, FromTime = Day1.AddHours(1), ToTime = Day1.AddHours(3) };

            // FromTime is included and ToTime excluded, so hours 1 and 2 come back in time order
            // and no reload is needed.
            var holders = storage.Load(request, out var needReload);
            Assert.Equal(new[] { Day1.AddHours(1), Day1.AddHours(2) }, holders.Single().History.Select(i => i.Time));
            Assert.False(needReload);

            request.ForceReload = true;
            // ForceReload makes Load return nothing and ask for a reload.
            Assert.Empty(storage.Load(request, out needReload));
            Assert.True(needReload);

            request.ForceReload = false;
            request.Symbol = new Symbol { Id = "other" };
            // A symbol with no stored bars also returns nothing and asks for a reload.
            Assert.Empty(storage.Load(request, out needReload));
            Assert.True(needReload);
        }

        [Fact]
        public void StepperSplitsTheRangeAndRoundsToTheNearerStep()
        {
            // Steps of one day from 10:00 on day 1 to 14:00 on day 3 give two full steps and a
            // final 4-hour step; progress is a whole percentage of 3 steps: 33, 66, 100.
            var stepper = new TimeRangeStepper(Day1.AddHours(10), Day1.AddDays(2).AddHours(14), TimeSpan.FromDays(1));
            var steps = new List<(Interval<DateTime>, int)>();
            while (stepper.MoveNext())
                steps.Add((stepper.CurrentStep, stepper.ProgressPercent));
            Assert.Equal(new[]
            {
                (new Interval<DateTime>(Day1.AddHours(10), Day1.AddDays(1).AddHours(10)), 33),
                (new Interval<DateTime>(Day1.AddDays(1).AddHours(10), Day1.AddDays(2).AddHours(10)), 66),
                (new Interval<DateTime>(Day1.AddDays(2).AddHours(10), Day1.AddDays(2).AddHours(14)), 100)
            }, steps);

            // With rounding, the start moves down to midnight (10:00 is nearer it) and the end
            // moves up to the next midnight (14:00 is nearer it), giving three whole days.
            var rounded = new TimeRangeStepper(Day1.AddHours(10), Day1.AddDays(2).AddHours(14), TimeSpan.FromDays(1), roundToStep: true);
            var roundedSteps = new List<Interval<DateTime>>();
            while (rounded.MoveNext())
                roundedSteps.Add(rounded.CurrentStep);
            Assert.Equal(Enumerable.Range(0, 3).Select(d => new Interval<DateTime>(Day1.AddDays(d), Day1.AddDays(d + 1))), roundedSteps);
        }

        [Fact]
        public void StepperEndsNow()
        {
            // The requested end is five days ahead, but the last step ends at the current time, so
            // about one day of hourly steps remains: 24 or 25, depending on the partial hour.
            var stepper = new TimeRangeStepper(DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddDays(5), TimeSpan.FromHours(1));
            // Steps until progress reaches 100, which leaves CurrentStep on the last step.
            while (stepper.MoveNext() && stepper.ProgressPercent < 100)
            {
            }

            Assert.InRange(stepper.CurrentStep.To, DateTime.UtcNow.AddSeconds(-10), DateTime.UtcNow);
            Assert.InRange(stepper.StepsCount, 24, 25);
        }
    }
}
