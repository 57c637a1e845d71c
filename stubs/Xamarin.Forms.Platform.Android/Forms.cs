// Stand-in for Android with Xamarin.Forms' Android platform: no renderer and no screen. It sets up
// Xamarin.Forms core the way the platform does (platform services, device info, system resources,
// the store of Application.Properties), so that the app's own code runs on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>
        /// Sets up Xamarin.Forms core as an Android phone whose internal storage is storageRoot.
        /// </summary>
        public static void Init(string storageRoot)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResourcesProvider());
            DependencyService.RegisterSingleton<IDeserializer>(new PropertiesDeserializer(Path.Combine(storageRoot, "PropertyStore.forms")));
        }

        class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;

            // There is one thread, the main one, so work for it runs at once.
            public void BeginInvokeOnMainThread(Action action) => action();
            /// <summary>
            /// Throws in this stub, unlike Xamarin.Forms on Android, which supplies a ticker that
            /// drives animations.
            /// </summary>
            public Ticker CreateTicker() => throw new NotSupportedException("nothing is drawn, so nothing is animated");
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                {
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
                }
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;
            /// <summary>
            /// Throws here, where the platform fetches the stream over the network, for example for
            /// an image given by a URI.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("no network");
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            /// <summary>
            /// Only prints the URI; the platform hands it to the device to open.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.WriteLine($"open: {uri}");

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ =>
                {
                    if (!callback())
                    {
                        timer.Dispose();
                    }
                }, null, interval, interval);
            }

            /// <summary>
            /// Prints instead of closing the app as the platform does.
            /// </summary>
            public void QuitApplication() => Console.WriteLine("quit");
            /// <summary>
            /// Gives an empty size, where the platform measures the native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        }

        class AndroidDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>
        /// Keeps Application.Properties in a file, so they are there at the next start.
        /// </summary>
        class PropertiesDeserializer : IDeserializer
        {
            private readonly string _path;
            private readonly DataContractSerializer _serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

            public PropertiesDeserializer(string path)
            {
                _path = path;
            }

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                if (!File.Exists(_path))
                {
                    return Task.FromResult<IDictionary<string, object>>(null);
                }
                using (var stream = File.OpenRead(_path))
                {
                    return Task.FromResult<IDictionary<string, object>>((Dictionary<string, object>)_serializer.ReadObject(stream));
                }
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                using (var stream = File.Create(_path))
                {
                    _serializer.WriteObject(stream, new Dictionary<string, object>(properties));
                }
                return Task.CompletedTask;
            }
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Nothing here rewrites resource ids, so there is nothing to update.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
