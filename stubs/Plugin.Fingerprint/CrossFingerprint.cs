// Stand-in for Plugin.Fingerprint: this machine has no fingerprint sensor. The sensor's state is
// read from the environment variable FINGERPRINT at each call: unset, no sensor; "match", a
// sensor that accepts the finger; "nomatch", a sensor that refuses it.
using System;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static Fingerprint Current { get; } = new Fingerprint();
    }

    public class Fingerprint
    {
        private static string Sensor => Environment.GetEnvironmentVariable("FINGERPRINT");

        public Task<bool> IsAvailableAsync()
        {
            return Task.FromResult(Sensor == "match" || Sensor == "nomatch");
        }

        public async Task<FingerprintAvailability> GetAvailabilityAsync()
        {
            return await IsAvailableAsync() ? FingerprintAvailability.Available : FingerprintAvailability.NoSensor;
        }

        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
        {
            return Task.FromResult(new FingerprintAuthenticationResult { Authenticated = Sensor == "match" });
        }
    }
}

namespace Plugin.Fingerprint.Abstractions
{
    public enum FingerprintAvailability
    {
        Available,
        NoSensor
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string reason)
        {
            Reason = reason;
        }

        public string Reason { get; }
        public string FallbackTitle { get; set; }
        public bool UseDialog { get; set; }
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; set; }
    }
}
