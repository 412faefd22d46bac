/*
 * Holds connection details for an FTP-style session, with range-checked retry values, defaults
 * applied at construction, and a check that the host and, unless anonymous, the user name are set.
 * Equality compares most fields by value, and Clone builds a separate settings object that also
 * clones the proxy setting.
 */
using System;

namespace TransferEngine.FileManager.Settings
{
    [Serializable()]
    public class FtpConnectionSettings : IFtpConnectionSettings, ICloneable, IEquatable<FtpConnectionSettings>
    {
        private int _retryCount;

        private TimeSpan _retryInterval;

        public string Host { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public int Port { get; set; }

        public FtpMode Mode { get; set; }

        public TransferProtocol Protocol { get; set; }

        public SslType SslType { get; set; }

        public FtpProxySetting ProxySetting { get; set; }

        public bool UseAnonymous { get; set; }

        public int KeepAliveTime { get; set; }

        /// <summary>
        /// A value outside 0..99, such as 100 or -1, throws and leaves the stored count unchanged.
        /// </summary>
        public int RetryCount
        {
            get
            {
                return _retryCount;
            }
            set
            {
                if (value < 0 || value > 99)
                    throw new ArgumentException("Retry count must be between 0 and 99, inclusively.");

                _retryCount = value;
            }
        }

        /// <summary>
        /// TotalSeconds is fractional, so 60.5 seconds is rejected while exactly 60 passes; any
        /// negative span fails the millisecond check.
        /// </summary>
        public TimeSpan RetryInterval
        {
            get
            {
                return _retryInterval;
            }
            set
            {
                // Accepts 0 through 60 seconds, as the message says.
                if (value.TotalMilliseconds < 0 || value.TotalSeconds > 60)
                    throw new ArgumentException("Retry interval must be between 0 and 60 seconds, inclusively.");

                _retryInterval = value;
            }
        }

        /// <summary>
        /// Defaults are applied first so the assignments below win; Mode, Protocol, SslType and
        /// UseAnonymous keep their type defaults and ProxySetting stays null.
        /// </summary>
        public FtpConnectionSettings(string host, int port, string userName, string password)
        {
            SetDefaults();

            Host = host;
            Port = port;

            UserName = userName;
            Password = password;
        }

        /// <summary>
        /// Calling this later resets only the retry values and keep-alive, not host or credentials.
        /// </summary>
        public void SetDefaults()
        {
            RetryCount = 3;
            RetryInterval = new TimeSpan(0, 0, 0, 30);
            KeepAliveTime = 25000;
        }

        /// <summary>
        /// Host is always required; the user name is skipped when anonymous, and the password is
        /// never checked. Both failures throw ArgumentNullException, even for an empty string.
        /// </summary>
        public void Validate()
        {
            if (string.IsNullOrEmpty(Host))
                throw new ArgumentNullException("Host");

            if (UseAnonymous)
                return;

            if (string.IsNullOrEmpty(UserName))
                throw new ArgumentNullException("UserName");
        }

        #region Overriden stuff

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType()) return false;
            // The exact type check means a derived instance never equals a base one through this
            // path.
            return Equals((FtpConnectionSettings)obj);
        }

        public bool Equals(FtpConnectionSettings other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;

            // KeepAliveTime takes no part in equality, so two settings differing only in it
            // compare equal.
            return string.Equals(Host, other.Host) && string.Equals(UserName, other.UserName) && string.Equals(Password, other.Password) && Port == other.Port && Mode == other.Mode && Protocol == other.Protocol && SslType == other.SslType && ProxySetting == other.ProxySetting && UseAnonymous.Equals(other.UseAnonymous) && RetryInterval.Equals(other.RetryInterval) && RetryCount == other.RetryCount;
        }

        /// <summary>
        /// Mixes fields by multiplying by 397 and XOR, wrapping on overflow inside unchecked;
        /// RetryCount, RetryInterval and KeepAliveTime are not mixed in.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = (Host != null ? Host.GetHashCode() : 0);
                result = (result * 397) ^ (UserName != null ? UserName.GetHashCode() : 0);
                result = (result * 397) ^ (Password != null ? Password.GetHashCode() : 0);
                result = (result * 397) ^ Port;
                result = (result * 397) ^ Mode.GetHashCode();
                result = (result * 397) ^ Protocol.GetHashCode();
                result = (result * 397) ^ SslType.GetHashCode();
                result = (result * 397) ^ (ProxySetting != null ? ProxySetting.GetHashCode() : 0);
                result = (result * 397) ^ UseAnonymous.GetHashCode();

                return result;
            }
        }

        /// <summary>
        /// Object.Equals handles null on either side before calling the override, so two nulls
        /// compare equal and null against an instance is false.
        /// </summary>
        public static bool operator ==(FtpConnectionSettings left, FtpConnectionSettings right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(FtpConnectionSettings left, FtpConnectionSettings right)
        {
            return !Equals(left, right);
        }

        public object Clone()
        {
            // KeepAliveTime is copied too, so the clone does not fall back to the constructor
            // default of 25000.
            var clone = new FtpConnectionSettings(Host, Port, UserName, Password)
            {
                KeepAliveTime = KeepAliveTime,
                UseAnonymous = UseAnonymous,
                Protocol = Protocol,
                Mode = Mode,
                RetryCount = RetryCount,
                RetryInterval = RetryInterval,
                SslType = SslType
            };

            // The proxy setting goes through its own Clone rather than being assigned directly; a
            // null proxy leaves the copy's null.
            if (ProxySetting != null)
                clone.ProxySetting = (FtpProxySetting)ProxySetting.Clone();

            return clone;
        }

        #endregion
    }
}
