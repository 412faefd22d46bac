/*
 * Holds a proxy's address, credentials and switches, and saves and restores them through
 * ISerializable, with one key per property. GetObjectData and the protected constructor must agree
 * on every key name and type, or the round trip fails.
 */
using System;
using System.Runtime.Serialization;

namespace DSUtilities.Controls
{
    /// <summary>
    /// Proxy server settings; serialized field by field, so derived classes restore them through
    /// the serialization constructor.
    /// </summary>
    [Serializable]
    public class ProxySettings : ISerializable
    {
        public ProxySettings()
        {
        }

        /// <summary>
        /// The formatter finds this constructor by its signature, so it is protected and not
        /// public. A missing key makes the Get calls throw.
        /// </summary>
        protected ProxySettings(SerializationInfo info, StreamingContext context)
        {
            Host = info.GetString("Host");
            Port = info.GetInt32("Port");
            AuthenticationRequired = info.GetBoolean("AuthenticationRequired");
            AutoDetect = info.GetBoolean("AutoDetect");
            Enabled = info.GetBoolean("Enabled");
            UserName = info.GetString("UserName");
            Password = info.GetString("Password");
            // An enum is read back as an object through GetValue and then cast.
            ProxyProtocol = (ProxyProtocol)info.GetValue("ProxyProtocol", typeof(ProxyProtocol));
        }

        public string Host { get; set; }
        public int Port { get; set; }
        public bool AuthenticationRequired { get; set; }
        public bool AutoDetect { get; set; }
        public bool Enabled { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public ProxyProtocol ProxyProtocol { get; set; }

        /// <summary>
        /// Virtual, so a derived class can add keys. An override that skips this base call writes
        /// none of these keys, and restoring then fails at the first one.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Host", Host);
            info.AddValue("Port", Port);
            info.AddValue("AuthenticationRequired", AuthenticationRequired);
            info.AddValue("AutoDetect", AutoDetect);
            info.AddValue("Enabled", Enabled);
            info.AddValue("UserName", UserName);
            info.AddValue("Password", Password);
            info.AddValue("ProxyProtocol", ProxyProtocol);
        }
    }
}
