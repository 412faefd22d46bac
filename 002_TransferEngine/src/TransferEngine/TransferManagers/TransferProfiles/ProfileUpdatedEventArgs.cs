/*
 * Event data telling profile-update handlers which profile property changed; the value is fixed
 * when constructed.
 */
using System;

namespace TransferEngine.TransferManagers.TransferProfiles
{
    /// <summary>
    /// Event args for ProfileUpdatedEvent
    /// </summary>
    public class ProfileUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// The private setter means only the constructor can set this value.
        /// </summary>
        public UpdatedProfileProperty UpdatedProfileProperty { get; private set;}

        public ProfileUpdatedEventArgs(UpdatedProfileProperty updatedProfileProperty)
        {
            UpdatedProfileProperty = updatedProfileProperty;
        }
    }
}
