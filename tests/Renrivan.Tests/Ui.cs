using System;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.SharePoint.Client;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Renrivan.Tests
{
    /// <summary>
    /// Reaches the designer's private controls, pumps messages while a worker runs, and opens a
    /// context on the SharePoint stand-in that test.sh starts.
    /// </summary>
    internal static class Ui
    {
        public const string SiteUrl = "http://localhost:18080/";

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public static void WaitFor(Func<bool> done)
        {
            var until = DateTime.UtcNow.AddSeconds(60);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < until, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static ClientContext Site(string password = "pass@word1")
        {
            return new ClientContext(SiteUrl) { Credentials = new NetworkCredential("administrator", password, "CONTOSO") };
        }
    }
}
