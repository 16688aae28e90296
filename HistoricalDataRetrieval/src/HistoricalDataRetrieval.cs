using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using DRAVINEX;
using RightEdge.Common;

/// <summary>
/// The HistoricalDataRetrieval class provides functions for retrieving historical data from
/// the ObroBex. Classes that retrieve data must implement the IService interface and the IBarDataRetrieval 
/// (for retrieving historical bar data).
/// </summary>
public class HistoricalDataRetrieval : IService, IDisposable, IBarDataRetrieval
{

    /// <summary>
    /// Error raised by this service for symbol id and timestamp conversion failures.
    /// </summary>
    public class DRAVINEXException : ApplicationException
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
    #region IService Members
    private string lastError = "";
    DRAVINEXComClass DRAVINEXCom;
    string BrandID;

    public Hashtable Symb2ID;

    public List<BarData> Hbars;
    public bool isEoH = false;
    public bool isNil = false;

    /// <summary>
    /// ServiceName() returns the friendly name for the service. This is the 
    /// name that will be displayed in RightEdge when the user selects the service.
    /// </summary>
    /// <returns>The display name for the service.</returns>
    public string ServiceName()
    {
        return "ObroBex History";
    }

    /// <summary>
    /// Author() returns the author of the service. This is just for the 
    /// display and should be formatted appropriately for the plugin.
    /// </summary>
    /// <returns>The author of the service, for display in the RightEdge UI.</returns>
    public string Author()
    {
        return "ObroBex";
    }

    /// <summary>
    /// Description() returns a description of the service and what it is used for. This 
    /// will be displayed in the RightEdge UI.
    /// </summary>
    /// <returns>A description of the service and what it does.</returns>
    public string Description()
    {
        return "Retrieving historical data from ObroBex.";
    }

    /// <summary>
    /// CompanyName() returns the name of the company that created the adapter.
    /// </summary>
    /// <returns>The name of the company which created the adapter.</returns>
    public string CompanyName()
    {
        return "";
    }

    /// <summary>
    /// Version() returns the version of the service.  
    /// </summary>
    /// <returns>THe version of the service.</returns>
    public string Version()
    {
        return "1.0.0";
    }

    /// <summary>
    /// Unique id number for the adapter. This ensures that users are able to 
    /// prevent duplicate instances from running.
    /// </summary>
    /// <returns></returns>
    public string id()
    {
        // This value must stay constant, because it identifies the adapter across sessions.
        return "{2AD3478A-F414-44b1-ADCD-95F14DFB89AD}";
    }

    /// <summary>
    /// Tells the RightEdge IService implementation whether the plugin needs 
    /// to know the server address to function.  
    /// </summary>
    /// <returns>If true, RightEdge will present a prompt to the user for the server address.</returns>
    public bool NeedsServerAddress()
    {
        return false;
    }

    /// <summary>
    /// Tells the RightEdge IService implementation whether the plugin needs 
    /// to know the port to connect to the server on.  
    /// </summary>
    /// <returns>If true, RightEdge will present a prompt to the user for the port on which to connect.</returns>
    public bool NeedsPort()
    {
        return false;
    }

    /// <summary>
    /// Tells the RightEdge IService implementation whether the plugin needs a
    /// username and password to function.  
    /// </summary>
    /// <returns>If true, RightEdge will present a prompt to the user for the username and password.</returns>
    public bool NeedsAuthentication()
    {
        return false;
    }

    /// <summary>
    /// Tells the RightEdge IService implementation whether the plugin can have multiple instances
    /// open at once.  
    /// </summary>
    /// <returns>If true, RightEdge will allow the user to connect to multiple data services at the same time.
    /// If false, RightEdge will only allow the user to have one instance of the plugin open at a time.</returns>
    public bool SupportsMultipleInstances()
    {
        return true;
    }

    /// <summary>
    /// This is the address of the server to connect to.
    /// </summary>
    public string ServerAddress
    {
        get
        {
            return null;
        }
        set
        {
        }
    }

    /// <summary>
    /// This is the port to connect to on the server.
    /// </summary>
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

    /// <summary>
    /// This is the username for connecting to the server (if it needs it).
    /// </summary>
    public string UserName
    {
        get
        {
            return null;
        }
        set
        {
        }
    }

    /// <summary>
    /// This is the password for connecting to the server (if it needs it).
    /// </summary>
    public string Password
    {
        get
        {
            return null;
        }
        set
        {
        }
    }

    /// <summary>
    /// Tells RightEdge whether the service can retrieve bar data.
    /// </summary>
    public bool BarDataAvailable
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Tells RightEdge whether the service can retrieve tick data.
    /// </summary>
    public bool TickDataAvailable
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Tells RightEdge whether the service can provide broker functions.
    /// </summary>
    public bool BrokerFunctionsAvailable
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the IBarDataRetrieval interface this service provides.
    /// </summary>
    /// <returns></returns>
    public IBarDataRetrieval GetBarDataInterface()
    {
        return this;
    }

    /// <summary>
    /// Returns the ITickRetrieval interface this service provides.
    /// </summary>
    /// <returns></returns>
    public ITickRetrieval GetTickDataInterface()
    {
        return null;
    }

    /// <summary>
    /// Returns the IBroker interface this service provides.
    /// </summary>
    /// <returns></returns>
    public IBroker GetBrokerInterface()
    {
        return null;
    }

    /// <summary>
    /// Tells RightEdge whether the plugin has custom settings and can show
    /// the custom settings form.
    /// </summary>
    /// <returns></returns>
    public bool HasCustomSettings()
    {
        return true;
    }

    /// <summary>
    /// Called by RightEdge to show the custom settings form for the plugin.
    /// </summary>
    /// <param name="settings">Used to save/load user settings</param>
    /// <returns></returns>
    public bool ShowCustomSettingsForm(ref SerializableDictionary<string, string> settings)
    {
        return true;
    }

    /// <summary>
    /// Initialize the plugin with the specified settings.
    /// </summary>
    /// <param name="settings"></param>
    /// <returns>False if there was an error loading the settings, true if 
    /// the settings loaded correctly.</returns>
    public bool Initialize(SerializableDictionary<string, string> settings)
    {
        return true;
    }


    private void DRAVINEXCom_OnConnect(int ClientID)
    {
        // A ClientID of -1 marks a failed connect. Only on success is the symbol id list
        // requested, and its entries arrive one by one in DRAVINEXCom_OnSymbID.
        if (ClientID != -1)
        {
            DRAVINEXCom.GetSymbID();
        }
    }

    private void DRAVINEXCom_OnSymbID(String SymbID)
    {
        try
        {
            string[] tEntry = SymbID.Split(';');
            // Both directions share one table. For example, "abc;12" stores "ABC"→"12" and
            // "12"→"ABC". A duplicate key (Hashtable.Add throws ArgumentException) or an entry
            // with no ';' ends in the catch below.
            Symb2ID.Add(tEntry[0].ToUpper(), tEntry[1]);
            Symb2ID.Add(tEntry[1], tEntry[0].ToUpper());
        }
        catch
        {
            // Any parse or insert failure is rethrown with the raw entry text and without the
            // inner exception.
            throw new DRAVINEXException("SymbolID " + SymbID + " could not processed!");
        }
    }

    /// <summary>
    /// Connects to ObroBex with a new symbol table; DRAVINEXCom_OnConnect then asks for the symbol
    /// ids.
    /// </summary>
    public bool Connect(ServiceConnectOptions connectOptions)
    {
        DRAVINEXCom = new DRAVINEXComClass();
        Symb2ID = new Hashtable();
        DRAVINEXCom.OnConnect += new IMQSComEvents_OnConnectEventHandler(DRAVINEXCom_OnConnect);
        DRAVINEXCom.OnSymbID += new IMQSComEvents_OnSymbIDEventHandler(DRAVINEXCom_OnSymbID);
        DRAVINEXCom.OnHistStart += new IMQSComEvents_OnHistStartEventHandler(DRAVINEXCom_OnHistStart);
        DRAVINEXCom.OnHistQuoteAsStr += new IMQSComEvents_OnHistQuoteAsStrEventHandler(DRAVINEXCom_OnHistQuoteAsStr);
        DRAVINEXCom.OnHistEnd += new IMQSComEvents_OnHistEndEventHandler(DRAVINEXCom_OnHistEnd);
        DRAVINEXCom.ConnectDRAVINEX(BrandID);
        return true;
    }

    public bool Disconnect()
    {
        // Disconnects using BrandID, which is never assigned in this class.
        DRAVINEXCom.DisconnectDRAVINEX(BrandID);
        return true;
    }

    public string GetError()
    {
        return lastError;
    }
    #endregion

    #region IBarDataRetrieval Members

    /// <summary>
    /// GetAvailableFrequencies() returns a list of frequencies supported by the 
    /// data feed. For instance, most feeds will return 1 minute, 5 minutes, 
    /// 30 minutes, 60 minutes, and daily.
    /// </summary>
    /// <returns>List of integers specifying the frequency in minutes.</returns>
    public List<int> GetAvailableFrequencies()
    {
        List<int> availableFrequencies = new List<int>();
        availableFrequencies.Add(1);
        availableFrequencies.Add(5);
        availableFrequencies.Add(10);
        availableFrequencies.Add(15);
        availableFrequencies.Add(30);
        availableFrequencies.Add(60);
        return availableFrequencies;
    }


    /// <summary>
    /// RetrieveData() retrieves bar data for the specified symbol, frequency, start and end dates,
    /// and bar construction method.   
    /// </summary>
    /// <param name="symbol">The symbol for which to retrieve data.</param>
    /// <param name="frequency">The frequency of the bar data.  This value will always come from a call to GetAvailableFrequencies().</param>
    /// <param name="startDate">The start date for which to retrieve data, set to DateTime.MinValue if no start date is required.</param>
    /// <param name="endDate">The end date for which to retrieve data, set to DateTime.MinValue if no end date is required.</param>
    /// <param name="barConstruction">The bar construction method.</param>
    /// <returns></returns>
    public List<BarData> RetrieveData(Symbol symbol, int frequency, DateTime startDate, DateTime endDate, BarConstructionType barConstruction)
    {
        // Only the listed frequencies are fetched, as bars of that many minutes. Any other yields an
        // empty list.
        if (!GetAvailableFrequencies().Contains(frequency))
        {
            return new List<BarData>();
        }

        // DateTime.MinValue means no start was given, so 2000-01-01 is used instead.
        if (startDate == DateTime.MinValue)
        {
            startDate = new DateTime(2000, 1, 1);
        }

        // Keys are stored upper-cased, so the symbol is looked up upper-cased. A symbol that is not
        // in the table yields an empty list, as an unlisted frequency does.
        if (Symb2ID.ContainsKey(symbol.ToString().ToUpper()))
                    
        {
            // A fresh list is made for each request. The quote callbacks append to whatever Hbars
            // refers to, so it must exist before GetHistByPeriod is called.
            Hbars = new List<BarData>();
            // Reset before the request, so that the end flag left by an earlier retrieval cannot
            // end the wait at once.
            isEoH = false;
            DateTime now = DateTime.UtcNow;
            // Whole seconds since 1970-01-01, ignoring DateTimeKind. For example, a start of
            // 2000-01-01 gives 946684800.
            TimeSpan tsStart = startDate - new DateTime(1970, 1, 1, 0, 0, 0);
            // The end of the range is endDate, or the current UTC time when no end date is given.
            TimeSpan tsEnd = (endDate == DateTime.MinValue ? now : endDate) - new DateTime(1970, 1, 1, 0, 0, 0);
            // The stored server id text must fit in Int16, or Convert throws OverflowException.
            // The frequency goes as the compression, the bar length in minutes.
            DRAVINEXCom.GetHistByPeriod( Convert.ToInt16(Symb2ID[symbol.ToString().ToUpper()].ToString()), Convert.ToInt64(tsStart.TotalSeconds), Convert.ToInt64(tsEnd.TotalSeconds),frequency);
        }
        else
        {
            return new List<BarData>();
        }

        // RetrieveData blocks here until the OnHistEnd callback sets isEoH from another thread,
        // while OnHistQuoteAsStr appends to Hbars. The loop never yields or times out, and isNil
        // is only written here.
        while (isEoH == false)
        {
            isNil = true;
        }
        
        return Hbars;
    }

    private void DRAVINEXCom_OnHistStart(String SymbID_Count)
    {
        // Clears the end flag again when the server starts streaming a history.
        isEoH = false;
    }

    private void DRAVINEXCom_OnHistQuoteAsStr(String HiStr)
    {
        // '|' characters are removed before splitting on ';'. Field positions follow the layout
        // listed below. Prices are read with '.' as the decimal point, whatever the culture.
        string hstr1 = HiStr.Replace("|","");
        string[] curBar = hstr1.Split(';');
        
        BarData lBar = new BarData();
        //SymbID[0], HiQuoteType[1], Timestamp[2], mtiOpen[3], mtiHigh[4], mtiLow[5], mtiClose[6], mtiVolume[7], (mtiInsertDate)[8], (mtiFlags)[9], (mtiSessionStart)[10]
        lBar.BarStartTime = conv_Timestamp2Date(Convert.ToInt64(curBar[2]));
        lBar.Open = Convert.ToDouble(curBar[3], CultureInfo.InvariantCulture);
        lBar.High = Convert.ToDouble(curBar[4], CultureInfo.InvariantCulture);
        lBar.Low = Convert.ToDouble(curBar[5], CultureInfo.InvariantCulture);
        lBar.Close = Convert.ToDouble(curBar[6], CultureInfo.InvariantCulture);
        // Volume must be a non-negative integer string, or Convert throws.
        lBar.Volume = Convert.ToUInt64(curBar[7]);
        Hbars.Add(lBar);
    }

    private void DRAVINEXCom_OnHistEnd(int SymbID)
    {
        // Setting this releases the wait loop in RetrieveData, which then returns Hbars.
        isEoH = true;
    }

    private DateTime conv_Timestamp2Date(long Timestamp) 
    {
        try
        {
            // The timestamp is seconds since 1970-01-01. For example, 946684800 gives 2000-01-01
            // 00:00 with Kind Unspecified.
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return epoch.AddSeconds(Timestamp);
        }
        catch
        {
            // AddSeconds throws ArgumentOutOfRangeException outside the DateTime range, and that
            // is reported here as DRAVINEXException.
            throw new DRAVINEXException("Error in DateTime conversion!");
        }
    }
    #endregion



    #region IService Members

    /// <summary>
    /// Returns the IService interface.
    /// </summary>
    /// <returns></returns>
    public IService GetService()
    {
        return this;
    }

    #endregion

    #region IDisposable Members
    /// <summary>
    /// Perform any cleanup needed to prevent memory leaks or lingering processes.
    /// </summary>
    public void Dispose()
    {
    }


    #endregion
}
