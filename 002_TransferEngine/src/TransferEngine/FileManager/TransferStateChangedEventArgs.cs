/*
 * Event data type that adds no members to EventArgs, so handlers receive nothing extra.
 */
using System;

namespace TransferEngine.FileManager
{
    public class TransferStateChangedEventArgs : EventArgs
    {}
}
