// Stand-in for RightEdge's plug-in API (namespace RightEdge.Common). RightEdge itself can't be had
// here, so this holds only the types and members that the two ObroBex services and the RightEdge
// example use; the host's own part is the example's.
namespace RightEdge.Common
{
    using System;
    using System.Collections.Generic;

    public interface IService
    {
        string ServiceName();
        bool Connect(ServiceConnectOptions connectOptions);
        bool Disconnect();
        IBarDataRetrieval GetBarDataInterface();
        ITickRetrieval GetTickDataInterface();
    }

    public enum ServiceConnectOptions
    {
        None
    }

    public interface IBarDataRetrieval
    {
        List<BarData> RetrieveData(Symbol symbol, int frequency, DateTime startDate, DateTime endDate, BarConstructionType barConstruction);
    }

    public interface ITickRetrieval
    {
        GotTickData TickListener { set; }
        bool SetWatchedSymbols(List<Symbol> symbols);
        bool StartWatching();
        bool StopWatching();
    }

    public interface IBroker
    {
    }

    public enum BarConstructionType
    {
        Default
    }

    public class BarData
    {
        public DateTime BarStartTime { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Close { get; set; }
        public ulong Volume { get; set; }
    }

    public class Symbol
    {
        private readonly string name;

        public Symbol(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public enum TickType
    {
        Trade,
        Bid,
        Ask
    }

    public struct TickData
    {
        public DateTime time;
        public double price;
        public ulong size;
        public TickType tickType;
    }

    public delegate void GotTickData(Symbol symbol, TickData tick);

    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
