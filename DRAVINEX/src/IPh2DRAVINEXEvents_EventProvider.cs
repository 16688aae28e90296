/*
 * Bridges a COM connection-point event source to .NET events by turning each handler subscription
 * into its own COM connection. The constructor stores the COM connection-point container. The
 * first add on any event calls Init, which looks up the connection point for the
 * IPh2DRAVINEXEvents interface. Each add creates a sink helper, advises it on that connection
 * point and records it in a shared list with its cookie. Each remove finds the first matching
 * sink, unadvises it, and releases the connection point when no sinks are left. All six events
 * share one connection point and one list, guarded by locking on this instance.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
namespace DRAVINEX
{
    internal sealed partial class IPh2DRAVINEXEvents_EventProvider : IPh2DRAVINEXEvents_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor; Init asks it for the connection point each time the
        /// connection point is null.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per subscription, across all six events. It is null before the
        /// first add and again after the last sink is removed.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Shared by all six events. Null means not yet initialised or released by a remove, so the
        /// next add calls Init again.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Only called from an add accessor while the lock is held and the connection point is
        /// null, so two threads cannot both initialise.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint ppCP = null;
            // The connection point is chosen by the GUID of the events interface, so the container
            // must expose that interface as an outgoing source.
            Guid riid = typeof(IPh2DRAVINEXEvents).GUID;
            m_ConnectionPointContainer.FindConnectionPoint(ref riid, out ppCP);
            m_ConnectionPoint = ppCP;
            // A new empty list is made each time the connection point is re-acquired, so sinks
            // from an earlier connection are never carried over.
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each add makes a separate COM connection, so subscribing the same handler twice creates
        /// two sinks with two cookies, and removing it once unadvises only one of them.
        /// </summary>
        public event IPh2DRAVINEXEvents_OnConnectEventHandler OnConnect
        {
            add
            {
                // The lock on this instance serialises subscribe and unsubscribe across all six
                // events, because they share the list and the connection point.
                Monitor.Enter(this);
                try
                {
                    // Lazy initialisation: the first subscription, or the first one after all
                    // sinks were removed, finds the connection point here.
                    if (m_ConnectionPoint == null)
                        Init();
                    // Only this event's delegate field is set on the new sink, so each sink serves
                    // exactly one handler of one event.
                    IPh2DRAVINEXEvents_SinkHelper pUnkSink = new IPh2DRAVINEXEvents_SinkHelper();
                    int pdwCookie = 0;
                    // If Advise throws, the sink is never added to the list and the finally block
                    // still releases the lock.
                    this.m_ConnectionPoint.Advise(pUnkSink, out pdwCookie);
                    // The cookie returned by Advise is kept on the sink because remove must pass
                    // it to Unadvise to end this particular connection.
                    pUnkSink.m_dwCookie = pdwCookie;
                    pUnkSink.m_OnConnectDelegate = value;
                    this.m_aEventSinkHelpers.Add(pUnkSink);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            // Removes at most one subscription, the first sink whose OnConnect delegate equals the
            // given handler. A handler that was never added leaves everything unchanged.
            remove
            {
                Monitor.Enter(this);
                try
                {
                    // Null means nothing was subscribed yet, or everything was already removed, so
                    // there is nothing to unadvise.
                    if (this.m_aEventSinkHelpers == null)
                        return;
                    // The count is taken before any removal. It decides below whether this was the
                    // last sink of any event, not just of OnConnect.
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 >= count)
                        return;
                    do
                    {
                        IPh2DRAVINEXEvents_SinkHelper eventSinkHelper = (IPh2DRAVINEXEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                        // Sinks whose OnConnect delegate is null, such as those made by other
                        // events' add accessors, are skipped by this check.
                        if (eventSinkHelper.m_OnConnectDelegate != null && eventSinkHelper.m_OnConnectDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // The sink is taken out of the list first and then unadvised with its
                            // stored cookie.
                            this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            // With count greater than 1, other sinks remain, so the connection
                            // point stays. For example, two OnConnect handlers and one
                            // OnDisconnect handler give count 3, and removing one OnConnect
                            // handler keeps the connection.
                            if (count > 1)
                                break;
                            // Reached only when the removed sink was the only one in the list. The
                            // COM reference to the connection point is released, and both fields
                            // are cleared so a later add starts again through Init.
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        ++index;
                    }
                    while (index < count);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same subscribe and unsubscribe scheme as OnConnect, but it stores and matches the sink's
        /// OnDisconnect delegate field.
        /// </summary>
        public event IPh2DRAVINEXEvents_OnDisconnectEventHandler OnDisconnect
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    IPh2DRAVINEXEvents_SinkHelper pUnkSink = new IPh2DRAVINEXEvents_SinkHelper();
                    int pdwCookie = 0;
                    this.m_ConnectionPoint.Advise(pUnkSink, out pdwCookie);
                    pUnkSink.m_dwCookie = pdwCookie;
                    pUnkSink.m_OnDisconnectDelegate = value;
                    this.m_aEventSinkHelpers.Add(pUnkSink);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers == null)
                        return;
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 >= count)
                        return;
                    do
                    {
                        IPh2DRAVINEXEvents_SinkHelper eventSinkHelper = (IPh2DRAVINEXEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                        if (eventSinkHelper.m_OnDisconnectDelegate != null && eventSinkHelper.m_OnDisconnectDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            // Other sinks remain after this removal, so the shared connection
                            // point must stay alive for them.
                            if (count > 1)
                                break;
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        ++index;
                    }
                    while (index < count);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same scheme as OnConnect, keyed on the sink's OnGetInstruments delegate field. It shares
        /// the list and the connection point with the other events.
        /// </summary>
        public event IPh2DRAVINEXEvents_OnGetInstrumentsEventHandler OnGetInstruments
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    IPh2DRAVINEXEvents_SinkHelper pUnkSink = new IPh2DRAVINEXEvents_SinkHelper();
                    int pdwCookie = 0;
                    this.m_ConnectionPoint.Advise(pUnkSink, out pdwCookie);
                    pUnkSink.m_dwCookie = pdwCookie;
                    pUnkSink.m_OnGetInstrumentsDelegate = value;
                    this.m_aEventSinkHelpers.Add(pUnkSink);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers == null)
                        return;
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 >= count)
                        return;
                    do
                    {
                        IPh2DRAVINEXEvents_SinkHelper eventSinkHelper = (IPh2DRAVINEXEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                        if (eventSinkHelper.m_OnGetInstrumentsDelegate != null && eventSinkHelper.m_OnGetInstrumentsDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            // The count was read before RemoveAt, so a value of 1 here means the
                            // list is now empty.
                            if (count > 1)
                                break;
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        ++index;
                    }
                    while (index < count);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same scheme as OnConnect, keyed on the sink's OnAdviseInstrument delegate field.
        /// </summary>
        public event IPh2DRAVINEXEvents_OnAdviseInstrumentEventHandler OnAdviseInstrument
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    IPh2DRAVINEXEvents_SinkHelper pUnkSink = new IPh2DRAVINEXEvents_SinkHelper();
                    int pdwCookie = 0;
                    this.m_ConnectionPoint.Advise(pUnkSink, out pdwCookie);
                    pUnkSink.m_dwCookie = pdwCookie;
                    pUnkSink.m_OnAdviseInstrumentDelegate = value;
                    this.m_aEventSinkHelpers.Add(pUnkSink);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers == null)
                        return;
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 >= count)
                        return;
                    do
                    {
                        IPh2DRAVINEXEvents_SinkHelper eventSinkHelper = (IPh2DRAVINEXEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                        if (eventSinkHelper.m_OnAdviseInstrumentDelegate != null && eventSinkHelper.m_OnAdviseInstrumentDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            // Releasing here and nulling the fields makes the next add on any
                            // event acquire a fresh connection point through Init.
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        ++index;
                    }
                    while (index < count);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same scheme as OnConnect, keyed on the sink's OnUnadviseInstrument delegate field.
        /// </summary>
        public event IPh2DRAVINEXEvents_OnUnadviseInstrumentEventHandler OnUnadviseInstrument
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    IPh2DRAVINEXEvents_SinkHelper pUnkSink = new IPh2DRAVINEXEvents_SinkHelper();
                    int pdwCookie = 0;
                    this.m_ConnectionPoint.Advise(pUnkSink, out pdwCookie);
                    pUnkSink.m_dwCookie = pdwCookie;
                    pUnkSink.m_OnUnadviseInstrumentDelegate = value;
                    this.m_aEventSinkHelpers.Add(pUnkSink);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers == null)
                        return;
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 >= count)
                        return;
                    do
                    {
                        IPh2DRAVINEXEvents_SinkHelper eventSinkHelper = (IPh2DRAVINEXEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                        if (eventSinkHelper.m_OnUnadviseInstrumentDelegate != null && eventSinkHelper.m_OnUnadviseInstrumentDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            // Setting the list to null makes a later remove return at once, until
                            // an add runs Init and creates a new list.
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        ++index;
                    }
                    while (index < count);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same scheme as OnConnect, keyed on the sink's OnGetSymbolprops delegate field, and the
        /// last of the six events sharing this state.
        /// </summary>
        public event IPh2DRAVINEXEvents_OnGetSymbolpropsEventHandler OnGetSymbolprops
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    if (m_ConnectionPoint == null)
                        Init();
                    IPh2DRAVINEXEvents_SinkHelper pUnkSink = new IPh2DRAVINEXEvents_SinkHelper();
                    int pdwCookie = 0;
                    this.m_ConnectionPoint.Advise(pUnkSink, out pdwCookie);
                    pUnkSink.m_dwCookie = pdwCookie;
                    pUnkSink.m_OnGetSymbolpropsDelegate = value;
                    this.m_aEventSinkHelpers.Add(pUnkSink);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers == null)
                        return;
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 >= count)
                        return;
                    do
                    {
                        IPh2DRAVINEXEvents_SinkHelper eventSinkHelper = (IPh2DRAVINEXEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                        if (eventSinkHelper.m_OnGetSymbolpropsDelegate != null && eventSinkHelper.m_OnGetSymbolpropsDelegate.Equals(value))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
                            if (count > 1)
                                break;
                            // Only the final removal across all events reaches this release, so
                            // other events' sinks are never cut off by it.
                            Marshal.ReleaseComObject(this.m_ConnectionPoint);
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                            break;
                        }
                        ++index;
                    }
                    while (index < count);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException when the object is not a COM connection-point
        /// container. No connection point is looked up until the first add.
        /// </summary>
        public IPh2DRAVINEXEvents_EventProvider(object container) => this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;

        public void Dispose()
        {
            // Looks up the non-public instance Finalize method that this type resolves to through
            // reflection and runs it directly, so its cleanup happens at disposal rather than at
            // garbage collection.
            typeof(IPh2DRAVINEXEvents_EventProvider).GetMethod("Finalize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null);
            // The cleanup has already run through Finalize, so finalization is suppressed to keep
            // the garbage collector from running it a second time.
            GC.SuppressFinalize(this);
        }
    }
}
