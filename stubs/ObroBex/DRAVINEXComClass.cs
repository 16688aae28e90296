// Stand-in for the ObroBex quote server. On Windows, DRAVINEX.DRAVINEXComClass is the interop's
// coclass and its body is the server itself, reached over COM. There is no COM here, so this class
// plays that server: each instance is one client connection, its data is the text file named by
// the environment variable OBROBEX_DATA (one "KIND payload" record a line, read at each connect),
// and every notification goes through a connection point to the interop's own event provider and
// sink helpers, as the runtime joins them for a COM object.
namespace DRAVINEX
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    public class DRAVINEXComClass : IConnectionPointContainer
    {
        private static int lastClientID;
        private readonly EventsConnectionPoint connectionPoint = new EventsConnectionPoint();
        private readonly IMQSComEvents_Event events;
        private string[] data = new string[0];
        // One timer an advised symbol id, sending its quotes one by one; also the lock for quotes.
        private readonly Dictionary<short, Timer> quoteTimers = new Dictionary<short, Timer>();

        public DRAVINEXComClass()
        {
            // The runtime takes the event provider's type from the source interface's attribute
            // and creates it with the COM object as its connection point container.
            ComEventInterfaceAttribute source = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(IMQSComEvents_Event), typeof(ComEventInterfaceAttribute));
            events = (IMQSComEvents_Event)Activator.CreateInstance(source.EventProvider, this);
        }

        public event IMQSComEvents_OnConnectEventHandler OnConnect { add { events.add_OnConnect(value); } remove { events.remove_OnConnect(value); } }
        public event IMQSComEvents_OnDisconnectEventHandler OnDisconnect { add { events.add_OnDisconnect(value); } remove { events.remove_OnDisconnect(value); } }
        public event IMQSComEvents_OnSymbIDEventHandler OnSymbID { add { events.add_OnSymbID(value); } remove { events.remove_OnSymbID(value); } }
        public event IMQSComEvents_OnHistStartEventHandler OnHistStart { add { events.add_OnHistStart(value); } remove { events.remove_OnHistStart(value); } }
        public event IMQSComEvents_OnHistQuoteAsStrEventHandler OnHistQuoteAsStr { add { events.add_OnHistQuoteAsStr(value); } remove { events.remove_OnHistQuoteAsStr(value); } }
        public event IMQSComEvents_OnHistEndEventHandler OnHistEnd { add { events.add_OnHistEnd(value); } remove { events.remove_OnHistEnd(value); } }
        public event IMQSComEvents_OnRTChangeAsStrEventHandler OnRTChangeAsStr { add { events.add_OnRTChangeAsStr(value); } remove { events.remove_OnRTChangeAsStr(value); } }
        public event IMQSComEvents_OnBidChangeAsStrEventHandler OnBidChangeAsStr { add { events.add_OnBidChangeAsStr(value); } remove { events.remove_OnBidChangeAsStr(value); } }
        public event IMQSComEvents_OnAskChangeAsStrEventHandler OnAskChangeAsStr { add { events.add_OnAskChangeAsStr(value); } remove { events.remove_OnAskChangeAsStr(value); } }

        /// <summary>
        /// Answers OnConnect with a new client id, or with -1 when the data file can't be read.
        /// </summary>
        public void ConnectDRAVINEX(string brand)
        {
            int clientID;
            try
            {
                data = File.ReadAllLines(Environment.GetEnvironmentVariable("OBROBEX_DATA"));
                clientID = Interlocked.Increment(ref lastClientID);
            }
            catch (Exception)
            {
                data = new string[0];
                clientID = -1;
            }
            Raise(sink => sink.OnConnect(clientID));
        }

        /// <summary>
        /// Stops every quote this client still gets, then answers OnDisconnect(false).
        /// </summary>
        public void DisconnectDRAVINEX(string brand)
        {
            lock (quoteTimers)
            {
                foreach (Timer timer in quoteTimers.Values)
                    timer.Dispose();
                quoteTimers.Clear();
            }
            Raise(sink => sink.OnDisconnect(false));
        }

        /// <summary>
        /// Sends each SYMBOL record as OnSymbID, then "END;0" to close the list.
        /// </summary>
        public void GetSymbID()
        {
            foreach (string symbol in Records("SYMBOL"))
                Raise(sink => sink.OnSymbID(symbol));
            Raise(sink => sink.OnSymbID("END;0"));
        }

        /// <summary>
        /// The id's bars of "compression" minutes, built from its 1-minute lines whose Unix time
        /// (field 2) lies from "from" to "to".
        /// </summary>
        public void GetHistByPeriod(short symbID, long from, long to, int compression)
        {
            SendHistory(symbID, Compress(Bars(symbID).Where(bar =>
            {
                long time = long.Parse(bar.Split(';')[2]);
                return from <= time && time <= to;
            }), compression));
        }

        /// <summary>
        /// The id's last "count" bars of "compression" minutes.
        /// </summary>
        public void GetHistByLast(short symbID, int count, int compression)
        {
            List<string> bars = Compress(Bars(symbID), compression);
            SendHistory(symbID, bars.Skip(Math.Max(0, bars.Count - count)).ToList());
        }

        /// <summary>
        /// Starts, or with advise false stops, sending the id's RT, BID and ASK records in file
        /// order, one every "speed" milliseconds, until all are sent.
        /// </summary>
        public void AdviseRT(short symbID, bool advise, int speed)
        {
            lock (quoteTimers)
            {
                Timer running;
                if (quoteTimers.TryGetValue(symbID, out running))
                {
                    running.Dispose();
                    quoteTimers.Remove(symbID);
                }
                if (!advise)
                    return;
                Queue<Action<IMQSComEvents>> quotes = new Queue<Action<IMQSComEvents>>();
                foreach (string line in data)
                {
                    string[] record = line.Split(new char[] { ' ' }, 2);
                    if (record.Length < 2 || record[1].Replace("<SI>", "").Split(';')[0] != symbID.ToString())
                        continue;
                    if (record[0] == "RT")
                        quotes.Enqueue(sink => sink.OnRTChangeAsStr(record[1]));
                    else if (record[0] == "BID")
                        quotes.Enqueue(sink => sink.OnBidChangeAsStr(record[1]));
                    else if (record[0] == "ASK")
                        quotes.Enqueue(sink => sink.OnAskChangeAsStr(record[1]));
                }
                if (quotes.Count == 0)
                    return;
                Timer timer = null;
                timer = new Timer(state =>
                {
                    lock (quoteTimers)
                    {
                        // A timer stopped or replaced since it fired sends nothing more.
                        Timer current;
                        if (!quoteTimers.TryGetValue(symbID, out current) || current != timer)
                            return;
                        Raise(quotes.Dequeue());
                        if (quotes.Count == 0)
                        {
                            timer.Dispose();
                            quoteTimers.Remove(symbID);
                        }
                    }
                }, null, speed, speed);
                quoteTimers.Add(symbID, timer);
            }
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(IMQSComEvents).GUID)
                throw new COMException("No connection point for " + riid, unchecked((int)0x80040200));
            ppCP = connectionPoint;
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotSupportedException();
        }

        private IEnumerable<string> Records(string kind)
        {
            return data.Where(line => line.StartsWith(kind + " ")).Select(line => line.Substring(kind.Length + 1));
        }

        private IEnumerable<string> Bars(short symbID)
        {
            return Records("HIST").Where(bar => bar.Split(';')[0] == symbID.ToString());
        }

        /// <summary>
        /// Joins 1-minute lines into bars of "compression" minutes, each starting at a multiple of
        /// its length: the first open, the highest high, the lowest low, the last close and the
        /// summed volume. A compression of 1 leaves the lines as they are.
        /// </summary>
        private static List<string> Compress(IEnumerable<string> bars, int compression)
        {
            if (compression <= 1)
                return bars.ToList();
            return bars.Select(bar => bar.Split(';')).GroupBy(fields => long.Parse(fields[2]) / (compression * 60L)).Select(group =>
            {
                string[] first = group.First(), last = group.Last();
                return string.Join(";", first[0], first[1], group.Key * compression * 60L, first[3],
                    group.OrderByDescending(fields => double.Parse(fields[4], CultureInfo.InvariantCulture)).First()[4],
                    group.OrderBy(fields => double.Parse(fields[5], CultureInfo.InvariantCulture)).First()[5],
                    last[6], group.Sum(fields => long.Parse(fields[7])));
            }).ToList();
        }

        private void SendHistory(short symbID, List<string> bars)
        {
            Raise(sink => sink.OnHistStart(symbID + ";" + bars.Count));
            foreach (string bar in bars)
                Raise(sink => sink.OnHistQuoteAsStr(bar));
            Raise(sink => sink.OnHistEnd(symbID));
        }

        /// <summary>
        /// Calls every advised sink in turn. A sink that throws is reported on standard error and
        /// the others still get the call, as a COM server only sees a failed call.
        /// </summary>
        private void Raise(Action<IMQSComEvents> call)
        {
            foreach (IMQSComEvents sink in connectionPoint.Sinks())
            {
                try
                {
                    call(sink);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("ObroBex: a client's handler failed: " + e.GetType().FullName + ": " + e.Message);
                }
            }
        }

        private sealed class EventsConnectionPoint : IConnectionPoint
        {
            private readonly SortedList<int, IMQSComEvents> sinks = new SortedList<int, IMQSComEvents>();
            private int lastCookie;

            public void Advise(object pUnkSink, out int pdwCookie)
            {
                lock (sinks)
                {
                    pdwCookie = ++lastCookie;
                    sinks.Add(pdwCookie, (IMQSComEvents)pUnkSink);
                }
            }

            public void Unadvise(int dwCookie)
            {
                lock (sinks)
                    sinks.Remove(dwCookie);
            }

            public IMQSComEvents[] Sinks()
            {
                lock (sinks)
                    return sinks.Values.ToArray();
            }

            public void GetConnectionInterface(out Guid pIID)
            {
                throw new NotSupportedException();
            }

            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
            {
                throw new NotSupportedException();
            }

            public void EnumConnections(out IEnumConnections ppEnum)
            {
                throw new NotSupportedException();
            }
        }
    }
}
