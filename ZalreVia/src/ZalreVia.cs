/*
 * Feeds real-time trade, bid and ask ticks from a COM quote client into the host's tick listener.
 * Connect creates the COM object and a fresh Symb2ID table, hooks the event handlers and asks for
 * the symbol-ID list, whose replies fill Symb2ID through DRAVINEXCom_OnSymbID. SetWatchedSymbols
 * then maps each known symbol to its feed ID in symbolsMap and subscribes it with AdviseRT. Each
 * incoming quote string is split on ';', turned into TickData and passed on, but only while a
 * listener is set and StartWatching has raised isWatching. Connect must run before
 * SetWatchedSymbols, and an ID must be in symbolsMap before its quotes arrive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using RightEdge.Common;

using DRAVINEX;

public class ZalreVia : IService, IDisposable, ITickRetrieval
{
    /// <summary>
    /// Created in Connect and used for every subscription and for disconnecting, so it is null
    /// until Connect runs.
    /// </summary>
    private DRAVINEXComClass DRAVINEXCom;

    /// <summary>
    /// The same value goes to both the connect and the disconnect call.
    /// </summary>
    private string BrandID;
    /// <summary>
    /// Replaced by a new Hashtable on each Connect, so mappings from an earlier connection are
    /// dropped; IDs are stored as strings and read back with ToString().
    /// </summary>
    public Hashtable Symb2ID;

    public ZalreVia()
    {
    }

    #region Implementation of IService

    public string ServiceName()
    {
        return "ObroBex RT";
    }

    public string Author()
    {
        return "ObroBex";
    }

    public string Description()
    {
        return "Retrieving RT and simulated price data from ObroBex.";
    }

    public string CompanyName()
    {
        return "";
    }

    public string Version()
    {
        return "1.0.0";
    }

    public string id()
    {
        return "{3DD1CA56-E7E8-4f8c-A7AA-4974751B7943}";
    }

    public bool NeedsImport()
    {
        return false;
    }

    public bool NeedsServerAddress()
    {
        return false;
    }

    public bool NeedsPort()
    {
        return false;
    }

    public bool NeedsAuthentication()
    {
        return false;
    }

    public bool SupportsMultipleInstances()
    {
        return true;
    }

    /// <summary>
    /// The server, port and credential accessors return empty or zero, and their setters discard
    /// what they are given.
    /// </summary>
    public string ServerAddress
    {
        get
        {
            return "";
        }
        set
        {
        }
    }

    public int Port
    {
        get
        {
            return 0;
        }
        set
        {
        }
    }

    public string UserName
    {
        get
        {
            return "";
        }
        set
        {
        }
    }

    public string Password
    {
        get
        {
            return "";
        }
        set
        {
        }
    }

    public bool BarDataAvailable
    {
        get
        {
            return false;
        }
    }

    public bool TickDataAvailable
    {
        get
        {
            return true;
        }
    }

    public bool BrokerFunctionsAvailable
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Only tick data is offered: the bar and broker getters return null, matching the false
    /// availability flags, while the tick getter returns this object.
    /// </summary>
    public IBarDataRetrieval GetBarDataInterface()
    {
        return null;
    }

    public ITickRetrieval GetTickDataInterface()
    {
        return this;
    }

    public IBroker GetBrokerInterface()
    {
        return null;
    }

    public bool HasCustomSettings()
    {
        return false;
    }

    public bool ShowCustomSettingsForm(ref SerializableDictionary<string, string> settings)
    {
        return false;
    }

    /// <summary>
    /// Settings are ignored and the call always reports success; the real setup happens in Connect.
    /// </summary>
    public bool Initialize(SerializableDictionary<string, string> settings)
    {
        return true;
    }

    void DRAVINEXCom_OnConnect(int ClientID)
    {
        // A client ID of -1 means failure and throws. Any other ID opens a modal message box, and
        // an ID above 32767 makes Convert.ToInt16 throw.
        if (ClientID == -1) throw new DRAVINEXException("Could not connect to ObroBex!");
        else
            System.Windows.Forms.MessageBox.Show("Connect successful! Your ClientID: " + Convert.ToInt16(ClientID));
    }

    /// <summary>
    /// Each message is "symbol;id". Both directions go into the one table, so symbol→ID and
    /// ID→symbol lookups share Symb2ID. A repeated symbol or ID, or a message without ';', fails
    /// and is rethrown as DRAVINEXException.
    /// </summary>
    void DRAVINEXCom_OnSymbID(string SymbID)
    {
        try
        {
            string[] mapItem = SymbID.Split(';');
            // Example: "msft;42" adds MSFT→42 and 42→MSFT. Upper-casing the symbol lets
            // SetWatchedSymbols match names whatever their case. Fields after the second are
            // ignored.
            Symb2ID.Add(mapItem[0].ToUpper(), mapItem[1]);
            Symb2ID.Add(mapItem[1], mapItem[0].ToUpper());
        }
        catch (Exception)
        {
            throw new DRAVINEXException("SymbolID " + SymbID + " could not processed!");
        }
    }

    /// <summary>
    /// Connects to ObroBex with a new symbol table, then asks for the symbol ids.
    /// </summary>
    public bool Connect(ServiceConnectOptions connectOptions)
    {
        DRAVINEXCom = new DRAVINEXComClass();
        Symb2ID = new Hashtable();
        // Handlers are attached before ConnectDRAVINEX and GetSymbID so that replies raised by
        // those calls reach them.
        DRAVINEXCom.OnConnect += new IMQSComEvents_OnConnectEventHandler(DRAVINEXCom_OnConnect);
        DRAVINEXCom.OnSymbID += new IMQSComEvents_OnSymbIDEventHandler(DRAVINEXCom_OnSymbID);
        DRAVINEXCom.OnRTChangeAsStr += new IMQSComEvents_OnRTChangeAsStrEventHandler(DRAVINEXCom_OnRTChangeAsStr);
        DRAVINEXCom.OnBidChangeAsStr += new IMQSComEvents_OnBidChangeAsStrEventHandler(DRAVINEXCom_OnBidChangeAsStr);
        DRAVINEXCom.OnAskChangeAsStr += new IMQSComEvents_OnAskChangeAsStrEventHandler(DRAVINEXCom_OnAskChangeAsStr);
        DRAVINEXCom.ConnectDRAVINEX(BrandID);
        DRAVINEXCom.GetSymbID();
        // Returns true whatever happens; a failed connection shows up only as the exception in
        // DRAVINEXCom_OnConnect.
        return true;
    }

    public bool Disconnect()
    {
        // Needs Connect first, because DRAVINEXCom is null before then.
        DRAVINEXCom.DisconnectDRAVINEX(BrandID);
        return true;
    }

    public string GetError()
    {
        return "";
    }
    #endregion

    #region Implementation of IDisposable

    /// <summary>
    /// Only clears the watching flag; the COM connection stays open until Disconnect is called.
    /// </summary>
    public void Dispose()
    {
        // make sure we aren't watching any more symbols
        this.StopWatching();
    }

    #endregion

    #region Implementation of ITickRetrieval

    public bool RealTimeDataAvailable
    {
        get { return true; }
    }

    /// <summary>
    /// While this is null, every incoming quote is dropped. There is only a setter.
    /// </summary>
    private GotTickData tickListener = null;
    public GotTickData TickListener
    {
        set { tickListener = value; }
    }

    /// <summary>
    /// The value is seconds since 1970-01-01. For example, 86400 becomes 1970-01-02 00:00:00. A
    /// result outside the DateTime range is rethrown as DRAVINEXException.
    /// </summary>
    private DateTime conv_Timestamp2Date(long Timestamp)
    {
        try
        {
            DateTime result = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return result.AddSeconds(Timestamp);
        }
        catch (Exception)
        {
            throw new DRAVINEXException("Error in DateTime conversion!");
        }
    }

    // tick processing
    private object lockObject = new object();

    /// <summary>
    /// Gates the three quote handlers. While it is false, subscriptions stay active but their ticks
    /// are discarded.
    /// </summary>
    private bool isWatching = false;

    /// <summary>
    /// Keyed by the feed's ID string, not the symbol name, so each handler can turn the ID in a
    /// message back into the host's Symbol. An unknown ID makes the handler's indexer throw
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<string, Symbol> symbolsMap = new Dictionary<string, Symbol>();
    /// <summary>
    /// Pairs a Symbol with its tick just before the listener call.
    /// </summary>
    private struct SymbolTick
    {
        public Symbol symbol;
        public TickData tick;
    }

    /// <summary>
    /// Symbols whose upper-cased ToString() is not in Symb2ID are skipped, yet the method still
    /// returns true.
    /// </summary>
    public bool SetWatchedSymbols(List<Symbol> symbols)
    {
        // make sure no other thread is accessing data
        lock (lockObject)
        {
            // loop through all watched symbols
            foreach (Symbol symbol in symbols)
            {
                // The key is the upper-cased ToString(), matching the way DRAVINEXCom_OnSymbID
                // stored names. Symb2ID is null before Connect.
                if (Symb2ID.ContainsKey(symbol.ToString().ToUpper()))
                {
                    // When an ID is already mapped, its Symbol is replaced, so the newest Symbol
                    // object wins. Symbols left out of the list stay in symbolsMap and stay
                    // subscribed.
                    if (!symbolsMap.ContainsKey(Symb2ID[symbol.ToString().ToUpper()].ToString()))
                        symbolsMap.Add(Symb2ID[symbol.ToString().ToUpper()].ToString(), symbol);
                    else
                    {
                        symbolsMap.Remove(Symb2ID[symbol.ToString().ToUpper()].ToString());
                        symbolsMap.Add(Symb2ID[symbol.ToString().ToUpper()].ToString(), symbol);
                    }

                    // The ID is passed as Int16, so a non-numeric ID or one above 32767 throws,
                    // and any later symbols in the list are never registered.
                    DRAVINEXCom.AdviseRT(Convert.ToInt16(Symb2ID[symbol.ToString().ToUpper()].ToString()), true, 111);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// At least 11 ';'-separated fields are needed. Field 0 holds the ID inside &lt;SI&gt;, field
    /// 10 the size before &lt;/SI&gt;, field 5 the Unix timestamp. Prices are read with '.' as the
    /// decimal point, whatever the culture.
    /// </summary>
    private void DRAVINEXCom_OnRTChangeAsStr(string RTStr)
    {
        // if we are getting quotes to a listener (and we are watching symbols)
        if (tickListener != null && isWatching)
        {
            string[] tick = RTStr.Split(';');

            // Field 0 arrives as "<SI>42" and field 10 as "250</SI>"; stripping the tags leaves
            // "42" as the symbolsMap key and "250" as the size.
            string tickSymbol = tick[0].Replace("<SI>", "");
            string tickSize = tick[10].Replace("</SI>", "");

            // A field 1 of "1" yields four trade ticks; any other value yields one.
            if (tick[1] == "1")
            {
                SymbolTick symbolTickFormat = new SymbolTick();
                TickData tdFormat = new TickData();
                tdFormat.time = conv_Timestamp2Date(Convert.ToInt64(tick[5]));
                tdFormat.tickType = TickType.Trade;
                symbolTickFormat.symbol = symbolsMap[tickSymbol];

                // Example: fields 6–9 of 10.5, 11, 10 and 10.8 with size 200 give four Trade ticks
                // with those prices in that order. All share the field-5 time, and their sizes are
                // 0, 0, 0 and 200.
                for (int x = 0; x < 4; x++)
                {
                    tdFormat.price = Convert.ToDouble(tick[x + 6], CultureInfo.InvariantCulture);

                    if (x == 3)
                        tdFormat.size = Convert.ToUInt64(tickSize);
                    else
                        tdFormat.size = 0;

                    symbolTickFormat.tick = tdFormat;
                    tickListener(symbolTickFormat.symbol, symbolTickFormat.tick);
                }
            }
            else
            {
                SymbolTick symbolTickFormat = new SymbolTick();
                TickData tdFormat = new TickData();
                tdFormat.time = conv_Timestamp2Date(Convert.ToInt64(tick[5]));
                // The single tick uses only field 9 for its price and the stripped field 10 for
                // its size; fields 6–8 are ignored.
                tdFormat.price = Convert.ToDouble(tick[9], CultureInfo.InvariantCulture);
                tdFormat.size = Convert.ToUInt64(tickSize);
                tdFormat.tickType = TickType.Trade;
                symbolTickFormat.symbol = symbolsMap[tickSymbol];
                symbolTickFormat.tick = tdFormat;

                tickListener(symbolTickFormat.symbol, symbolTickFormat.tick);
            }
        }
    }

    private void DRAVINEXCom_OnBidChangeAsStr(string BidStr)
    {
        // if we are getting quotes to a listener (and we are watching symbols)
        if (tickListener != null && isWatching)
        {
            // The layout here is ID;price;size;timestamp with no <SI> tags, so field 0 is the
            // symbolsMap key as it stands. Example: "42;10.25;300;86400" gives a Bid at 10.25,
            // size 300, at 1970-01-02 00:00:00.
            string[] tick = BidStr.Split(';');

            SymbolTick symbolTickFormat = new SymbolTick();
            TickData tdFormat = new TickData();
            tdFormat.time = conv_Timestamp2Date(Convert.ToInt64(tick[3]));
            tdFormat.price = Convert.ToDouble(tick[1], CultureInfo.InvariantCulture);
            tdFormat.size = Convert.ToUInt64(tick[2]);
            tdFormat.tickType = TickType.Bid;
            symbolTickFormat.symbol = symbolsMap[tick[0]];
            symbolTickFormat.tick = tdFormat;

            tickListener(symbolTickFormat.symbol, symbolTickFormat.tick);
        }
    }

    private void DRAVINEXCom_OnAskChangeAsStr(string AskStr)
    {
        // if we are getting quotes to a listener (and we are watching symbols)
        if (tickListener != null && isWatching)
        {
            // Same layout and parsing as the bid handler; only the tick type differs.
            string[] tick = AskStr.Split(';');

            SymbolTick symbolTickFormat = new SymbolTick();
            TickData tdFormat = new TickData();
            tdFormat.time = conv_Timestamp2Date(Convert.ToInt64(tick[3]));
            tdFormat.price = Convert.ToDouble(tick[1], CultureInfo.InvariantCulture);
            tdFormat.size = Convert.ToUInt64(tick[2]);
            tdFormat.tickType = TickType.Ask;
            symbolTickFormat.symbol = symbolsMap[tick[0]];
            symbolTickFormat.tick = tdFormat;

            tickListener(symbolTickFormat.symbol, symbolTickFormat.tick);
        }
    }

    public bool IsWatching()
    {
        return isWatching;
    }

    /// <summary>
    /// Only raises the flag and always returns true; subscribing happens in SetWatchedSymbols.
    /// </summary>
    public bool StartWatching()
    {
        // if we aren't already watching, start watching
        if (isWatching == false)
        {
            isWatching = true;
        }

        return true;
    }

    /// <summary>
    /// Only lowers the flag; the feed keeps sending quotes, which the handlers then drop.
    /// </summary>
    public bool StopWatching()
    {
        // if we are watching, stop watching
        if (isWatching == true)
        {
            isWatching = false;
        }

        return true;
    }

    #endregion

    #region Implementation of IMasterServiceUser

    /// <summary>
    /// The service and the tick retriever are the same object.
    /// </summary>
    public IService GetService()
    {
        return this;
    }

    #endregion

    /// <summary>
    /// Wraps connection and parse failures raised by the event handlers and by the timestamp
    /// conversion.
    /// </summary>
    public class DRAVINEXException : System.ApplicationException
    {
        public DRAVINEXException()
        {
        }

        public DRAVINEXException(string message)
            : base(message)
        {
        }

        public DRAVINEXException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
