/*
 * Tests the transfer engine on real temporary folders. It covers single requests processed by a
 * transfer manager, validation failures, same-side copies, the parallel manager's workers,
 * stopping and deleting, the local file manager, and connection checks with mocked file managers.
 * Each test instance creates a fresh folder under the temporary path, which Folder, Write and Read
 * address by relative path; Dispose deletes the whole tree. Request builds overwrite-mode
 * requests, and WaitUntil polls a condition every 20 ms and fails the test after 30 seconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using App.Resources;
using FileSystemUtilities;
using Moq;
using TransferEngine.FileManager;
using TransferEngine.FileManager.Settings;
using TransferEngine.TransferManagers;
using TransferEngine.TransferManagers.TransferProfiles;
using Xunit;
using Directory = System.IO.Directory;
using File = System.IO.File;
using Path = System.IO.Path;

namespace Tests
{
    public class TransferEngineTests : IDisposable
    {
        /// <summary>
        /// xunit creates a new instance for each test, so this initialiser gives every test its own
        /// root.
        /// </summary>
        private readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "te-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private string Folder(string relative)
        {
            return Directory.CreateDirectory(Path.Combine(root, relative)).FullName;
        }

        /// <summary>
        /// Creates any missing parent folders and returns the full path, which some tests reduce to
        /// a file name.
        /// </summary>
        private string Write(string relative, string text)
        {
            string path = Path.Combine(root, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        private string Read(string relative)
        {
            return File.ReadAllText(Path.Combine(root, relative));
        }

        /// <summary>
        /// The first folder setting is the left side and the second the right; neither sets
        /// Location.
        /// </summary>
        private static TransferProfile Profile(string source, string destination)
        {
            return new TransferProfile("p", new FolderSettings { Path = source, Type = FolderType.System },
                new FolderSettings { Path = destination, Type = FolderType.System });
        }

        private static TransferRequest Request(ActionType action, TransferDirection direction, string source, string name, string destination, bool isFolder = false)
        {
            return new TransferRequest(action, direction, FileTransferMode.Overwrite)
            {
                SourceFolderPath = source, FileName = name, DestinationFolderPath = destination, IsFolder = isFolder
            };
        }

        /// <summary>
        /// Polls every 20 ms and fails the test with "timed out" once 30 seconds have passed.
        /// </summary>
        private static void WaitUntil(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void ProcessTransferRequestCopiesThenMovesAFileAndAFolder()
        {
            string src = Folder("src"), dst = Folder("dst");
            Write("src/a.txt", "A");
            Write("src/f/b.txt", "B");
            ITransferManager manager = TransferManagerFactory.Instance.CreateTransferManager(Profile(src, dst));
            var children = new List<ITransferRequest>();
            // A folder request is not carried out in one step: the manager reports child requests
            // through DirectoryExpanded, and the test processes them itself.
            manager.DirectoryExpanded += (sender, e) => children.AddRange(e.TransferRequests);
            Action processChildren = () =>
            {
                // Iterates a snapshot of the list, so additions made while a child is processed
                // cannot break the loop.
                children.ToList().ForEach(child => Assert.True(manager.ProcessTransferRequest(child)));
                children.Clear();
            };

            TransferRequest copyFolder = Request(ActionType.Transfer, TransferDirection.LeftToRight, src, "f", dst, true);
            Assert.True(manager.ProcessTransferRequest(Request(ActionType.Transfer, TransferDirection.LeftToRight, src, "a.txt", dst)));
            Assert.True(manager.ProcessTransferRequest(copyFolder));
            processChildren();
            Assert.Equal(("A", "B", "A"), (Read("dst/a.txt"), Read("dst/f/b.txt"), Read("src/a.txt")));
            // Once its children are done, the folder request itself is marked Completed.
            Assert.Equal(TransferRequestState.Completed, copyFolder.TransferRequestState);

            TransferRequest moveFile = Request(ActionType.Move, TransferDirection.LeftToRight, src, "a.txt", dst);
            TransferRequest moveFolder = Request(ActionType.Move, TransferDirection.LeftToRight, src, "f", dst, true);
            // The source file is rewritten, so the moved file can be told apart from the earlier
            // copy.
            Write("src/a.txt", "A2");
            Assert.True(manager.ProcessTransferRequest(moveFile));
            // Moving a folder whose children have not been processed returns false; after
            // processChildren moves its contents, a second call succeeds and src ends up empty.
            Assert.False(manager.ProcessTransferRequest(moveFolder));
            processChildren();
            Assert.True(manager.ProcessTransferRequest(moveFolder));
            Assert.Equal((TransferRequestState.Completed, TransferRequestState.Completed), (moveFile.TransferRequestState, moveFolder.TransferRequestState));
            Assert.Equal(("A2", "B"), (Read("dst/a.txt"), Read("dst/f/b.txt")));
            Assert.Empty(Directory.GetFileSystemEntries(src));
        }

        [Fact]
        public void StopTransferDuringARequestLeavesTheManagerStopped()
        {
            string src = Folder("src"), dst = Folder("dst");
            Write("src/f/b.txt", "B");
            ITransferManager manager = TransferManagerFactory.Instance.CreateTransferManager(Profile(src, dst));
            // Stops the manager from inside the DirectoryExpanded handler, while the folder
            // request is still being processed.
            manager.DirectoryExpanded += (sender, e) => manager.StopTransfer();

            // The return value is ignored; only the manager's state afterwards is checked.
            manager.ProcessTransferRequest(Request(ActionType.Transfer, TransferDirection.LeftToRight, src, "f", dst, true));

            Assert.Equal(TransferManagerState.Stopped, manager.TransferManagerState);
        }

        [Fact]
        public void ASourceOnlyProfileRunsLeftSideRequests()
        {
            string src = Folder("src");
            Write("src/a.txt", "A");
            // A profile with a single folder setting has no right-side file manager.
            ITransferManager manager = TransferManagerFactory.Instance.CreateTransferManager(new TransferProfile("p", new FolderSettings { Path = src, Type = FolderType.System }));

            Assert.Null(manager.RightFileManager);
            Assert.True(manager.OpenConnectionsSync());
            // A Left request with the same source and destination folder copies within that side,
            // so the folder then holds a.txt and one copy.
            Assert.True(manager.ProcessTransferRequest(Request(ActionType.Transfer, TransferDirection.Left, src, "a.txt", src)));
            Assert.Equal(2, Directory.GetFiles(src).Length);
        }

        [Fact]
        public void AnFtpsCertificateIsRejectedUntilTheUserAcceptsIt()
        {
            // The factory mock returns the FTPS mock, and the profile hands that factory to the
            // manager, so events raised on the mock reach the manager's handler without a server.
            var ftps = new Mock<IFtpFileManager>();
            var factory = new Mock<IFileManagerFactory>();
            factory.Setup(f => f.CreateFtpsFileManager()).Returns(ftps.Object);
            var source = new FolderSettings { Path = "/", Type = FolderType.Ftp, FtpSettings = new FtpConnectionSettings("host", 990, "u", "pw") { Protocol = TransferProtocol.Ftps } };
            ITransferManager manager = TransferManagerFactory.Instance.CreateTransferManager(new TransferProfile("p", source, new FolderSettings { Path = Folder("dst"), Type = FolderType.System }) { FileManagerFactory = factory.Object });
            var untrusted = new SslAuthenticationEventArgs();
            var accepted = new SslAuthenticationEventArgs();

            // The first certificate request arrives before the user has validated anything and is
            // cancelled; once IsCertificateValidatedByUser is set, the second passes.
            ftps.Raise(m => m.ServerCertificateAuthenticationRequested += null, untrusted);
            manager.IsCertificateValidatedByUser = true;
            ftps.Raise(m => m.ServerCertificateAuthenticationRequested += null, accepted);

            Assert.Equal((true, false), (untrusted.Cancel, accepted.Cancel));
        }

        [Fact]
        public void AFileMoveThroughOneSharedFileManagerKeepsTheNewCopy()
        {
            string src = Folder("src"), dst = Folder("dst");
            Write("src/a.txt", "A");
            // Builds the manager from one local file manager for both sides; the move must keep
            // the new copy while it removes the source.
            ITransferManager manager = TransferManagerFactory.CreateTransferManager(Profile(src, dst), FileManagerFactory.Instance.CreateLocalFileManager());

            Assert.True(manager.ProcessTransferRequest(Request(ActionType.Move, TransferDirection.LeftToRight, src, "a.txt", dst)));
            Assert.Equal("A", Read("dst/a.txt"));
            Assert.False(File.Exists(Path.Combine(src, "a.txt")));
        }

        [Fact]
        public void ValidatorRejectsSameFolderFolderIntoItselfMissingSourceAndTooLongPath()
        {
            // A 240-character file name under src makes the full path too long for the validator.
            string src = Folder("src"), dst = Folder("dst"), longName = new string('n', 240);
            Write("src/a.txt", "A");
            Write("src/" + longName, "L");
            Folder("src/f/sub");
            ITransferManager manager = TransferManagerFactory.Instance.CreateTransferManager(Profile(src, dst));
            var logged = new List<string>();
            manager.LogMessageArrived += (sender, e) => logged.Add(e.Message);
            // Each case pairs a request with the text expected as its error message and as the
            // latest log message: the same source and destination folder, a folder copied into its
            // own subfolder, a missing source file, and a path that is too long.
            var cases = new[]
            {
                (Request(ActionType.Transfer, TransferDirection.LeftToRight, src, "a.txt", src), LocalizedStrings.LocalizedText083()),
                (Request(ActionType.Transfer, TransferDirection.LeftToRight, src, "f", Path.Combine(src, "f", "sub"), true), LocalizedStrings.LocalizedText083()),
                (Request(ActionType.Transfer, TransferDirection.LeftToRight, src, "missing.txt", dst), LocalizedStrings.LocalizedText078()),
                (Request(ActionType.Transfer, TransferDirection.LeftToRight, src, longName, dst), LocalizedStrings.LocalizedText077())
            };

            foreach (var (request, message) in cases)
            {
                Assert.False(manager.ProcessTransferRequest(request));
                // A rejected request is marked Failed, and its message is also logged.
                Assert.Equal((TransferRequestState.Failed, message, message), (request.TransferRequestState, request.ErrorMessage, logged.Last()));
            }
            // A sibling whose name begins with the folder's name is no subfolder of it.
            Assert.True(manager.ProcessTransferRequest(Request(ActionType.Transfer, TransferDirection.LeftToRight, src, "f", Folder("src/fg"), true)));
            // The folder was copied into the sibling src/fg, and none of the cases wrote anything
            // to dst.
            Assert.True(Directory.Exists(Path.Combine(src, "fg", "f")));
            Assert.Empty(Directory.GetFileSystemEntries(dst));
        }

        [Fact]
        public void SameSideCopyIntoTheSameFolderGetsAFreeCopyName()
        {
            string src = Folder("src");
            Write("src/a.txt", "A");
            // With a - Copy (1).txt taken, the copy gets the next free number, 2, and the taken
            // file keeps its text.
            Write("src/a - Copy (1).txt", "taken");
            Folder("src/f");
            ITransferManager manager = TransferManagerFactory.Instance.CreateTransferManager(Profile(src, Folder("dst")));
            TransferRequest file = Request(ActionType.Transfer, TransferDirection.Left, src, "a.txt", src);
            TransferRequest folder = Request(ActionType.Transfer, TransferDirection.Left, src, "f", src, true);

            Assert.True(manager.ProcessTransferRequest(file));
            Assert.True(manager.ProcessTransferRequest(folder));

            Assert.Equal(("a - Copy (2).txt", "A", "taken"), (file.NewFileName, Read("src/a - Copy (2).txt"), Read("src/a - Copy (1).txt")));
            // A folder's first copy gets the " - Copy" suffix with no number.
            Assert.True(Directory.Exists(Path.Combine(src, "f - Copy")));
            // Copying f into f - Copy is allowed, because that folder is a sibling of f and not a
            // subfolder of it.
            Assert.True(manager.ProcessTransferRequest(Request(ActionType.Transfer, TransferDirection.Left, src, "f", Path.Combine(src, "f - Copy"), true)));
            Assert.True(Directory.Exists(Path.Combine(src, "f - Copy", "f")));
        }

        [Fact]
        public void ParallelManagerMovesAFolderTreeWithSeveralWorkers()
        {
            string src = Folder("src"), dst = Folder("dst");
            // Six files at the top and one two levels down make seven files in all.
            for (int i = 0; i < 6; i++)
            {
                Write("src/tree/" + i + ".txt", "file " + i);
            }
            Write("src/tree/sub/deep/x.txt", "x");
            TransferRequest tree = Request(ActionType.Move, TransferDirection.LeftToRight, src, "tree", dst, true);

            using (IParallelTransferManager manager = TransferManagerFactory.Instance.CreateParallelTransferManager(Profile(src, dst), 3))
            {
                // Only the root folder is queued, with Overwrite and Merge; the manager expands
                // the tree itself.
                manager.QueueTransferRequest(new[] { tree }, FileTransferMode.Overwrite, FolderTransferMode.Merge);
                manager.StartTransfers();
                // The last worker may switch to Idle while another still deletes the moved folder.
                WaitUntil(() => manager.CurrentState != TransferState.Running && tree.TransferRequestState == TransferRequestState.Completed);
                // Once the manager has left Running and the tree is Completed, its state must be
                // Idle and not Stopped.
                Assert.Equal(TransferState.Idle, manager.CurrentState);
            }

            Assert.Equal(TransferRequestState.Completed, tree.TransferRequestState);
            // The move removes the whole source tree, leaving src empty.
            Assert.Empty(Directory.GetFileSystemEntries(src));
            Assert.Equal(7, Directory.GetFiles(Path.Combine(dst, "tree"), "*", SearchOption.AllDirectories).Length);
            Assert.Equal(("file 5", "x"), (Read("dst/tree/5.txt"), Read("dst/tree/sub/deep/x.txt")));
        }

        [Fact]
        public void ParallelManagerKeepsAMovedFolderWhoseFileFailed()
        {
            string src = Folder("src"), dst = Folder("dst");
            Write("src/tree/a.txt", "A");
            Write("src/tree/b.txt", "B");
            // A folder at dst/tree/b.txt stands where that file would go, so b.txt fails while
            // a.txt moves.
            Folder("dst/tree/b.txt");
            TransferRequest tree = Request(ActionType.Move, TransferDirection.LeftToRight, src, "tree", dst, true);

            using (IParallelTransferManager manager = TransferManagerFactory.Instance.CreateParallelTransferManager(Profile(src, dst), 1))
            {
                manager.QueueTransferRequest(new[] { tree }, FileTransferMode.Overwrite, FolderTransferMode.Merge);
                manager.StartTransfers();
                WaitUntil(() => manager.CurrentState != TransferState.Running);
            }

            // Because one file failed, the folder request is not Completed, and the source tree
            // keeps b.txt.
            Assert.NotEqual(TransferRequestState.Completed, tree.TransferRequestState);
            Assert.Equal(("A", "B"), (Read("dst/tree/a.txt"), Read("src/tree/b.txt")));
            Assert.False(File.Exists(Path.Combine(src, "tree", "a.txt")));
        }

        [Fact]
        public void StopTransfersEndsARunAndRaisesTheStateEvents()
        {
            string src = Folder("src"), dst = Folder("dst");
            // Fifty one-file copy requests, so a stop right after the start leaves some of them
            // undone.
            var requests = Enumerable.Range(0, 50).Select(i => Request(ActionType.Transfer, TransferDirection.LeftToRight, src, Path.GetFileName(Write("src/" + i + ".txt", "x")), dst)).ToList();
            var states = new List<TransferState>();
            int refreshes = 0;

            using (IParallelTransferManager manager = TransferManagerFactory.Instance.CreateParallelTransferManager(Profile(src, dst), 2))
            {
                // Records every CurrentState change in the order it is raised.
                manager.PropertyChanged += (sender, e) => { if (e.PropertyName == "CurrentState") states.Add(manager.CurrentState); };
                manager.RefreshSide += (sender, e) => refreshes++;
                manager.QueueTransferRequest(requests, FileTransferMode.Overwrite, FolderTransferMode.Merge);
                manager.StartTransfers();
                // A stop right after the start must give Running, Stopping and Stopped, a single
                // RefreshSide, and fewer copied files than requests.
                manager.StopTransfers();
            }

            Assert.Equal(new List<TransferState> { TransferState.Running, TransferState.Stopping, TransferState.Stopped }, states);
            Assert.Equal(1, refreshes);
            Assert.True(Directory.GetFiles(dst).Length < requests.Count);
        }

        [Fact]
        public void ProcessDeleteRequestsDeletesAFileAFolderTreeAndRecyclesItems()
        {
            // Points XDG_DATA_HOME into root, so the trash lands at data/Trash and the recycled
            // items can be read there.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "data"));
            string src = Folder("src");
            Write("src/a.txt", "A");
            Write("src/tree/sub/b.txt", "B");
            Write("src/bin.txt", "R");
            Write("src/bindir/c.txt", "C");
            var done = new ManualResetEventSlim();

            using (IParallelTransferManager manager = TransferManagerFactory.Instance.CreateParallelTransferManager(Profile(src, Folder("dst")), 1))
            {
                // The test treats RefreshSide as the end of the deletes and waits up to 30 seconds
                // for it.
                manager.RefreshSide += (sender, e) => done.Set();
                manager.ProcessDeleteRequests(new[]
                {
                    Request(ActionType.Delete, TransferDirection.Left, src, "a.txt", null),
                    Request(ActionType.Delete, TransferDirection.Left, src, "tree", null, true),
                    Request(ActionType.DeleteToRecycleBin, TransferDirection.Left, src, "bin.txt", null),
                    Request(ActionType.DeleteToRecycleBin, TransferDirection.Left, src, "bindir", null, true)
                });
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            }

            Assert.Empty(Directory.GetFileSystemEntries(src));
            // Recycled items keep their content under Trash/files, and a recycled folder keeps its
            // tree.
            Assert.Equal(("R", "C"), (Read("data/Trash/files/bin.txt"), Read("data/Trash/files/bindir/c.txt")));
        }

        [Fact]
        public void LocalFileManagerCreatesRenamesListsDeletesAndCopiesInAFileWithProgress()
        {
            string work = Folder("work"), source = Write("in/a.txt", "hello");
            using (IFileManager manager = FileManagerFactory.Instance.CreateLocalFileManager())
            {
                var progress = new List<TransferProgressChangedEventArgs>();
                manager.TransferProgressChanged += (sender, e) => { lock (progress) progress.Add(e); };
                // Relative names in the calls that follow are resolved against work.
                manager.ChangeCurrentWorkingDirectory(work);

                Assert.True(manager.CreateDirectory("new", false));
                Assert.True(manager.Rename("new", "renamed", true));
                manager.UploadFile(source, "", 0);
                Assert.False(manager.IsErrorOccurred);
                // The listing puts the folder before the file, even though a.txt sorts first by
                // name.
                Assert.Equal(new[] { "renamed", "a.txt" }, manager.GetDirectoryListing(ListingType.ShowFoldersAndFiles).Select(item => item.Name));
                Assert.Equal("hello", Read("work/a.txt"));
                Assert.True(manager.DeleteDirectory("renamed", DeleteMode.NonRecursive));
                Assert.True(manager.DeleteFile("a.txt", false));
                Assert.Empty(Directory.GetFileSystemEntries(work));

                // Progress is collected under a lock and waited for, so the test waits for exactly
                // one event; for the 5-byte file it shows 5 of 5 bytes and 100 percent.
                WaitUntil(() => { lock (progress) return progress.Count == 1; });
                Assert.Equal((5L, 5L, 100d), (progress[0].FileSize, progress[0].BytesTransferred, progress[0].ProgressPercent));

                // A transfer into a missing folder copies nothing into the current one.
                Assert.False(manager.TransferFile(TransferFileAction.Copy, new TransferFileDetails(Path.GetDirectoryName(source), Path.Combine(root, "missing"), "a.txt")));
                Assert.Empty(Directory.GetFileSystemEntries(work));
            }
        }

        [Fact]
        public void AbortStopsACopyInProgress()
        {
            string source = Path.Combine(Folder("in"), "big.bin"), work = Folder("work");
            using (FileStream stream = File.Create(source))
            {
                // 64 << 20 is 67,108,864 bytes, so the copy runs long enough for its first
                // progress event to abort it.
                stream.SetLength(64 << 20);
            }
            using (IFileManager manager = FileManagerFactory.Instance.CreateLocalFileManager())
            {
                manager.ChangeCurrentWorkingDirectory(work);
                // The first progress event aborts the upload while it is still copying.
                manager.TransferProgressChanged += (sender, e) => manager.Abort();

                manager.UploadFile(source, "", 0);

                // An abort counts as an error with the PinhTUASrq message, and the target file
                // stays shorter than the source.
                Assert.Equal((true, LocalizedStrings.PinhTUASrq()), (manager.IsErrorOccurred, manager.PreviousErrorMessage));
                Assert.True(new FileInfo(Path.Combine(work, "big.bin")).Length < 64 << 20);
            }
        }

        [Fact]
        public void ConnectionValidatorLogsAMissingLocalFolder()
        {
            string src = Folder("src"), missing = Path.Combine(root, "missing");
            var local = new Mock<ILocalFileManager>();
            local.Setup(manager => manager.FileManagerName).Returns("local");
            // The mock reports a folder as reachable when it exists on disk.
            local.Setup(manager => manager.CanConnectTo(It.IsAny<string>())).Returns<string>(Directory.Exists);
            var validator = new ConnectionValidator(Profile(src, missing));
            var logs = new List<LogArrivedEventArgs>();
            validator.LogMessageArrived += (sender, e) => logs.Add(e);

            // The destination folder does not exist, so the check fails and logs one error that
            // names the folder and has the mock's name as its source.
            Assert.False(validator.IsConnected(Request(ActionType.Transfer, TransferDirection.LeftToRight, src, "a.txt", missing), local.Object, local.Object));

            LogArrivedEventArgs log = Assert.Single(logs);
            Assert.Equal((LogMessageType.Error, "local"), (log.LogType, log.ErrorSource));
            Assert.Contains(missing, log.Message);
        }

        [Fact]
        public void ConnectionValidatorChecksTheOtherSideBehindAReachableFtpSide()
        {
            string src = Folder("src"), missing = Path.Combine(root, "missing");
            var ftp = new Mock<IFtpFileManager>();
            // The FTP side reports an open connection, so the result depends on the local side.
            ftp.Setup(manager => manager.IsConnectionOpen()).Returns(true);
            var local = new Mock<ILocalFileManager>();
            local.Setup(manager => manager.CanConnectTo(It.IsAny<string>())).Returns<string>(Directory.Exists);
            var validator = new ConnectionValidator(Profile(src, missing));

            // With the FTP side reachable, a missing local destination fails in both cases: on the
            // right side, and on the left with RightToLeft and the managers swapped.
            Assert.False(validator.IsConnected(Request(ActionType.Transfer, TransferDirection.LeftToRight, "/remote", "a.txt", missing), ftp.Object, local.Object));
            Assert.False(validator.IsConnected(Request(ActionType.Transfer, TransferDirection.RightToLeft, "/remote", "a.txt", missing), local.Object, ftp.Object));
            Assert.True(validator.IsConnected(Request(ActionType.Transfer, TransferDirection.LeftToRight, "/remote", "a.txt", src), ftp.Object, local.Object));
            // A Left request on the reachable FTP side also passes with /other as its destination.
            Assert.True(validator.IsConnected(Request(ActionType.Transfer, TransferDirection.Left, "/remote", "a.txt", "/other"), ftp.Object, local.Object));
        }
    }
}
