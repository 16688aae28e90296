/*
 * Turns .NET event subscriptions into COM connection-point registrations on a source object passed
 * in as a connection-point container. Each add method takes the instance lock and, on first use,
 * looks up the connection point. It then advises a new sink helper and records the returned cookie
 * and the handler on that helper in a shared list. Each remove method finds the first helper
 * holding an equal delegate of its own kind and unadvises its cookie. When that helper was the
 * last one, it also releases the connection point and clears both fields, so the next add starts
 * over through Init.
 */
namespace DRAVINEX {
    
    
    internal sealed partial class IMQSComEvents_EventProvider : IMQSComEvents_Event, System.IDisposable {
        
        /// <summary>
        /// Set only by the constructor. Init asks it for the connection point, so it must hold a
        /// real container before the first add runs.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Holds one sink helper per successful add, in subscription order, each with its advise
        /// cookie and one handler. It is null before the first add and after the last helper is
        /// removed, and the remove methods test for that null to do nothing.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null until the first add and again after the last remove, and the add methods use that
        /// null as the signal to call Init. Every cookie stored in the helper list was issued by
        /// this connection point, so it must not be replaced while helpers remain.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Looks up the connection point and starts an empty helper list. Only the add methods call
        /// it, while holding the instance lock and only when the connection point is null, so a
        /// live list is never replaced.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tp = null;
            // The event interface's Guid is handed to FindConnectionPoint. Another Guid asks the
            // container for a different connection point.
            System.Guid tmp_guid = typeof(IMQSComEvents).GUID;
            // A failing HRESULT from FindConnectionPoint surfaces as an exception. It then leaves
            // through the caller's finally, and neither field has been assigned yet.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp_guid, out tp);
            this.m_ConnectionPoint = tp;
            // A fresh list on every Init, so helpers advised on a released connection point never
            // mix with ones advised on the new one.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Subscribes an OnSymbID handler. Each call advises its own sink helper, so adding the
        /// same handler twice gives two helpers with two cookies, and two removes are needed to
        /// drop both.
        /// </summary>
        public void add_OnSymbID(IMQSComEvents_OnSymbIDEventHandler handler) {
            // Every add and remove locks this instance, because all of them read and rewrite the
            // same connection point and helper list.
            System.Threading.Monitor.Enter(this);
            try {
                // Null on first use and after the last handler of any kind has been removed; Init
                // then performs the lookup again.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                // A new helper per subscription; this is the object passed to the COM source as
                // the sink.
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                // Advise registers the helper and returns a cookie naming that registration. If
                // Advise throws, the helper never reaches the list, and the finally still releases
                // the lock.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                // The cookie is kept on the helper because the remove methods pass it to Unadvise
                // to drop exactly this registration.
                helper.m_dwCookie = cookie;
                // Only this one delegate field is set here, and remove_OnSymbID locates the helper
                // by it.
                helper.m_OnSymbIDDelegate = handler;
                // Appended only after Advise succeeded, so every listed helper carries a live
                // cookie.
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                // Exit sits in finally so that an exception from Init or Advise does not leave the
                // instance locked for later callers.
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Unsubscribes one OnSymbID handler. Only the first helper whose OnSymbID delegate equals
        /// the argument is removed. When nothing matches, or nothing was ever added, the call
        /// changes nothing.
        /// </summary>
        public void remove_OnSymbID(IMQSComEvents_OnSymbIDEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                // Null before the first add and after teardown. Returning here also keeps the code
                // from calling Unadvise on a null connection point.
                if ((this.m_aEventSinkHelpers != null)) {
                    // Read before any removal, so it counts the helper that may be removed; the
                    // teardown decision below depends on that.
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // The null test skips helpers added for other events, since each add sets
                        // a single delegate field. Delegate equality compares target and method,
                        // so a newly built delegate for the same method and target still matches.
                        if (((helper.m_OnSymbIDDelegate != null) 
                                    && helper.m_OnSymbIDDelegate.Equals(handler))) {
                            // The loop breaks right after RemoveAt, so the shift of later indexes
                            // never affects the scan.
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise with the stored cookie detaches only this helper from the
                            // source, and any other helpers stay advised.
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // cnt above 1 means helpers of some event kind remain. Example: three
                            // helpers, two for OnSymbID and one for OnError; removing one OnSymbID
                            // handler leaves two, and the connection point is kept. When cnt is 1,
                            // the removed helper was the only one.
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                // Releases this runtime wrapper's reference to the connection
                                // point once no helper is registered on it.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                // Both fields return to null together, restoring the state before
                                // the first add. The next add then calls Init, and removes do
                                // nothing until it does.
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Subscribes an OnSymbProperties handler with the same sequence of lock, lookup on first
        /// use, Advise and record. A null handler is still advised and listed, but no remove can
        /// later match it, because stored null delegates are skipped.
        /// </summary>
        public void add_OnSymbProperties(IMQSComEvents_OnSymbPropertiesEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // remove_OnSymbProperties matches on this field; no other delegate field is
                // assigned on this helper here.
                helper.m_OnSymbPropertiesDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first helper whose OnSymbProperties delegate equals the handler. Helpers for
        /// other events are left alone, though while any of them remain they keep the shared
        /// connection point alive.
        /// </summary>
        public void remove_OnSymbProperties(IMQSComEvents_OnSymbPropertiesEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnSymbPropertiesDelegate != null) 
                                    && helper.m_OnSymbPropertiesDelegate.Equals(handler))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Example: cnt is 2 with a match at index 0. One helper remains, so
                            // the loop stops and the connection point stays open. With cnt 1, the
                            // else branch tears it down.
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an OnUTCDiff handler. When this is the first subscription of any kind, or the first
        /// after a full teardown, Init runs inside the lock before Advise.
        /// </summary>
        public void add_OnUTCDiff(IMQSComEvents_OnUTCDiffEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                // Uses whichever connection point Init found. The cookie is only meaningful to
                // that object.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnUTCDiffDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Drops one OnUTCDiff subscription. With duplicates of the same handler, the
        /// earliest-added helper goes, because the scan starts at index 0 and stops at the first
        /// match.
        /// </summary>
        public void remove_OnUTCDiff(IMQSComEvents_OnUTCDiffEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnUTCDiffDelegate != null) 
                                    && helper.m_OnUTCDiffDelegate.Equals(handler))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                // Reached only when the removed helper was the sole entry, so no
                                // cookie is still registered on this connection point.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an OnRTChange handler. The lock covers the lookup, Advise and list update, so no
        /// other add or remove can run between them.
        /// </summary>
        public void add_OnRTChange(IMQSComEvents_OnRTChangeEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                // The cookie is assigned before the helper enters the list, so any helper a remove
                // finds already carries the value Unadvise needs.
                helper.m_dwCookie = cookie;
                helper.m_OnRTChangeDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one OnRTChange subscription. Passing a handler that was never added, or one
        /// already removed, leaves the list and connection point as they were.
        /// </summary>
        public void remove_OnRTChange(IMQSComEvents_OnRTChangeEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnRTChangeDelegate != null) 
                                    && helper.m_OnRTChangeDelegate.Equals(handler))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                // Setting the list to null rather than emptying it is what makes
                                // later removes return early at the null test.
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an OnHistStart handler. The helper list grows by one per call, while the connection
        /// point is looked up at most once between teardowns.
        /// </summary>
        public void add_OnHistStart(IMQSComEvents_OnHistStartEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // A helper only ever carries a delegate for the event whose add created it.
                helper.m_OnHistStartDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one OnHistStart subscription. If the list was null because everything had been
        /// removed, nothing is scanned and no COM call is made.
        /// </summary>
        public void remove_OnHistStart(IMQSComEvents_OnHistStartEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnHistStartDelegate != null) 
                                    && helper.m_OnHistStartDelegate.Equals(handler))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Other helpers are still registered on the same connection point, so
                            // it must stay open for their cookies.
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an OnHistQuote handler. If Init throws during this call, the connection point stays
        /// null, and the next add tries the lookup again.
        /// </summary>
        public void add_OnHistQuote(IMQSComEvents_OnHistQuoteEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Stored after the cookie, mirroring every other add, so the helper is complete by
                // the time it is listed.
                helper.m_OnHistQuoteDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first OnHistQuote helper whose delegate equals the argument. A helper
        /// registered for OnHistQuoteAsStr is a separate field and never matches here.
        /// </summary>
        public void remove_OnHistQuote(IMQSComEvents_OnHistQuoteEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnHistQuoteDelegate != null) 
                                    && helper.m_OnHistQuoteDelegate.Equals(handler))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                // After this release the wrapper no longer holds the connection
                                // point, and a later add looks it up again through the container.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an OnHistEnd handler. Helpers from all events share one list and one connection
        /// point, so this subscription keeps the connection open even after handlers of other kinds
        /// are removed.
        /// </summary>
        public void add_OnHistEnd(IMQSComEvents_OnHistEndEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnHistEndDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one OnHistEnd subscription, detaching it from the source with its own cookie.
        /// </summary>
        public void remove_OnHistEnd(IMQSComEvents_OnHistEndEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnHistEndDelegate != null) 
                                    && helper.m_OnHistEndDelegate.Equals(handler))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Example: one OnHistEnd helper plus one OnConnect helper gives cnt 2.
                            // After this removal the OnConnect helper still needs the connection
                            // point, so only the break runs.
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an OnError handler using the shared lock, lookup on first use, and per-subscription
        /// helper and cookie.
        /// </summary>
        public void add_OnError(IMQSComEvents_OnErrorEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                // Each Advise yields a distinct cookie, so adding three OnError handlers produces
                // three registrations on the same connection point.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OnErrorDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first OnError helper whose delegate equals the argument, then releases the
        /// connection point if that helper was the last of any kind.
        /// </summary>
        public void remove_OnError(IMQSComEvents_OnErrorEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnErrorDelegate != null) 
                                    && helper.m_OnErrorDelegate.Equals(handler))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                // The list is dropped with the connection point, because cookies
                                // from the released object cannot be unadvised later.
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an OnRTChangeAsStr handler. This field is separate from the one for OnRTChange, so
        /// the same source events can have distinct subscribers in each form.
        /// </summary>
        public void add_OnRTChangeAsStr(IMQSComEvents_OnRTChangeAsStrEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // remove_OnRTChangeAsStr looks only at this field when searching for the helper.
                helper.m_OnRTChangeAsStrDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one OnRTChangeAsStr subscription. Its scan ignores helpers holding only an
        /// OnRTChange delegate, even when it is the same delegate object.
        /// </summary>
        public void remove_OnRTChangeAsStr(IMQSComEvents_OnRTChangeAsStrEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnRTChangeAsStrDelegate != null) 
                                    && helper.m_OnRTChangeAsStrDelegate.Equals(handler))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Remaining helpers, of whatever event, still depend on the open
                            // connection point.
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an OnHistQuoteAsStr handler. Because add never checks for an existing equal
        /// handler, a repeat call creates a second registration.
        /// </summary>
        public void add_OnHistQuoteAsStr(IMQSComEvents_OnHistQuoteAsStrEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // This is the only delegate field assigned on the new helper.
                helper.m_OnHistQuoteAsStrDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first OnHistQuoteAsStr helper that matches. Only one is removed per call,
        /// even if several helpers hold equal delegates.
        /// </summary>
        public void remove_OnHistQuoteAsStr(IMQSComEvents_OnHistQuoteAsStrEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnHistQuoteAsStrDelegate != null) 
                                    && helper.m_OnHistQuoteAsStrDelegate.Equals(handler))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                // Runs only when the count before removal was 1, which means the
                                // list is now empty.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an OnConnect handler under the instance lock, with Init running first whenever no
        /// connection point is held.
        /// </summary>
        public void add_OnConnect(IMQSComEvents_OnConnectEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // The delegate is paired with the cookie from the Advise above, so removing the
                // handler unadvises exactly this registration.
                helper.m_OnConnectDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one OnConnect subscription. Once the last helper of any event is gone, it also
        /// closes the connection point.
        /// </summary>
        public void remove_OnConnect(IMQSComEvents_OnConnectEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnConnectDelegate != null) 
                                    && helper.m_OnConnectDelegate.Equals(handler))) {
                            // Removal and Unadvise happen in the same locked step, so no add can
                            // see the list between them.
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an OnDisconnect handler. Every add enters the same lock, so subscriptions from
        /// several threads are applied one at a time.
        /// </summary>
        public void add_OnDisconnect(IMQSComEvents_OnDisconnectEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Only the OnDisconnect slot is filled, and it is what remove_OnDisconnect
                // compares against.
                helper.m_OnDisconnectDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first OnDisconnect helper whose delegate equals the argument. When none
        /// matches, the lock is taken and released with no other effect.
        /// </summary>
        public void remove_OnDisconnect(IMQSComEvents_OnDisconnectEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnDisconnectDelegate != null) 
                                    && helper.m_OnDisconnectDelegate.Equals(handler))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                // The connection point is released only after its last cookie has
                                // been unadvised on the line above.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an OnSymbPropertiesAsStr handler. A separate registration is made even if the same
        /// delegate is already subscribed to OnSymbProperties.
        /// </summary>
        public void add_OnSymbPropertiesAsStr(IMQSComEvents_OnSymbPropertiesAsStrEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // This field is what remove_OnSymbPropertiesAsStr compares by delegate equality.
                helper.m_OnSymbPropertiesAsStrDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one OnSymbPropertiesAsStr subscription. Each remove method only inspects its own
        /// delegate field on the helpers.
        /// </summary>
        public void remove_OnSymbPropertiesAsStr(IMQSComEvents_OnSymbPropertiesAsStrEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnSymbPropertiesAsStrDelegate != null) 
                                    && helper.m_OnSymbPropertiesAsStrDelegate.Equals(handler))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                // After this, both fields are null and the instance behaves as if
                                // newly constructed.
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an OnAskChange handler. When the connection point was torn down earlier, Init
        /// fetches it again and starts a new empty list.
        /// </summary>
        public void add_OnAskChange(IMQSComEvents_OnAskChangeEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // The new helper carries its cookie and this delegate, and remove_OnAskChange uses
                // both.
                helper.m_OnAskChangeDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one OnAskChange subscription. Among several equal handlers, the one with the
        /// lowest list index, which is the earliest added, goes first.
        /// </summary>
        public void remove_OnAskChange(IMQSComEvents_OnAskChangeEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnAskChangeDelegate != null) 
                                    && helper.m_OnAskChangeDelegate.Equals(handler))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Example: cnt 4 with the match at index 2. Three helpers remain, and
                            // the connection point stays.
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an OnAskChangeAsStr handler. Its Advise happens on the one shared connection point,
        /// alongside helpers for every other event.
        /// </summary>
        public void add_OnAskChangeAsStr(IMQSComEvents_OnAskChangeAsStrEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Only this delegate field is set on the helper.
                helper.m_OnAskChangeAsStrDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first OnAskChangeAsStr helper whose delegate equals the argument, and closes
        /// the connection point when it was the last helper overall.
        /// </summary>
        public void remove_OnAskChangeAsStr(IMQSComEvents_OnAskChangeAsStrEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnAskChangeAsStrDelegate != null) 
                                    && helper.m_OnAskChangeAsStrDelegate.Equals(handler))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                // Nulling the list here pairs with the null test at the top of
                                // every remove.
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an OnBidChange handler. If Advise throws, no helper is listed, though the
        /// connection point from Init, if it ran, stays held.
        /// </summary>
        public void add_OnBidChange(IMQSComEvents_OnBidChangeEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // remove_OnBidChange finds the helper through this delegate.
                helper.m_OnBidChangeDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one OnBidChange subscription, unadvising it with the cookie recorded at add
        /// time.
        /// </summary>
        public void remove_OnBidChange(IMQSComEvents_OnBidChangeEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnBidChangeDelegate != null) 
                                    && helper.m_OnBidChangeDelegate.Equals(handler))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Helpers still in the list keep their cookies on this connection
                            // point, so it is left open.
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an OnBidChangeAsStr handler, recording a separate registration and cookie for each
        /// call.
        /// </summary>
        public void add_OnBidChangeAsStr(IMQSComEvents_OnBidChangeAsStrEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                IMQSComEvents_SinkHelper helper = new IMQSComEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // This field is kept apart from the OnBidChange slot, so each remove method finds
                // only its own kind of helper.
                helper.m_OnBidChangeAsStrDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first OnBidChangeAsStr helper whose delegate equals the argument. If that
        /// helper was the only one left, it also releases the connection point.
        /// </summary>
        public void remove_OnBidChangeAsStr(IMQSComEvents_OnBidChangeAsStrEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int cnt = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    for (; (index < cnt); index = (index + 1)) {
                        IMQSComEvents_SinkHelper helper = ((IMQSComEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((helper.m_OnBidChangeAsStrDelegate != null) 
                                    && helper.m_OnBidChangeAsStrDelegate.Equals(handler))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if ((cnt > 1)) {
                                break;
                            }
                            else {
                                // Reached when this removal empties the list, so every
                                // registration made through this instance has now been unadvised.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Casts the given object to IConnectionPointContainer. An object that does not implement
        /// it throws InvalidCastException here. A null passes the cast, then throws
        /// NullReferenceException in Init on the first add. No COM call is made until a handler is
        /// added.
        /// </summary>
        public IMQSComEvents_EventProvider(object container) {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Calls Finalize on this instance and then tells the garbage collector not to finalize it
        /// again. Unlike the add and remove methods, it takes no instance lock.
        /// </summary>
        public void Dispose() {
            this.Finalize();
            // Follows Finalize so that finalization does not run a second time when the collector
            // later reclaims the object.
            System.GC.SuppressFinalize(this);
        }
    }
}
