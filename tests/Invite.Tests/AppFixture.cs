using System;
using System.IO;
using Invite.Host;
using Xunit;

// Xamarin.Forms keeps global state: one app at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Invite.Tests
{
    /// <summary>Base of the tests that drive the app: a fresh App on the host, with its files in a folder of the test's own.</summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "invite-tests", Guid.NewGuid().ToString("N"));
        private AppHost host;

        protected AppHost Host => host ??= Start();

        protected AppHost Start()
        {
            host?.Dispose();
            host = new AppHost(DataDir);
            host.WaitFor("==");
            return host;
        }

        public virtual void Dispose()
        {
            host?.Dispose();
            Assert.Empty(host?.Unhandled ?? new System.Collections.Generic.List<Exception>());
        }
    }
}
