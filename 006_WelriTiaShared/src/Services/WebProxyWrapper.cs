/*
 * Implements IWebProxy by choosing a proxy from the current preferences on every call: no proxy, a
 * custom proxy or the system proxy. The no-proxy and custom instances are created lazily under a
 * shared lock and then reused. Later changes to the address or bypass list therefore do not reach
 * an already built custom proxy. If building the custom proxy fails, the error is tracked and the
 * preference falls back to the system proxy. ValidateProxy lets a caller test the current settings
 * and get the error message.
 */
using System;
using System.Net;
using System.Net.Http;

namespace WelriTia.Shared.Services
{
	internal sealed partial class WebProxyWrapper : IWebProxy
	{
		internal static readonly String LoopbackProxyBypassRule = "<-loopback>";

        /// <summary>
        /// Static, so one lock guards lazy creation across all instances.
        /// </summary>
        private static readonly Object _proxyLock = new Object();

        private readonly IWebProxy _systemProxy;

		private readonly IPreferencesProvider preferences;
        private readonly ITelemetry telemetry;

        private IWebProxy _customProxy;
		private IWebProxy _noProxy;

		public WebProxyWrapper(IPreferencesProvider preferencesProvider, ITelemetry telemetry)
		{
			preferences = preferencesProvider;
			this.telemetry = telemetry;
            // Captured once at construction. The system proxy wraps this value.
            DefaultSystemProxy = HttpClient.DefaultProxy;
			_systemProxy = new HttpSystemProxy(DefaultSystemProxy);
        }

		public IWebProxy DefaultSystemProxy { get; }

		/// <summary>
		/// Preferences are read on every call. Any proxy type other than None or CustomProxy uses
		/// the system proxy.
		/// </summary>
		private IWebProxy GetWebProxy()
		{
			var preferences = this.preferences.Current;
			if (preferences.ProxyType == ProxyType.None)
			{
				return GetNoProxy();
			}
			else if (preferences.ProxyType == ProxyType.CustomProxy)
			{
				return GetCustomWebProxy();
			}
			return _systemProxy;
		}

		/// <summary>
		/// Double-checked so the lock is taken only while the instance is still unset.
		/// </summary>
		private IWebProxy GetNoProxy()
		{
			if (_noProxy == null)
			{
				lock (_proxyLock)
				{
					if (_noProxy == null)
					{
						_noProxy = new HttpNoProxy();
					}
				}
			}
			return _noProxy;
		}

        /// <summary>
        /// On failure the exception is tracked and ProxyType is switched to System on the current
        /// preferences, so later calls take the system path. The cached custom proxy stays unset,
        /// so a later CustomProxy setting retries creation.
        /// </summary>
        private IWebProxy GetCustomWebProxy()
        {
            var preferences = this.preferences.Current;
            try
            {
                if (_customProxy == null)
                {
                    lock (_proxyLock)
                    {
                        if (_customProxy == null)
                        {
                            _customProxy = CreateCustomWebProxy(preferences);
                        }
                    }
                }
                return _customProxy;
            }
            catch (Exception ex)
            {
                telemetry?.TrackException(ex);
                // reset proxy back to the system-configured proxy so that the
                // customer can still modify and save the configuration
                preferences.ProxyType = ProxyType.System;
                return _systemProxy;
            }
        }

        /// <summary>
        /// Passes false so the loopback rule is not added to the bypass list. The WebProxy
        /// constructor throws on an address it cannot parse, which is how ValidateProxy and
        /// GetCustomWebProxy detect bad settings.
        /// </summary>
        private System.Net.WebProxy CreateCustomWebProxy(Preferences preferences) =>
            new System.Net.WebProxy(preferences.ProxyAddress, preferences.ProxyBypassOnLocal, GetSafeBypassList(preferences.ProxyBypassList, false), GetCredentials());

        /// <summary>
        /// Builds a fresh custom proxy even when one is cached, so the current preferences are what
        /// get checked. That proxy is discarded. The message is that of the first exception thrown.
        /// </summary>
        public bool ValidateProxy(out string? message)
        {
            try
            {
                var current = this.preferences.Current;
                if (current.ProxyType == ProxyType.CustomProxy)
                {
                    CreateCustomWebProxy(current);
                }
                GetWebProxy();
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
            message = null;
            return true;
        }

        /// <summary>
        /// The string must not be null. Entries are trimmed and empty ones dropped, so "a.com;
        /// ;b.com" gives "a.com" and "b.com".
        /// </summary>
        internal static string[] GetSafeBypassList(string bypassListString, bool includeLoopback)
        {
            StringSplitOptions Options = StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries;

            return GetSafeBypassList(bypassListString.Split(';', Options), includeLoopback);
        }

        internal ICredentials? GetCredentials()
		{
			var preferences = this.preferences.Current;
			if (!preferences.ProxyUseDefaultCredentials)
			{
				string user = preferences.ProxyUser;
				string password = preferences.ProxyPassword;
				string? domain = null;
				string[]? parts = user?.Split('\\');
				if (parts?.Length == 2)
				{
					domain = parts[0];
					user = parts[1];
				}
				return new NetworkCredential(user, password, domain);
			}
			return CredentialCache.DefaultCredentials;
		}

		/// <summary>
		/// The setter writes to whichever proxy is current, and only when the value differs.
		/// Changing preferences afterwards can therefore select a proxy without it.
		/// </summary>
		public ICredentials? Credentials
		{
			get
			{
				return GetWebProxy()?.Credentials;
			}
			set
			{
				var proxy = GetWebProxy();
				if (proxy != null && proxy.Credentials != value)
				{
					proxy.Credentials = value;
				}
			}
		}

		public Uri? GetProxy(Uri destination)
		{
			return GetWebProxy()?.GetProxy(destination);
		}

		public bool IsBypassed(Uri host)
		{
			return GetWebProxy().IsBypassed(host);
		}
	}
}
