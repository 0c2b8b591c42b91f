/*
 * Polls an event feed in an endless background loop and passes each batch to registered filters.
 * Each pass opens a work context, calls ProcessNextBatch and sleeps for the delay it returns.
 * ProcessNextBatch checks that the feed works and initializes any filter that needs it. On first
 * use it seeds a watermark from the newest event id. It then reads up to BATCH_LEN events above
 * the watermark, gives each filter the subset matching its kinds and document groups, and moves
 * the watermark to the last event read. Any failure clears the watermark and calls OnError on
 * every filter.
 */
using Briraria.Platform.Logging;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo.Common;
using Briraria.Delo.Diagnostics;
using Briraria.Delo.Abstractions.DI;

namespace Briraria.Delo.Wapi;

public class EvtFeedReader
{
    [Obsolete]
    public static readonly EvtFeedReader MainReader = new EvtFeedReader("Main");
    public string TraceKey;

    private List<IEvtFeedFilter> _filters = new List<IEvtFeedFilter>();

    public EvtFeedReader(string name)
    {
        TraceKey = $"EvtFeedReader.{name}";
    }

    public string[] GetFiltersTraceKeys()
    {
        return _filters.Select(f => f.TraceKey).ToArray();
    }

    public void Reg(IEvtFeedFilter filter)
    {
        AppTrace.Info("Регитрация фильтра событий {0} {1}", TraceKey, filter?.GetType().Name);
        _filters.Add(filter);
    }

    private Task? _shadowTask;
    public void Start()
    {
        // A repeated call returns here, so it does not start another polling loop.
        if (_shadowTask is not null)
            return;

        _shadowTask = Task.Run(() => Do());
    }

    private async void Do()
    {
        using var context = StaticServiceProvider.GetService<ILogContext>()
            ?.SetProperties((LogProps.Operation, TraceKey));

        while (true)
        {
            var pause = 0;
            using (DeloTraceContext.Enter())
            {
                try
                {
                    Briraria.Delo.App.Facade.Open(string.Empty);
                    pause = ProcessNextBatch();
                }
                catch (Exception ex)
                {
                    // OnError leaves queue-based filters needing OnInit again. Clearing the
                    // watermark makes the next working pass re-seed it from last_ISL_EVENT instead
                    // of resuming.
                    _filters.ForEach(f => SafeAction(() => f.OnError()));
                    pause = INACTIVE_FEED_DELAY;
                    _feedWatermark = null;
                    AppTrace.Err("Во время чтения EventFeed возникла ошибка:\r\n{0}", ex);
                }
                finally
                {
                    WorkContext.DropCurrent();
                }
            }

            // A full batch returns a zero delay, so the next pass starts at once.
            if (pause <= 0)
                continue;
            await Task.Delay(pause);
        }
    }

    private int ProcessNextBatch()
    {
        // check_feed_works reports through ref_code. Any value other than 0 pauses every filter
        // and waits INACTIVE_FEED_DELAY (30 seconds) before checking again.
        if (!FeedWorks())
        {
            _filters.ForEach(f => SafeAction(() => f.OnPause()));

            Pulse.MarkState("ReadEvntBatch", "!NoFeed! next check " + (DateTime.Now.AddMilliseconds(INACTIVE_FEED_DELAY).ToString("mm:ss")));
            return INACTIVE_FEED_DELAY;
        }

        _filters.ForEach(f =>
        {
            if (f.NeedInitialization)
            {
                SafeAction(() => f.OnInit());
            }
        });

        // The seeding pass only records the newest event id and reads nothing, so delivery starts
        // with events after that id. If FirstEnvt yields null, the watermark stays null and the
        // next pass tries again.
        if (_feedWatermark == null)
        {
            _feedWatermark = FirstEnvt();
            return NORMAL_DELAY;
        }

        var eventList = ReadEvntBatch();
        if (eventList.Count > 0)
        {
            Pulse.AddHistory("EvntRead", eventList.Count);
        }
        foreach (var ev in eventList)
        {
            Pulse.AddHistory("Evnt", ev);
        }

        if (!eventList.Any())
            return NORMAL_DELAY;

        WorkContext.DropCurrent();

        ApplyFilters(eventList);

        // Events are ordered by ISL_EVENT, so the last one holds the highest id read.
        _feedWatermark = (decimal?)eventList.Last().ISL_EVENT;

        // A batch that reaches BATCH_LEN means more events may be waiting, so no delay is
        // returned.
        if (eventList.Count() == BATCH_LEN)
            return OVERFLOW_FEED_DELAY;

        return NORMAL_DELAY;
    }

    private bool FeedWorks()
    {
        var args = new CmdArguments { { "ref_code", null } };
        WorkContext.Current.Head.Execute("check_feed_works", args);
        var refCode = Convert.ToInt32(args["ref_code"]);
        return refCode == 0;
    }

    private decimal? FirstEnvt()
    {
        var obj = WorkContext.Current.Head.FetchScalar("last_ISL_EVENT");
        // A null or DBNull result leaves the watermark null.
        return obj is null || obj == DBNull.Value ? null : Convert.ToDecimal(obj);
    }

    const int INACTIVE_FEED_DELAY = 30_000;
    const int NORMAL_DELAY = 1000;
    const int OVERFLOW_FEED_DELAY = 0;
    const int BATCH_LEN = 1000;

    decimal? _feedWatermark = null;

    private List<EVNT_FEED_Entity> ReadEvntBatch()
    {
        var from = 1;
        var to = BATCH_LEN;

        Pulse.MarkState("ReadEvntBatch", $"ISL_EVNT>={_feedWatermark} next check "
            + DateTime.Now.AddMilliseconds(NORMAL_DELAY).ToString("mm: ss"));

        var q = new Query<EVNT_FEED_Entity>(LoadMode.LoadWithChildren);
        // The criterion is an id range that starts just above the watermark. With a watermark of
        // 500 it becomes "501:1501", and RecordsPerPage caps the result at 1000 rows.
        q.SA.Criteria["ISL_EVENT"] = string.Format("{0}:{1}", _feedWatermark + from, _feedWatermark + from + to);
        q.SA.OrderBy = "ISL_EVENT";
        q.SA.StartRowIndex = 0;
        q.SA.RecordsPerPage = BATCH_LEN;
        q.SA.SimplePaging = true;
        var list = EntityHelper.Search(q);

        return list;
    }

    private void ApplyFilters(List<EVNT_FEED_Entity> eventList)
    {
        _filters.ForEach(f =>
        {
            // An empty EventKinds, ObjKinds or Docgroups array puts no restriction on that field.
            // An event must pass all three conditions to be included.
            var filterList = eventList
                .Where(ev => f.EventKinds.Length == 0 || f.EventKinds.Contains(ev.KIND_EVENT))
                .Where(ev => f.ObjKinds.Length == 0 || f.ObjKinds.Contains(ev.KIND_OBJECT))
                .Where(ev => f.Docgroups.Length == 0 || f.Docgroups.Contains(ev.DUE_DOCGROUP))
                .ToArray();
            // A filter with no matching events is not called. If a filter throws, the error is
            // logged and the remaining filters still receive their events.
            if (filterList.Length > 0)
                SafeAction(() =>
                {
                    f.ProcessInMem(filterList);
                });
        });
    }

    /// <summary>
    /// Logs and swallows the exception, so one filter's failure cannot stop the loop over the
    /// others or the polling pass.
    /// </summary>
    private void SafeAction(Action a)
    {
        try
        {
            a.Invoke();
        }
        catch (Exception ex)
        {
            AppTrace.Err("Во время вызова функции фильтра возникла ошибка:\r\n{0}", ex);
        }
    }
}
