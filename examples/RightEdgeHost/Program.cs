// What RightEdge does with the two ObroBex services, and no more: for each service it connects,
// prints the 1-minute bars of the symbols given as arguments, prints their ticks for two seconds,
// and disconnects. ZalreVia shows a message box on connect: press OK.
using System;
using System.Collections.Generic;
using System.Threading;
using RightEdge.Common;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        List<Symbol> symbols = new List<Symbol>();
        foreach (string name in args)
            symbols.Add(new Symbol(name));

        foreach (IService service in new IService[] { new HistoricalDataRetrieval(), new ZalreVia() })
        {
            service.Connect(ServiceConnectOptions.None);
            Console.WriteLine(service.ServiceName());

            IBarDataRetrieval barData = service.GetBarDataInterface();
            if (barData != null)
            {
                foreach (Symbol symbol in symbols)
                {
                    foreach (BarData bar in barData.RetrieveData(symbol, 1, DateTime.MinValue, DateTime.MinValue, BarConstructionType.Default))
                        Console.WriteLine("{0} {1:yyyy-MM-dd HH:mm} O {2} H {3} L {4} C {5} V {6}", symbol, bar.BarStartTime, bar.Open, bar.High, bar.Low, bar.Close, bar.Volume);
                }
            }

            ITickRetrieval tickData = service.GetTickDataInterface();
            if (tickData != null)
            {
                tickData.TickListener = (symbol, tick) => Console.WriteLine("{0} {1:yyyy-MM-dd HH:mm:ss} {2} {3} x {4}", symbol, tick.time, tick.tickType, tick.price, tick.size);
                tickData.SetWatchedSymbols(symbols);
                tickData.StartWatching();
                Thread.Sleep(2000);
                tickData.StopWatching();
            }

            service.Disconnect();
        }
    }
}
