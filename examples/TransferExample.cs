/*
 * Copies a folder tree with the parallel transfer manager and prints each request's outcome. A
 * single root request names the source folder by its parent and its name. The manager reports the
 * requests it creates for the folder's contents through DirectoryExpanded, and these are collected
 * so that every file and subfolder is listed afterwards. The exit code is 0 when every collected
 * request completed, 1 otherwise, and 2 when arguments are missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TransferEngine.TransferManagers;
using TransferEngine.TransferManagers.TransferProfiles;

namespace Examples
{
    /// <summary>
    /// Jobs 2 and 4: copies the folder tree SRC into the folder DST with a ParallelTransferManager,
    /// then prints each request's final state.
    /// </summary>
    internal static class TransferExample
    {
        public static int Run(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: Examples.exe transfer SRC DST");
                return 2;
            }
            // Trailing separators are trimmed so GetDirectoryName and GetFileName split the source
            // into parent and name: for /data/tree/ they give /data and tree, not /data/tree and
            // an empty name.
            string source = Path.GetFullPath(args[1]).TrimEnd(Path.DirectorySeparatorChar);
            string destination = Path.GetFullPath(args[2]);
            var profile = new TransferProfile("transfer",
                new FolderSettings { Path = Path.GetDirectoryName(source), Location = Location.Source, Type = FolderType.System },
                new FolderSettings { Path = destination, Location = Location.Destination, Type = FolderType.System });
            var root = new TransferRequest(ActionType.Transfer, TransferDirection.LeftToRight, FileTransferMode.Overwrite)
            {
                FileName = Path.GetFileName(source),
                IsFolder = true,
                SourceFolderPath = Path.GetDirectoryName(source),
                DestinationFolderPath = destination
            };
            var requests = new List<ITransferRequest> { root };
            using (IParallelTransferManager manager = TransferManagerFactory.Instance.CreateParallelTransferManager(profile))
            {
                // Additions to the list are locked, so expansions reported while the run goes on
                // cannot corrupt it.
                manager.DirectoryExpanded += (sender, e) => { lock (requests) requests.AddRange(e.TransferRequests); };
                manager.LogMessageArrived += (sender, e) => Console.Error.WriteLine(e.Message);
                manager.QueueTransferRequest(root);
                manager.StartTransfers();
                // Polls every 100 ms until the manager leaves Running; disposal then ends the
                // manager before the results are read.
                while (manager.CurrentState == TransferState.Running)
                {
                    Thread.Sleep(100);
                }
            }
            foreach (ITransferRequest request in requests)
            {
                Console.WriteLine("{0}\t{1}", request.TransferRequestState, Path.Combine(request.DestinationFolderPath, request.NewFileName));
            }
            return requests.TrueForAll(request => request.TransferRequestState == TransferRequestState.Completed) ? 0 : 1;
        }
    }
}
