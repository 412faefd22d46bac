using System;

namespace TransferEngine.FileManager
{
    /// <summary>
    /// This class is used to return certificate information on reception of
    /// SSL authentication event.
    /// </summary>
    public class SslAuthenticationEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor of the class.
        /// </summary>
        public SslAuthenticationEventArgs()
        {

        }

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="issuer">Issuer certificate.</param>
        /// <param name="owner">Owner certificate.</param>
        /// <param name="effectiveDate">Effective date of the certificate.</param>
        /// <param name="expirationDate">Expiration date of the certificate.</param>
        public SslAuthenticationEventArgs(Certificate issuer, Certificate owner, DateTime effectiveDate, DateTime expirationDate)
        {
            // Cancel starts as false, so the connection goes ahead unless a handler sets it to
            // true.
            this.ExpirationDate = expirationDate;
            this.EffectiveDate = effectiveDate;
            this.Owner = owner;
            this.Issuer = issuer;
            this.Cancel = false;
        }

        /// <summary>
        /// Gets and sets whether to cancel current connection or not.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Issuer certificate.
        /// </summary>
        public Certificate Issuer { get; private set; }

        /// <summary>
        /// Owner certificate.
        /// </summary>
        public Certificate Owner { get; private set; }

        /// <summary>
        /// Effective date of the certificate.
        /// </summary>
        public DateTime EffectiveDate { get; private set; }

        /// <summary>
        /// Gets the expiration date of the certificate.
        /// </summary>
        public DateTime ExpirationDate { get; private set; }
    }
}
