// What Wealth-Lab does with the ObroBex providers, and no more: it creates the streaming provider
// found in the provider assembly and takes its static provider, shows the symbol wizard, and on
// Next prints the checked symbols' bars by date range and their last 5 bars, then their streaming
// quotes for two seconds.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WealthLab;

static class Program
{
    /// <summary>
    /// IDataHost has no members here, so an empty instance is all that Initialize needs to store.
    /// </summary>
    private sealed class DataHost : IDataHost
    {
    }

    private sealed class ConnectionStatus : IConnectionStatus
    {
        public void Connect()
        {
            Console.WriteLine("Streaming connected");
        }

        public void StatusUpdate(ConnStatus status, int code, string message)
        {
            Console.WriteLine("Status {0} {1}: {2}", status, code, message);
        }
    }

    [STAThread]
    static void Main()
    {
        // Single throws unless exactly one type in the loaded assembly derives from
        // StreamingDataProvider, and IsSubclassOf excludes the base class itself.
        Type streamingType = Assembly.Load("WealthLab.DataProviders.ObroBex").GetTypes().Single(type => type.IsSubclassOf(typeof(StreamingDataProvider)));
        StreamingDataProvider streaming = (StreamingDataProvider)Activator.CreateInstance(streamingType);
        // Initialize stores the data host on the base class before any other member of the
        // provider is used.
        streaming.Initialize(new DataHost());
        StaticDataProvider provider = streaming.GetStaticProvider();

        // The form is sized so that the Next button at (450, 385) lies inside its 540 by 420
        // client area, next to the provider's page.
        Form wizard = new Form { Text = provider.FriendlyName, ClientSize = new Size(540, 420) };
        UserControl page = provider.WizardFirstPage();
        Button next = new Button { Text = "Next", Location = new Point(450, 385) };
        wizard.Controls.Add(page);
        wizard.Controls.Add(next);
        // The work runs on the UI thread inside Next's handler, once the page has been shown.
        // WizardNextPage takes that page before CreateDataSource and PopulateSymbols build the
        // data source and the symbol list.
        next.Click += delegate
        {
            provider.WizardNextPage(page);
            DataSource ds = provider.CreateDataSource();
            List<string> symbols = new List<string>();
            provider.PopulateSymbols(ds, symbols);
            foreach (string symbol in symbols)
            {
                // The first call passes a date range with maxBars 0, and the second an open start
                // with maxBars 5.
                Print(symbol + " from 2000-01-01", provider.RequestData(ds, symbol, new DateTime(2000, 1, 1), DateTime.Now, 0, false));
                Print(symbol + " last 5", provider.RequestData(ds, symbol, DateTime.MinValue, DateTime.Now, 5, false));
            }

            // The base class keeps this status object, so it has to be set before any
            // subscription.
            streaming.ConnectStreaming(new ConnectionStatus());
            foreach (string symbol in symbols)
                streaming.SubscribeQuotes(symbol, quote => Console.WriteLine("{0} {1:yyyy-MM-dd HH:mm:ss} {2} (previous {3}) x {4}", quote.Symbol, quote.TimeStamp, quote.Price, quote.PreviousClose, quote.Size));
            // This sleep blocks the UI thread, so the wizard neither repaints nor takes input for
            // these two seconds.
            Thread.Sleep(2000);
            foreach (string symbol in symbols)
                streaming.UnSubscribeQuotes(symbol);
            streaming.DisconnectStreaming();
            // Closing the only form ends Application.Run, and with it Main.
            wizard.Close();
        };
        Application.Run(wizard);
    }

    private static void Print(string title, Bars bars)
    {
        Console.WriteLine(title);
        // Count is the length of Date, and Add fills all six lists together, so one index reads
        // one bar.
        for (int bar = 0; bar < bars.Count; bar++)
            Console.WriteLine("  {0:yyyy-MM-dd HH:mm} O {1} H {2} L {3} C {4} V {5}", bars.Date[bar], bars.Open[bar], bars.High[bar], bars.Low[bar], bars.Close[bar], bars.Volume[bar]);
    }
}
