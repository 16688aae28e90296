using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the tests share: which data file the quote server stand-in reads, what it reports on
/// standard error, and waiting for live quotes.
/// </summary>
static class Server
{
    public static void Use(string dataFile)
    {
        Environment.SetEnvironmentVariable("OBROBEX_DATA", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dataFile));
    }

    public static string ErrorsOf(Action action)
    {
        TextWriter error = Console.Error;
        StringWriter captured = new StringWriter();
        Console.SetError(captured);
        try
        {
            action();
        }
        finally
        {
            Console.SetError(error);
        }
        return captured.ToString();
    }

    public static void WaitFor(Func<bool> condition)
    {
        for (int waited = 0; !condition() && waited < 5000; waited += 10)
            Thread.Sleep(10);
    }

    /// <summary>
    /// Runs the action while a timer on this thread closes the message boxes it shows.
    /// </summary>
    public static void PressingOK(Action action)
    {
        using (System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 })
        {
            closer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    form.Close();
            };
            closer.Start();
            action();
        }
    }
}

/// <summary>
/// Runs a test in a culture whose decimal separator is a comma, on the test's thread and on the
/// threads that the quote server's timers call back on.
/// </summary>
sealed class CommaDecimalsAttribute : BeforeAfterTestAttribute
{
    private CultureInfo culture, defaultCulture;

    public override void Before(MethodInfo methodUnderTest)
    {
        culture = Thread.CurrentThread.CurrentCulture;
        defaultCulture = CultureInfo.DefaultThreadCurrentCulture;
        CultureInfo.DefaultThreadCurrentCulture = Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
    }

    public override void After(MethodInfo methodUnderTest)
    {
        Thread.CurrentThread.CurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentCulture = defaultCulture;
    }
}
