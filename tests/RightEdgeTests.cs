using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RightEdge.Common;
using Xunit;

public class RightEdgeTests
{
    /// <summary>
    /// The expected prices must come out the same while the thread culture uses a comma as its
    /// decimal separator.
    /// </summary>
    [Fact, CommaDecimals]
    public void HistoryGivesTheServersBarsOfTheAskedMinutesInRange()
    {
        Server.Use("quotes.txt");
        IService service = new HistoricalDataRetrieval();
        service.Connect(ServiceConnectOptions.None);
        IBarDataRetrieval history = service.GetBarDataInterface();

        // The end date is DateTime.MinValue here, yet bars from 00:01 on are expected, so a
        // MinValue end doesn't cut the range.
        List<BarData> bars = history.RetrieveData(new Symbol("ABC"), 1, new DateTime(2000, 1, 1, 0, 1, 0), DateTime.MinValue, BarConstructionType.Default);

        Assert.Equal(new[] { new DateTime(2000, 1, 1, 0, 1, 0), new DateTime(2000, 1, 1, 0, 2, 0) }, bars.Select(bar => bar.BarStartTime));
        Assert.Equal(new[] { 1.55, 1.7, 1.5, 1.65 }, new[] { bars[0].Open, bars[0].High, bars[0].Low, bars[0].Close });
        Assert.Equal(2000UL, bars[0].Volume);
        // Both "ABC" and "abc" must return bars. The expected 5-minute bar starts at midnight
        // because Compress groups Unix times by time / 300, and its volume of 4500 is the sum of
        // the minute volumes.
        BarData fiveMinutes = history.RetrieveData(new Symbol("abc"), 5, DateTime.MinValue, DateTime.MinValue, BarConstructionType.Default).Single();
        Assert.Equal(new DateTime(2000, 1, 1), fiveMinutes.BarStartTime);
        Assert.Equal(new[] { 1.5, 1.7, 1.4, 1.62 }, new[] { fiveMinutes.Open, fiveMinutes.High, fiveMinutes.Low, fiveMinutes.Close });
        Assert.Equal(4500UL, fiveMinutes.Volume);
        // A symbol the server doesn't know gives an empty list rather than an exception.
        Assert.Empty(history.RetrieveData(new Symbol("XYZ"), 1, DateTime.MinValue, DateTime.MinValue, BarConstructionType.Default));
    }

    [Fact]
    public void AMalformedSymbolRowIsRefusedAndTheOthersWork()
    {
        Server.Use("faults.txt");
        IService service = new HistoricalDataRetrieval();

        // Connect has to finish and report the malformed row on standard error, which ErrorsOf
        // captures and returns as a string.
        string errors = Server.ErrorsOf(() => service.Connect(ServiceConnectOptions.None));

        Assert.Contains("DRAVINEXException: SymbolID BAD could not processed!", errors);
        IBarDataRetrieval history = service.GetBarDataInterface();
        Assert.Empty(history.RetrieveData(new Symbol("BAD"), 1, DateTime.MinValue, DateTime.MinValue, BarConstructionType.Default));
        Assert.Single(history.RetrieveData(new Symbol("ABC"), 1, DateTime.MinValue, DateTime.MinValue, BarConstructionType.Default));
    }

    [Fact, CommaDecimals]
    public void WatchedSymbolsGetTradeBidAndAskTicksUntilStopWatching()
    {
        Server.Use("quotes.txt");
        IService service = new ZalreVia();
        // PressingOK closes the message box that ZalreVia shows on connect, since Connect would
        // otherwise wait for it.
        Server.PressingOK(() => service.Connect(ServiceConnectOptions.None));
        ITickRetrieval ticks = service.GetTickDataInterface();
        Symbol abc = new Symbol("ABC"), def = new Symbol("DEF");
        List<KeyValuePair<Symbol, TickData>> got = new List<KeyValuePair<Symbol, TickData>>();
        ticks.TickListener = (symbol, tick) => { lock (got) got.Add(new KeyValuePair<Symbol, TickData>(symbol, tick)); };

        ticks.SetWatchedSymbols(new List<Symbol> { abc, def });
        ticks.StartWatching();
        // Eight ticks are expected, seven for ABC and one for DEF. WaitFor gives up silently after
        // about five seconds, so a shortfall shows up only in the asserts below.
        Server.WaitFor(() => { lock (got) return got.Count == 8; });
        ticks.StopWatching();
        // The pause lets any tick sent after StopWatching arrive, and the exact counts asserted
        // below would then fail.
        Thread.Sleep(400);

        TickData[] abcTicks = got.Where(pair => pair.Key == abc).Select(pair => pair.Value).ToArray();
        Assert.Equal(new[] { TickType.Trade, TickType.Trade, TickType.Trade, TickType.Trade, TickType.Trade, TickType.Bid, TickType.Ask }, abcTicks.Select(tick => tick.tickType).ToArray());
        Assert.Equal(new[] { 1.6, 1.7, 1.5, 1.62, 1.64, 1.63, 1.65 }, abcTicks.Select(tick => tick.price));
        Assert.Equal(new ulong[] { 0, 0, 0, 300, 100, 400, 500 }, abcTicks.Select(tick => tick.size));
        Assert.Equal(new DateTime(2000, 1, 1, 0, 3, 0), abcTicks[0].time);
        TickData defTick = got.Single(pair => pair.Key == def).Value;
        Assert.Equal(TickType.Bid, defTick.tickType);
        Assert.Equal(20.4, defTick.price);
    }

    [Fact]
    public void ATickWhoseTimeIsOutOfRangeIsRefusedAndTheNextArrives()
    {
        Server.Use("faults.txt");
        IService service = new ZalreVia();
        Server.PressingOK(() => service.Connect(ServiceConnectOptions.None));
        ITickRetrieval ticks = service.GetTickDataInterface();
        List<TickData> got = new List<TickData>();
        ticks.TickListener = (symbol, tick) => { lock (got) got.Add(tick); };

        string errors = Server.ErrorsOf(() =>
        {
            ticks.SetWatchedSymbols(new List<Symbol> { new Symbol("ABC") });
            ticks.StartWatching();
            Server.WaitFor(() => { lock (got) return got.Count == 1; });
        });

        // The tick with the out-of-range time is reported and dropped, and Single shows that only
        // the next tick reached the listener.
        Assert.Contains("DRAVINEXException: Error in DateTime conversion!", errors);
        Assert.Equal(1.66, got.Single().price);
    }
}
