using System.Collections.Generic;
using DRAVINEX;
using Xunit;

public class InteropTests
{
    [Fact]
    public void HandlersReceiveTheServersNotificationsThroughTheSinkHelpers()
    {
        Server.Use("quotes.txt");
        DRAVINEXComClass server = new DRAVINEXComClass();
        List<string> first = new List<string>(), second = new List<string>(), other = new List<string>();
        // Both handlers on one event must each get every notification, in arrival order.
        server.OnSymbID += new IMQSComEvents_OnSymbIDEventHandler(first.Add);
        server.OnSymbID += new IMQSComEvents_OnSymbIDEventHandler(second.Add);
        server.OnHistQuoteAsStr += new IMQSComEvents_OnHistQuoteAsStrEventHandler(other.Add);

        server.ConnectDRAVINEX("Tests");
        server.GetSymbID();

        // The server closes the list with "END;0", which handlers receive like any other symbol.
        Assert.Equal(new[] { "abc;12", "DEF;13", "END;0" }, first);
        Assert.Equal(first, second);
        // Attaching a handler to another event must not route the OnSymbID notifications to it.
        Assert.Empty(other);
    }
}
