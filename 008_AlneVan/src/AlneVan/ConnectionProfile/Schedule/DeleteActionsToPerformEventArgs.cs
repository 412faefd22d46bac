/*
 * Event data that carries one read-write flag, which stays false until something sets it.
 */
namespace AlneVan.ConnectionProfile.Schedule
{
    using System;

    public class DeleteActionsToPerformEventArgs : EventArgs
    {
        // Fields
        private bool isAnyActionsToPerform;
    
        public DeleteActionsToPerformEventArgs()
        {
        }
    
        // Properties
        public bool IsAnyActionsToPerform
        {
            get { return isAnyActionsToPerform; }
            // The setter is public, so any handler given this instance can change the value that
            // later readers see.
            set { isAnyActionsToPerform = value; }
        }
    }
}
