// Stand-in for Wealth-Lab's data provider API (namespace WealthLab). Wealth-Lab itself can't be
// had here, so this holds only the types and members that the ObroBex providers and the
// Wealth-Lab example use, and does around the providers' overrides what the host does: it keeps
// the data host and the connection status, hands each subscribed symbol's quotes to its receiver,
// and keeps the bars a provider adds for the host to read.
namespace WealthLab
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    public interface IDataHost
    {
    }

    public interface IDataUpdateMessage
    {
        void DisplayUpdateMessage(string message);
    }

    public enum ConnStatus
    {
        OK
    }

    public interface IConnectionStatus
    {
        void Connect();
        void StatusUpdate(ConnStatus status, int code, string message);
    }

    public enum BarScale
    {
        Daily
    }

    public class BarDataStore
    {
    }

    public class DataSource
    {
        public DataSource(StaticDataProvider provider)
        {
        }

        public int BarInterval { get; set; }
        public BarScale Scale { get; set; }
    }

    public class Bars
    {
        public Bars(string symbol, BarScale scale, int barInterval)
        {
        }

        public List<DateTime> Date { get; } = new List<DateTime>();
        public List<double> Open { get; } = new List<double>();
        public List<double> High { get; } = new List<double>();
        public List<double> Low { get; } = new List<double>();
        public List<double> Close { get; } = new List<double>();
        public List<double> Volume { get; } = new List<double>();

        public int Count
        {
            get { return Date.Count; }
        }

        public void Add(DateTime date, double open, double high, double low, double close, double volume)
        {
            Date.Add(date);
            Open.Add(open);
            High.Add(high);
            Low.Add(low);
            Close.Add(close);
            Volume.Add(volume);
        }
    }

    public class Quote
    {
        public string Symbol { get; set; }
        public DateTime TimeStamp { get; set; }
        public double Price { get; set; }
        public double PreviousClose { get; set; }
        public double Size { get; set; }
    }

    public abstract class StaticDataProvider
    {
        public IDataHost DataHost { get; private set; }

        public void Initialize(IDataHost dataHost)
        {
            DataHost = dataHost;
        }

        public abstract string Description { get; }
        public abstract string FriendlyName { get; }
        public abstract Bitmap Glyph { get; }
        public abstract string URL { get; }
        public abstract string SuggestedDataSourceName { get; }
        public abstract Bars RequestData(DataSource ds, string symbol, DateTime startDate, DateTime endDate, int maxBars, bool includePartialBar);
        public abstract bool SupportsDynamicUpdate(BarScale scale);
        public abstract DataSource CreateDataSource();
        public abstract void PopulateSymbols(DataSource ds, List<string> symbols);
        public abstract UserControl WizardFirstPage();
        public abstract UserControl WizardNextPage(UserControl currentPage);
        public abstract UserControl WizardPreviousPage(UserControl currentPage);

        public virtual void UpdateDataSource(DataSource ds, IDataUpdateMessage dataUpdateMsg)
        {
        }
    }

    public abstract class StreamingDataProvider
    {
        private readonly Dictionary<string, Action<Quote>> receivers = new Dictionary<string, Action<Quote>>();

        public IDataHost DataHost { get; private set; }

        protected IConnectionStatus ConnectionStatus { get; private set; }

        public void Initialize(IDataHost dataHost)
        {
            DataHost = dataHost;
        }

        public abstract string Description { get; }
        public abstract string FriendlyName { get; }
        public abstract Bitmap Glyph { get; }
        public abstract string URL { get; }
        public abstract bool IsConnected { get; }
        public abstract StaticDataProvider GetStaticProvider();
        protected abstract void Subscribe(string symbol);
        protected abstract void UnSubscribe(string symbol);

        public virtual void ConnectStreaming(IConnectionStatus connStatus)
        {
            ConnectionStatus = connStatus;
        }

        public virtual void DisconnectStreaming()
        {
        }

        /// <summary>
        /// The host's subscription: the provider's Subscribe, then each quote it updates for the
        /// symbol goes to the receiver.
        /// </summary>
        public void SubscribeQuotes(string symbol, Action<Quote> receiver)
        {
            lock (receivers)
                receivers[symbol] = receiver;
            Subscribe(symbol);
        }

        /// <summary>
        /// The provider's UnSubscribe. Any quote it still updates for the symbol still goes to
        /// the receiver, so that it shows.
        /// </summary>
        public void UnSubscribeQuotes(string symbol)
        {
            UnSubscribe(symbol);
        }

        protected void UpdateQuote(Quote quote)
        {
            Action<Quote> receiver;
            lock (receivers)
                receivers.TryGetValue(quote.Symbol, out receiver);
            if (receiver != null)
                receiver(quote);
        }
    }
}
