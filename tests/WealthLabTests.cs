/*
 * Tests drive the streaming data provider, loaded by reflection from its assembly, and the static
 * provider it hands out, against a test server fed from a named data file. Each test first chooses
 * that file with Server.Use, then builds the provider, then runs the wizard, historical requests,
 * quote subscriptions or connection handling. Each test checks the returned data, plus the error
 * text that Server.ErrorsOf collects while its action runs. The subscription test depends on its
 * call order: connect, subscribe, wait, unsubscribe, disconnect, reconnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WealthLab;
using Xunit;

public class WealthLabTests
{
    /// <summary>
    /// Stub whose callbacks do nothing, so connection tests judge only IsConnected and the
    /// collected error text.
    /// </summary>
    private sealed class ConnectionStatus : IConnectionStatus
    {
        public void Connect()
        {
        }

        public void StatusUpdate(ConnStatus status, int code, string message)
        {
        }
    }

    /// <summary>
    /// As Wealth-Lab does: the streaming provider is the StreamingDataProvider in the assembly.
    /// </summary>
    private static StreamingDataProvider NewStreamingProvider()
    {
        // Single throws unless the assembly holds exactly one subclass of StreamingDataProvider,
        // so an ambiguous or absent provider fails the test here.
        Type type = Assembly.Load("WealthLab.DataProviders.ObroBex").GetTypes().Single(candidate => candidate.IsSubclassOf(typeof(StreamingDataProvider)));
        // CreateInstance needs a public parameterless constructor on that type.
        return (StreamingDataProvider)Activator.CreateInstance(type);
    }

    [Fact]
    public void TheWizardListsTheServersSymbolsAndPopulatesTheCheckedOnes()
    {
        Server.Use("quotes.txt");
        StaticDataProvider provider = NewStreamingProvider().GetStaticProvider();
        UserControl page = provider.WizardFirstPage();
        CheckedListBox list = page.Controls.Find("cbxSymbols", true).OfType<CheckedListBox>().Single();
        DataSource ds = provider.CreateDataSource();
        List<string> none = new List<string>(), some = new List<string>();

        // The list shows the server's symbols in file order, so index 1 below is "DEF".
        Assert.Equal(new[] { "ABC", "DEF" }, list.Items.Cast<string>());
        // With nothing checked, the next page is null and populating adds no symbol. After
        // checking "DEF", a second WizardNextPage lets PopulateSymbols return just that one.
        Assert.Null(provider.WizardNextPage(page));
        provider.PopulateSymbols(ds, none);
        list.SetItemChecked(1, true);
        provider.WizardNextPage(page);
        provider.PopulateSymbols(ds, some);

        Assert.Empty(none);
        Assert.Equal(new[] { "DEF" }, some);
    }

    [Fact, CommaDecimals]
    public void RequestDataGivesTheBarsFromTheStartDateOrTheLastOnes()
    {
        Server.Use("quotes.txt");
        StaticDataProvider provider = NewStreamingProvider().GetStaticProvider();
        DataSource ds = provider.CreateDataSource();

        Bars range = null, last = null;

        string errors = Server.ErrorsOf(() =>
        {
            // A start date with count 0 gives every bar from 00:01 on; a MinValue start with count
            // 1 gives only the last bar, 00:02.
            range = provider.RequestData(ds, "ABC", new DateTime(2000, 1, 1, 0, 1, 0), DateTime.MinValue, 0, false);
            last = provider.RequestData(ds, "ABC", DateTime.MinValue, DateTime.MinValue, 1, false);
        });

        Assert.Empty(errors);
        Assert.Equal(new[] { new DateTime(2000, 1, 1, 0, 1, 0), new DateTime(2000, 1, 1, 0, 2, 0) }, range.Date);
        Assert.Equal(new[] { 1.55, 1.7, 1.5, 1.65, 2000 }, new[] { range.Open[0], range.High[0], range.Low[0], range.Close[0], range.Volume[0] });
        Assert.Equal(new[] { new DateTime(2000, 1, 1, 0, 2, 0) }, last.Date);
        Assert.Equal(1.62, last.Close.Single());
    }

    [Fact]
    public void ABarWhoseTimeIsOutOfRangeIsRefusedAndTheOthersArrive()
    {
        Server.Use("faults.txt");
        StaticDataProvider provider = NewStreamingProvider().GetStaticProvider();
        Bars bars = null;

        // Count 2 is requested, but only the 00:00 bar arrives because the other is refused with a
        // conversion error.
        string errors = Server.ErrorsOf(() => bars = provider.RequestData(provider.CreateDataSource(), "ABC", DateTime.MinValue, DateTime.MinValue, 2, false));

        Assert.Contains("DRAVINEXException: Error in DateTime conversion!", errors);
        Assert.Equal(new[] { new DateTime(2000, 1, 1) }, bars.Date);
    }

    [Fact, CommaDecimals]
    public void SubscribedSymbolsGetQuotesUntilUnSubscribe()
    {
        Server.Use("quotes.txt");
        StreamingDataProvider streaming = NewStreamingProvider();
        List<Quote> got = new List<Quote>();

        streaming.ConnectStreaming(new ConnectionStatus());
        Assert.True(streaming.IsConnected);
        streaming.SubscribeQuotes("ABC", quote =>
        {
            // The callback may run on another thread, so it locks the list and copies each field
            // into a new Quote.
            lock (got)
                got.Add(new Quote { Symbol = quote.Symbol, TimeStamp = quote.TimeStamp, Price = quote.Price, PreviousClose = quote.PreviousClose, Size = quote.Size });
        });
        // The condition takes the same lock as the callback before reading the count.
        Server.WaitFor(() => { lock (got) return got.Count == 2; });
        streaming.UnSubscribeQuotes("ABC");
        // The pause leaves time for any later quote to arrive, so a count of 2 at the end shows
        // that unsubscribing stopped delivery.
        Thread.Sleep(500);
        streaming.DisconnectStreaming();

        Assert.False(streaming.IsConnected);
        // Reconnecting after a disconnect must succeed and report no errors.
        Assert.Empty(Server.ErrorsOf(() => streaming.ConnectStreaming(new ConnectionStatus())));
        Assert.True(streaming.IsConnected);
        Assert.Equal(2, got.Count);
        Assert.All(got, quote => Assert.Equal("ABC", quote.Symbol));
        Assert.Equal(new[] { new DateTime(2000, 1, 1, 0, 3, 0), new DateTime(2000, 1, 1, 0, 4, 0) }, got.Select(quote => quote.TimeStamp));
        Assert.Equal(new[] { 1.62, 1.64 }, got.Select(quote => quote.Price));
        Assert.Equal(new[] { 1.62, 1.62 }, got.Select(quote => quote.PreviousClose));
        Assert.Equal(new[] { 300.0, 100.0 }, got.Select(quote => quote.Size));
    }

    [Fact]
    public void WithNoReadableDataTheServerRefusesAndStreamingIsNotConnected()
    {
        // Against this file, connecting must fail with a connection error and leave IsConnected
        // false.
        Server.Use("missing.txt");
        StreamingDataProvider streaming = NewStreamingProvider();

        string errors = Server.ErrorsOf(() => streaming.ConnectStreaming(new ConnectionStatus()));

        Assert.Contains("DRAVINEXException: Could not connect to ObroBex!", errors);
        Assert.False(streaming.IsConnected);
    }

    [Fact]
    public void BothProvidersGlyphIsTheEmbeddedImage()
    {
        StreamingDataProvider streaming = NewStreamingProvider();

        // A 16-pixel width shows that both providers load the same embedded image.
        Assert.Equal(16, streaming.Glyph.Width);
        Assert.Equal(16, streaming.GetStaticProvider().Glyph.Width);
    }
}
