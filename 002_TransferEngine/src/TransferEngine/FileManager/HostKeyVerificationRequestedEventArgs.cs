/*
 * Passes a host fingerprint and an optional summary to event handlers. Both are fixed at
 * construction. Cancel starts false and has a public setter, so a handler can change it.
 */
using System;

namespace TransferEngine.FileManager
{
    public class HostKeyVerificationRequestedEventArgs : EventArgs
    {
        private string hostFingerprint;
        private bool cancel;
        private string summary;
        /// <summary>
        /// With this constructor, Summary is an empty string rather than null.
        /// </summary>
        public HostKeyVerificationRequestedEventArgs(string fingerprint)
        {
            HostFingerprint = fingerprint;
            Cancel = false;
            Summary = string.Empty;
        }

        public HostKeyVerificationRequestedEventArgs(string fingerprint, string summary)
        {
            HostFingerprint = fingerprint;
            Summary = summary;
            Cancel = false;
        }

        public string HostFingerprint { get => hostFingerprint; private set => hostFingerprint = value; }
        public bool Cancel { get => cancel; set => cancel = value; }
        public string Summary { get => summary; private set => summary = value; }
    }
}
