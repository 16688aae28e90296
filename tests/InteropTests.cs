using System;
using System.Collections.Generic;
using System.IO;
using DRAVINEX;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class InteropTests
{
    public InteropTests()
    {
        Environment.SetEnvironmentVariable("OBROBEX_DATA", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "quotes.txt"));
    }

    [Fact]
    public void HandlersReceiveTheServersNotificationsThroughTheSinkHelpers()
    {
        DRAVINEXComClass server = new DRAVINEXComClass();
        List<string> first = new List<string>(), second = new List<string>(), other = new List<string>();
        server.OnSymbID += new IMQSComEvents_OnSymbIDEventHandler(first.Add);
        server.OnSymbID += new IMQSComEvents_OnSymbIDEventHandler(second.Add);
        server.OnHistQuoteAsStr += new IMQSComEvents_OnHistQuoteAsStrEventHandler(other.Add);

        server.ConnectDRAVINEX("Tests");
        server.GetSymbID();

        Assert.Equal(new[] { "abc;12", "DEF;13", "END;0" }, first);
        Assert.Equal(first, second);
        Assert.Empty(other);
    }
}
