// Stand-in for the Android platform's Xamarin.Forms services: one UI thread, timers, sizes and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Invite.Host
{
    /// <summary>The phone's main thread: runs posted work one item at a time, with its own synchronization context.</summary>
    public class UiThread : SynchronizationContext
    {
        private readonly BlockingCollectionQueue queue = new BlockingCollectionQueue();
        private readonly Thread thread;

        /// <summary>Called after each item of work, on the UI thread.</summary>
        public Action AfterWork { get; set; }

        /// <summary>Exceptions that escaped the app's handlers (a crash on the phone).</summary>
        public List<Exception> Unhandled { get; } = new List<Exception>();

        public UiThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        public void Post(Action action) => queue.Add(action);

        /// <summary>Runs the function on the UI thread and waits for its result.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
                return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            queue.Add(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception ex) { done.SetException(ex); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() => { action(); return true; });

        public void Stop() => queue.Add(null);

        private void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action work = queue.Take();
                if (work == null)
                    return;
                try
                {
                    work();
                    AfterWork?.Invoke();
                }
                catch (Exception ex)
                {
                    lock (Unhandled)
                        Unhandled.Add(ex);
                    Console.Error.WriteLine("UNHANDLED: " + ex);
                }
            }
        }

        private class BlockingCollectionQueue : System.Collections.Concurrent.BlockingCollection<Action>
        {
            public BlockingCollectionQueue() : base(new System.Collections.Concurrent.ConcurrentQueue<Action>()) { }
        }
    }

    public class HostPlatform : IPlatformServices
    {
        private readonly UiThread ui;

        public HostPlatform(UiThread ui)
        {
            this.ui = ui;
        }

        public bool IsInvokeRequired => !ui.IsCurrent;
        /// <summary>
        /// Always Light here, whatever theme is set, while Android reports the phone's night mode
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => ui.Post(action);

        public Ticker CreateTicker() => new HostTicker(ui);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 12,
            NamedSize.Large => 22,
            _ => 14,
        };

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            await new HttpClient().GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// This stub throws, while Android returns the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        /// <summary>
        /// This stub only prints the URI, while Android opens it with a view intent.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("open: " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => ui.Post(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() { }

        /// <summary>
        /// Every native view measures 100 by 20 here, while Android measures the actual native view
        /// against the constraints.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(100, 20));
    }

    public class HostTicker : Ticker
    {
        private readonly UiThread ui;
        private Timer timer;

        public HostTicker(UiThread ui) { this.ui = ui; }

        protected override void EnableTimer() =>
            timer = new Timer(_ => ui.Post(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer() => timer?.Dispose();
    }

    public class HostResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
