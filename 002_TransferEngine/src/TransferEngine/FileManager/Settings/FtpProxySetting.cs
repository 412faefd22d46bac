using System;
using System.Runtime.Serialization;
using DSUtilities.Controls;

namespace TransferEngine.FileManager.Settings
{
    /// <summary>
    /// Stores the proxy settings for FTP Connection
    /// </summary>
    [Serializable]
    public class FtpProxySetting : ProxySettings, IEquatable<FtpProxySetting>, ICloneable
    {
        #region Constructor

        /// <summary>
        /// The Serialization constructor used to deserialize an instance of 
        /// <see cref="FtpProxySetting"/>
        /// </summary>        
        private FtpProxySetting(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


        /// <summary>
        /// The default Constructor
        /// </summary>
        public FtpProxySetting()
        {
            // Only the public constructor applies these defaults; the serialization constructor
            // keeps whatever the base class restores.
            SetDefaults();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the default settings for <see cref="FtpProxySetting"/>
        /// </summary>
        private void SetDefaults()
        {
            // Empty strings are used instead of null, so hashing and comparison start from known
            // values.
            Host = string.Empty;
            AuthenticationRequired = false;
            AutoDetect = false;
            // Enabled and AutoDetect are reset here but are not part of Equals or GetHashCode.
            Enabled = false;
            Password = string.Empty;
            Port = 0;
            ProxyProtocol = ProxyProtocol.SOCKS4;
            UserName = string.Empty;
        }
        #endregion

        #region Overrides
       
       /// <summary>
       /// Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="System.Object"/>
       /// </summary>
       /// <param name="obj">The <see cref="System.Object"/> to compare with the current <see cref="System.Object"/>.</param>
       /// <returns>
       /// <c>true</c> if the specified <see cref="System.Object"/> is equal to the current <see cref="System.Object"/>;
       /// otherwise, <c>false</c>.
       /// </returns>
        public override bool Equals(object obj)
        {
        
            // The reference checks come first so that the type check below runs only on a non-null
            // object that is not this instance.
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;

            // The exact type match means a plain ProxySettings or a subclass never equals an
            // FtpProxySetting.
            return obj.GetType() == typeof(FtpProxySetting) && Equals((FtpProxySetting)obj);
        }
        /// <summary>
        /// Compares current object with other proxy settings object and
        /// returns true if all properties of the both the same
        /// </summary>
        /// <param name="other">The other proxy network.</param>
        public bool Equals(FtpProxySetting other)
        {

            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;


            // Enabled and AutoDetect are left out, so two settings that differ only in those flags
            // still compare equal.
            return Equals(other.Host, this.Host) && other.Port == this.Port &&
                other.AuthenticationRequired.Equals(this.AuthenticationRequired) &&
                Equals(other.UserName, this.UserName) &&
                Equals(other.Password, this.Password) &&
                Equals(other.ProxyProtocol, this.ProxyProtocol);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode" /> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the same six fields that Equals compares; unchecked lets the
                // multiplication wrap around without raising overflow.
                var result = Port.GetHashCode();
                result = (result * 397) ^ (Host != null ? Host.GetHashCode() : 0);
                result = (result * 397) ^ AuthenticationRequired.GetHashCode();
                result = (result * 397) ^ (UserName != null ? UserName.GetHashCode() : 0);
                result = (result * 397) ^ (Password != null ? Password.GetHashCode() : 0);
                result = (result * 397) ^ ProxyProtocol.GetHashCode();
                return result;
            }
        }


        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="lvalue">The lvalue.</param>
        /// <param name="rvalue">The rvalue.</param>
        public static bool operator ==(FtpProxySetting lvalue, FtpProxySetting rvalue)
        {
            // This resolves to object.Equals, which handles null on either side and then calls the
            // override; two nulls compare equal.
            return Equals(lvalue, rvalue);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="lvalue">The lvalue.</param>
        /// <param name="rvalue">The rvalue.</param>
        public static bool operator !=(FtpProxySetting lvalue, FtpProxySetting rvalue)
        {
            return !Equals(lvalue, rvalue);
        }


        /// <summary>
        /// Clones the current <see cref="FtpProxySetting"/> object
        /// </summary>
        public object Clone()
        {
            var clonedProxy = new FtpProxySetting
            {
                Enabled = this.Enabled,
                AutoDetect = this.AutoDetect,
                Host = this.Host,
                Port = this.Port,
                AuthenticationRequired = this.AuthenticationRequired,
                UserName = this.UserName,
                Password = this.Password,
                ProxyProtocol = this.ProxyProtocol
            };

            return clonedProxy;
        }
      #endregion
    }
}
