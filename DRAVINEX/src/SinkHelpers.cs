namespace DRAVINEX
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The attributes hide this class from type library browsers and give it no generated class
    /// interface, so COM callers reach it only through the IPh2DRAVINEXEvents interface it
    /// implements.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class IPh2DRAVINEXEvents_SinkHelper : IPh2DRAVINEXEvents
    {
        /// <summary>
        /// The constructor starts this public field at 0. No method in this class reads or changes
        /// it, so outside code alone decides its value.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Each delegate field serves only the callback with the matching name, for example
        /// OnAdviseInstrument invokes only m_OnAdviseInstrumentDelegate. The fields are public, so
        /// outside code may assign, combine or clear them at any time.
        /// </summary>
        public IPh2DRAVINEXEvents_OnAdviseInstrumentEventHandler m_OnAdviseInstrumentDelegate;
        public IPh2DRAVINEXEvents_OnConnectEventHandler m_OnConnectDelegate;
        public IPh2DRAVINEXEvents_OnDisconnectEventHandler m_OnDisconnectDelegate;
        public IPh2DRAVINEXEvents_OnGetInstrumentsEventHandler m_OnGetInstrumentsDelegate;
        public IPh2DRAVINEXEvents_OnGetSymbolpropsEventHandler m_OnGetSymbolpropsDelegate;
        public IPh2DRAVINEXEvents_OnUnadviseInstrumentEventHandler m_OnUnadviseInstrumentDelegate;
        /// <summary>
        /// The symbol is passed through as given, null included. With no delegate assigned the call
        /// is dropped silently. An exception thrown by the delegate is not caught here and reaches
        /// the caller.
        /// </summary>
        public void OnConnect(string symbol)
        {
            if (m_OnConnectDelegate != null)
            {
                this.m_OnConnectDelegate(symbol);
                return;
            }
        }

        /// <summary>
        /// The delegate takes no arguments. A null field makes this a no-op.
        /// </summary>
        public void OnDisconnect()
        {
            if (m_OnDisconnectDelegate != null)
            {
                this.m_OnDisconnectDelegate();
                return;
            }
        }

        public void OnGetInstruments()
        {
            if (m_OnGetInstrumentsDelegate != null)
            {
                this.m_OnGetInstrumentsDelegate();
                return;
            }
        }

        /// <summary>
        /// Advise and unadvise use separate fields. A handler assigned for one never sees the other
        /// event, so both must be set to track additions and removals.
        /// </summary>
        public void OnAdviseInstrument(string symbol)
        {
            if (m_OnAdviseInstrumentDelegate != null)
            {
                this.m_OnAdviseInstrumentDelegate(symbol);
                return;
            }
        }

        public void OnUnadviseInstrument(string symbol)
        {
            if (m_OnUnadviseInstrumentDelegate != null)
            {
                this.m_OnUnadviseInstrumentDelegate(symbol);
                return;
            }
        }

        /// <summary>
        /// Like the other callbacks, this adds no checks or conversion; the delegate receives
        /// exactly the symbol this method was given.
        /// </summary>
        public void OnGetSymbolprops(string symbol)
        {
            if (m_OnGetSymbolpropsDelegate != null)
            {
                this.m_OnGetSymbolpropsDelegate(symbol);
                return;
            }
        }

        /// <summary>
        /// The constructor is internal, so only code in this assembly can create the helper. It
        /// sets every field to its default explicitly, which leaves the helper forwarding nothing
        /// until delegates are assigned.
        /// </summary>
        internal IPh2DRAVINEXEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnConnectDelegate = null;
            this.m_OnDisconnectDelegate = null;
            this.m_OnGetInstrumentsDelegate = null;
            this.m_OnAdviseInstrumentDelegate = null;
            this.m_OnUnadviseInstrumentDelegate = null;
            this.m_OnGetSymbolpropsDelegate = null;
        }
    }

    /// <summary>
    /// The same attributes apply here: the class is hidden from type library browsers and exposed
    /// only through IMQSComEvents.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class IMQSComEvents_SinkHelper : IMQSComEvents
    {
        /// <summary>
        /// As in the other helper, this starts at 0 and no method here uses it.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Several events come in pairs: a typed record form and an AsStr string form for ask, bid,
        /// RT change, hist quote and symb properties. Each form has its own field, so a handler on
        /// one form does not receive the other.
        /// </summary>
        public IMQSComEvents_OnAskChangeEventHandler m_OnAskChangeDelegate;
        public IMQSComEvents_OnAskChangeAsStrEventHandler m_OnAskChangeAsStrDelegate;
        public IMQSComEvents_OnBidChangeEventHandler m_OnBidChangeDelegate;
        public IMQSComEvents_OnBidChangeAsStrEventHandler m_OnBidChangeAsStrDelegate;
        public IMQSComEvents_OnConnectEventHandler m_OnConnectDelegate;
        public IMQSComEvents_OnDisconnectEventHandler m_OnDisconnectDelegate;
        public IMQSComEvents_OnErrorEventHandler m_OnErrorDelegate;
        public IMQSComEvents_OnHistEndEventHandler m_OnHistEndDelegate;
        public IMQSComEvents_OnHistQuoteEventHandler m_OnHistQuoteDelegate;
        public IMQSComEvents_OnHistQuoteAsStrEventHandler m_OnHistQuoteAsStrDelegate;
        public IMQSComEvents_OnHistStartEventHandler m_OnHistStartDelegate;
        public IMQSComEvents_OnRTChangeEventHandler m_OnRTChangeDelegate;
        public IMQSComEvents_OnRTChangeAsStrEventHandler m_OnRTChangeAsStrDelegate;
        public IMQSComEvents_OnSymbIDEventHandler m_OnSymbIDDelegate;
        public IMQSComEvents_OnSymbPropertiesEventHandler m_OnSymbPropertiesDelegate;
        public IMQSComEvents_OnSymbPropertiesAsStrEventHandler m_OnSymbPropertiesAsStrDelegate;
        public IMQSComEvents_OnUTCDiffEventHandler m_OnUTCDiffDelegate;

        public void OnSymbID(string symbol)
        {
            if (m_OnSymbIDDelegate != null)
            {
                this.m_OnSymbIDDelegate(symbol);
                return;
            }
        }

        /// <summary>
        /// The TSyRec argument goes to the delegate as received, with no validation.
        /// </summary>
        public void OnSymbProperties(TSyRec symbolProperties)
        {
            if (m_OnSymbPropertiesDelegate != null)
            {
                this.m_OnSymbPropertiesDelegate(symbolProperties);
                return;
            }
        }

        /// <summary>
        /// The int is forwarded unchanged. The helper does not apply or store it.
        /// </summary>
        public void OnUTCDiff(int utcDiff)
        {
            if (m_OnUTCDiffDelegate != null)
            {
                this.m_OnUTCDiffDelegate(utcDiff);
                return;
            }
        }

        public void OnRTChange(TRtRec realTimeRecord)
        {
            if (m_OnRTChangeDelegate != null)
            {
                this.m_OnRTChangeDelegate(realTimeRecord);
                return;
            }
        }

        /// <summary>
        /// OnHistStart, OnHistQuote and OnHistEnd are independent forwards. The helper keeps no
        /// state across them, so any pairing of start, quotes and end must happen in the assigned
        /// delegates.
        /// </summary>
        public void OnHistStart(string symbol)
        {
            if (m_OnHistStartDelegate != null)
            {
                this.m_OnHistStartDelegate(symbol);
                return;
            }
        }

        public void OnHistQuote(THiRec histQuote)
        {
            if (m_OnHistQuoteDelegate != null)
            {
                this.m_OnHistQuoteDelegate(histQuote);
                return;
            }
        }

        /// <summary>
        /// The rec value is forwarded untouched. Nothing here counts the OnHistQuote calls or
        /// compares them with it.
        /// </summary>
        public void OnHistEnd(int rec)
        {
            if (m_OnHistEndDelegate != null)
            {
                this.m_OnHistEndDelegate(rec);
                return;
            }
        }

        /// <summary>
        /// The error code is forwarded unmodified. The helper neither raises nor logs errors
        /// itself, so without a delegate an error notification is lost.
        /// </summary>
        public void OnError(int errorCode)
        {
            if (m_OnErrorDelegate != null)
            {
                this.m_OnErrorDelegate(errorCode);
                return;
            }
        }

        public void OnRTChangeAsStr(string rtString)
        {
            if (m_OnRTChangeAsStrDelegate != null)
            {
                this.m_OnRTChangeAsStrDelegate(rtString);
                return;
            }
        }

        public void OnHistQuoteAsStr(string histQuote)
        {
            if (m_OnHistQuoteAsStrDelegate != null)
            {
                this.m_OnHistQuoteAsStrDelegate(histQuote);
                return;
            }
        }

        /// <summary>
        /// This OnConnect takes an int channel, unlike the IPh2DRAVINEXEvents OnConnect that takes
        /// a symbol string. The two helpers keep separate field types, so their delegates are not
        /// interchangeable.
        /// </summary>
        public void OnConnect(int channel)
        {
            if (m_OnConnectDelegate != null)
            {
                this.m_OnConnectDelegate(channel);
                return;
            }
        }

        /// <summary>
        /// The TimeOut flag is passed on as received. Telling a timeout from other disconnects is
        /// left to the delegate.
        /// </summary>
        public void OnDisconnect(bool TimeOut)
        {
            if (m_OnDisconnectDelegate != null)
            {
                this.m_OnDisconnectDelegate(TimeOut);
                return;
            }
        }

        public void OnSymbPropertiesAsStr(string Properties)
        {
            if (m_OnSymbPropertiesAsStrDelegate != null)
            {
                this.m_OnSymbPropertiesAsStrDelegate(Properties);
                return;
            }
        }

        /// <summary>
        /// The ask record goes through with no comparison to earlier values. Every call reaches the
        /// delegate, whether or not anything changed.
        /// </summary>
        public void OnAskChange(TAskRec askRecord)
        {
            if (m_OnAskChangeDelegate != null)
            {
                this.m_OnAskChangeDelegate(askRecord);
                return;
            }
        }

        public void OnAskChangeAsStr(string askString)
        {
            if (m_OnAskChangeAsStrDelegate != null)
            {
                this.m_OnAskChangeAsStrDelegate(askString);
                return;
            }
        }

        /// <summary>
        /// The bid forwarding mirrors OnAskChange, using its own field m_OnBidChangeDelegate.
        /// </summary>
        public void OnBidChange(TBidRec bidRecord)
        {
            if (m_OnBidChangeDelegate != null)
            {
                this.m_OnBidChangeDelegate(bidRecord);
                return;
            }
        }

        public void OnBidChangeAsStr(string bidString)
        {
            if (m_OnBidChangeAsStrDelegate != null)
            {
                this.m_OnBidChangeAsStrDelegate(bidString);
                return;
            }
        }

        /// <summary>
        /// The internal constructor clears the cookie and all 17 delegate fields. Until outside
        /// code assigns a field, every one of the 17 callbacks is a no-op.
        /// </summary>
        internal IMQSComEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnSymbIDDelegate = null;
            this.m_OnSymbPropertiesDelegate = null;
            this.m_OnUTCDiffDelegate = null;
            this.m_OnRTChangeDelegate = null;
            this.m_OnHistStartDelegate = null;
            this.m_OnHistQuoteDelegate = null;
            this.m_OnHistEndDelegate = null;
            this.m_OnErrorDelegate = null;
            this.m_OnRTChangeAsStrDelegate = null;
            this.m_OnHistQuoteAsStrDelegate = null;
            this.m_OnConnectDelegate = null;
            this.m_OnDisconnectDelegate = null;
            this.m_OnSymbPropertiesAsStrDelegate = null;
            this.m_OnAskChangeDelegate = null;
            this.m_OnAskChangeAsStrDelegate = null;
            this.m_OnBidChangeDelegate = null;
            this.m_OnBidChangeAsStrDelegate = null;
        }
    }
}
