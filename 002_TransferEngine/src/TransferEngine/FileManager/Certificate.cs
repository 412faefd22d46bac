/*
 * Holds seven text values describing a certificate, all supplied together through the constructor
 * and only readable afterwards. The setters are private, so an instance cannot be changed by
 * outside code once built. No parsing, validation or other state is involved; each property simply
 * returns the string it was given.
 */
namespace TransferEngine.FileManager
{
    using System.Runtime.CompilerServices;

    public class Certificate
    {
        private string commonName;
        private string thumbprint;
        private string organization;
        private string organizationUnit;
        private string country;
        private string location;
        private string emailAddress;

        /// <summary>
        /// Each argument goes straight into its property with no checks, so null or empty strings
        /// are stored as given and returned unchanged by the getters. The NoInlining attribute here
        /// and on every accessor stops the JIT from inlining these calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Certificate(string commonName, string thumbprint, string organization, string organizationUnit, string country, string location, string emailAddress)
        {
            this.CommonName = commonName;
            this.Thumbprint = thumbprint;
            this.Organization = organization;
            this.OrganizationUnit = organizationUnit;
            this.Country = country;
            this.Location = location;
            this.EmailAddress = emailAddress;
        }

        /// <summary>
        /// The private setter means only the constructor assigns this value; the same holds for
        /// every property below.
        /// </summary>
        public string CommonName { [MethodImpl(MethodImplOptions.NoInlining)] get => this.commonName; [MethodImpl(MethodImplOptions.NoInlining)] private set => this.commonName = value; }

        public string Thumbprint { [MethodImpl(MethodImplOptions.NoInlining)] get => this.thumbprint; [MethodImpl(MethodImplOptions.NoInlining)] private set => this.thumbprint = value; }

        public string EmailAddress { [MethodImpl(MethodImplOptions.NoInlining)] get => this.emailAddress; [MethodImpl(MethodImplOptions.NoInlining)] private set => this.emailAddress = value; }

        public string Location { [MethodImpl(MethodImplOptions.NoInlining)] get => this.location; [MethodImpl(MethodImplOptions.NoInlining)] private set => this.location = value; }

        public string OrganizationUnit { [MethodImpl(MethodImplOptions.NoInlining)] get => this.organizationUnit; [MethodImpl(MethodImplOptions.NoInlining)] private set => this.organizationUnit = value; }

        public string Organization { [MethodImpl(MethodImplOptions.NoInlining)] get => this.organization; [MethodImpl(MethodImplOptions.NoInlining)] private set => this.organization = value; }

        public string Country { [MethodImpl(MethodImplOptions.NoInlining)] get => this.country; [MethodImpl(MethodImplOptions.NoInlining)] private set => this.country = value; }
    }
}
