/*
 * Declares the COM interop types for two event sources: a symbol-properties record, empty record
 * structs, two sink interfaces with fixed Guids, delegate types and two ComEventInterface-tagged
 * interfaces. A COM server calls back into an object implementing IMQSComEvents or
 * IPh2DRAVINEXEvents, and the provider class named in each ComEventInterface attribute sits
 * between that sink interface and .NET handlers. Each delegate mirrors one callback's parameter
 * list. The attribute lets the runtime map the managed event interface to its source interface and
 * provider.
 */
namespace DRAVINEX
{
    using System.Runtime.InteropServices;


    /// <summary>
    /// Sequential layout with Pack = 4 keeps the fields in declaration order. Three 4-byte ints
    /// fill offsets 0 to 11 and the two shorts sit at 12 and 14, so the record is 16 bytes with no
    /// padding. Reordering or retyping a field shifts every later offset against the server's
    /// layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential,Pack = 4), Guid("73BD5F8B-5894-4F4E-895C-D65FEDFF121E")]
    public struct TSyRec
    {
        /// <summary>
        /// Each int field is 4 bytes wide, so SymbID sits at offset 0, UTCDiff at 4 and Compression
        /// at 8.
        /// </summary>
        public int SymbID;
        public int UTCDiff;
        public int Compression;
        /// <summary>
        /// Declared as short, so each flag takes 2 bytes. A bool field would marshal by default as
        /// a 4-byte value and grow the record to 20 bytes.
        /// </summary>
        public short isExport;
        public short isEoP;
    }

    /// <summary>
    /// The server's record types that the non-string callbacks carry, laid out like TSyRec. No
    /// caller reads their fields, so none are declared.
    /// </summary>
    [StructLayout(LayoutKind.Sequential,Pack = 4)]
    public struct TRtRec
    {
    }

    /// <summary>
    /// Like TRtRec, this struct has no fields and a managed size of 1 byte, so a value passed by
    /// value carries no server data into .NET.
    /// </summary>
    [StructLayout(LayoutKind.Sequential,Pack = 4)]
    public struct THiRec
    {
    }

    [StructLayout(LayoutKind.Sequential,Pack = 4)]
    public struct TAskRec
    {
    }

    [StructLayout(LayoutKind.Sequential,Pack = 4)]
    public struct TBidRec
    {
    }

    /// <summary>
    /// The quote server's event interface. The Guid is the one IMQSComEvents_EventProvider.Init
    /// asks the connection point container for, and every advised sink implements it.
    /// </summary>
    [Guid("1DC68A96-49DD-454E-9E0C-A2DE31EA3549")]
    public interface IMQSComEvents
    {
        /// <summary>
        /// With no InterfaceType attribute the interface is dual by default, so declaration order
        /// sets the vtable slots. Inserting, removing or reordering methods breaks the binding to
        /// the server's callbacks.
        /// </summary>
        void OnSymbID(string symbol);
        /// <summary>
        /// The TSyRec record is passed by value, so a handler gets its own copy, and changes to it
        /// are not seen by the server.
        /// </summary>
        void OnSymbProperties(TSyRec symbolProperties);
        void OnUTCDiff(int utcDiff);
        void OnRTChange(TRtRec realTimeRecord);
        void OnHistStart(string symbol);
        void OnHistQuote(THiRec histQuote);
        void OnHistEnd(int rec);
        void OnError(int errorCode);
        void OnRTChangeAsStr(string rtString);
        void OnHistQuoteAsStr(string histQuote);
        /// <summary>
        /// This OnConnect takes an int, while IPh2DRAVINEXEvents.OnConnect takes a string, so the
        /// two need different delegate types.
        /// </summary>
        void OnConnect(int channel);
        /// <summary>
        /// A bool parameter on a COM interface method marshals by default as a VARIANT_BOOL.
        /// </summary>
        void OnDisconnect(bool TimeOut);
        void OnSymbPropertiesAsStr(string Properties);
        void OnAskChange(TAskRec askRecord);
        void OnAskChangeAsStr(string askString);
        void OnBidChange(TBidRec bidRecord);
        void OnBidChangeAsStr(string bidString);
    }

    /// <summary>
    /// The second event interface, with the Guid IPh2DRAVINEXEvents_EventProvider.Init asks for.
    /// </summary>
    [Guid("58B7B83B-85DB-4816-93AB-E4386BE6DCFE")]
    public interface IPh2DRAVINEXEvents
    {
        void OnConnect(string symbol);
        void OnDisconnect();
        void OnGetInstruments();
        void OnAdviseInstrument(string symbol);
        void OnUnadviseInstrument(string symbol);
        void OnGetSymbolprops(string symbol);
    }

    /// <summary>
    /// Each delegate has the same parameters as the IMQSComEvents method with the same suffix. A
    /// handler therefore receives exactly the callback's arguments.
    /// </summary>
    public delegate void IMQSComEvents_OnSymbIDEventHandler(string symbol);
    public delegate void IMQSComEvents_OnSymbPropertiesEventHandler(TSyRec symbolProperties);
    public delegate void IMQSComEvents_OnUTCDiffEventHandler(int utcDiff);
    public delegate void IMQSComEvents_OnRTChangeEventHandler(TRtRec realTimeRecord);
    public delegate void IMQSComEvents_OnHistStartEventHandler(string symbol);
    public delegate void IMQSComEvents_OnHistQuoteEventHandler(THiRec histQuote);
    public delegate void IMQSComEvents_OnHistEndEventHandler(int rec);
    public delegate void IMQSComEvents_OnErrorEventHandler(int errorCode);
    public delegate void IMQSComEvents_OnRTChangeAsStrEventHandler(string rtString);
    public delegate void IMQSComEvents_OnHistQuoteAsStrEventHandler(string histQuote);
    public delegate void IMQSComEvents_OnConnectEventHandler(int channel);
    public delegate void IMQSComEvents_OnDisconnectEventHandler(bool TimeOut);
    public delegate void IMQSComEvents_OnSymbPropertiesAsStrEventHandler(string Properties);
    public delegate void IMQSComEvents_OnAskChangeEventHandler(TAskRec askRecord);
    public delegate void IMQSComEvents_OnAskChangeAsStrEventHandler(string askString);
    public delegate void IMQSComEvents_OnBidChangeEventHandler(TBidRec bidRecord);
    public delegate void IMQSComEvents_OnBidChangeAsStrEventHandler(string bidString);

    /// <summary>
    /// These delegates match the IPh2DRAVINEXEvents methods. OnDisconnect here takes no argument,
    /// unlike the IMQSComEvents version.
    /// </summary>
    public delegate void IPh2DRAVINEXEvents_OnConnectEventHandler(string symbol);
    public delegate void IPh2DRAVINEXEvents_OnDisconnectEventHandler();
    public delegate void IPh2DRAVINEXEvents_OnGetInstrumentsEventHandler();
    public delegate void IPh2DRAVINEXEvents_OnAdviseInstrumentEventHandler(string symbol);
    public delegate void IPh2DRAVINEXEvents_OnUnadviseInstrumentEventHandler(string symbol);
    public delegate void IPh2DRAVINEXEvents_OnGetSymbolpropsEventHandler(string symbol);

    /// <summary>
    /// The events of IMQSComEvents as the runtime attaches them: one add and one remove method a
    /// callback, implemented by IMQSComEvents_EventProvider.
    /// </summary>
    [ComEventInterface(typeof(IMQSComEvents), typeof(IMQSComEvents_EventProvider))]
    public interface IMQSComEvents_Event
    {
        /// <summary>
        /// Each callback gets an add_ and remove_ pair declared as plain methods, not as events.
        /// Callers attach a handler by calling add_ and detach it by passing the delegate to the
        /// matching remove_. The ComEventInterface attribute ties each pair to the callback of the
        /// same name.
        /// </summary>
        void add_OnSymbID(IMQSComEvents_OnSymbIDEventHandler handler);
        void remove_OnSymbID(IMQSComEvents_OnSymbIDEventHandler handler);
        void add_OnSymbProperties(IMQSComEvents_OnSymbPropertiesEventHandler handler);
        void remove_OnSymbProperties(IMQSComEvents_OnSymbPropertiesEventHandler handler);
        void add_OnUTCDiff(IMQSComEvents_OnUTCDiffEventHandler handler);
        void remove_OnUTCDiff(IMQSComEvents_OnUTCDiffEventHandler handler);
        void add_OnRTChange(IMQSComEvents_OnRTChangeEventHandler handler);
        void remove_OnRTChange(IMQSComEvents_OnRTChangeEventHandler handler);
        void add_OnHistStart(IMQSComEvents_OnHistStartEventHandler handler);
        void remove_OnHistStart(IMQSComEvents_OnHistStartEventHandler handler);
        void add_OnHistQuote(IMQSComEvents_OnHistQuoteEventHandler handler);
        void remove_OnHistQuote(IMQSComEvents_OnHistQuoteEventHandler handler);
        void add_OnHistEnd(IMQSComEvents_OnHistEndEventHandler handler);
        void remove_OnHistEnd(IMQSComEvents_OnHistEndEventHandler handler);
        void add_OnError(IMQSComEvents_OnErrorEventHandler handler);
        void remove_OnError(IMQSComEvents_OnErrorEventHandler handler);
        void add_OnRTChangeAsStr(IMQSComEvents_OnRTChangeAsStrEventHandler handler);
        void remove_OnRTChangeAsStr(IMQSComEvents_OnRTChangeAsStrEventHandler handler);
        void add_OnHistQuoteAsStr(IMQSComEvents_OnHistQuoteAsStrEventHandler handler);
        void remove_OnHistQuoteAsStr(IMQSComEvents_OnHistQuoteAsStrEventHandler handler);
        void add_OnConnect(IMQSComEvents_OnConnectEventHandler handler);
        void remove_OnConnect(IMQSComEvents_OnConnectEventHandler handler);
        void add_OnDisconnect(IMQSComEvents_OnDisconnectEventHandler handler);
        void remove_OnDisconnect(IMQSComEvents_OnDisconnectEventHandler handler);
        void add_OnSymbPropertiesAsStr(IMQSComEvents_OnSymbPropertiesAsStrEventHandler handler);
        void remove_OnSymbPropertiesAsStr(IMQSComEvents_OnSymbPropertiesAsStrEventHandler handler);
        void add_OnAskChange(IMQSComEvents_OnAskChangeEventHandler handler);
        void remove_OnAskChange(IMQSComEvents_OnAskChangeEventHandler handler);
        void add_OnAskChangeAsStr(IMQSComEvents_OnAskChangeAsStrEventHandler handler);
        void remove_OnAskChangeAsStr(IMQSComEvents_OnAskChangeAsStrEventHandler handler);
        void add_OnBidChange(IMQSComEvents_OnBidChangeEventHandler handler);
        void remove_OnBidChange(IMQSComEvents_OnBidChangeEventHandler handler);
        void add_OnBidChangeAsStr(IMQSComEvents_OnBidChangeAsStrEventHandler handler);
        void remove_OnBidChangeAsStr(IMQSComEvents_OnBidChangeAsStrEventHandler handler);
    }

    /// <summary>
    /// The events of IPh2DRAVINEXEvents, implemented by IPh2DRAVINEXEvents_EventProvider.
    /// </summary>
    [ComEventInterface(typeof(IPh2DRAVINEXEvents), typeof(IPh2DRAVINEXEvents_EventProvider))]
    public interface IPh2DRAVINEXEvents_Event
    {
        /// <summary>
        /// Declared as events, so C# += and -= on these members compile to add and remove
        /// accessors, which the provider class implements.
        /// </summary>
        event IPh2DRAVINEXEvents_OnConnectEventHandler OnConnect;
        event IPh2DRAVINEXEvents_OnDisconnectEventHandler OnDisconnect;
        event IPh2DRAVINEXEvents_OnGetInstrumentsEventHandler OnGetInstruments;
        event IPh2DRAVINEXEvents_OnAdviseInstrumentEventHandler OnAdviseInstrument;
        event IPh2DRAVINEXEvents_OnUnadviseInstrumentEventHandler OnUnadviseInstrument;
        event IPh2DRAVINEXEvents_OnGetSymbolpropsEventHandler OnGetSymbolprops;
    }
}
