/*
 * Runs the backup of the selected profiles on a background worker and reports its progress on this
 * page. OnPageShown builds the target file path, marks the page busy and starts the worker. The
 * worker's CreateBackup writes the file and records the outcome in backupSucceeded, which the
 * completion handler reads to show either the finished state with a folder link or the error
 * state. Worker code reaches labels and the progress bar only through helpers that marshal to the
 * UI thread with Invoke. Clicking the link checks network reachability, read access and file
 * existence before opening the file, and raises the validation-failed notification when another
 * location is needed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DSUtilities.CustomMessageBox;
using DSUtilities.IO;
using DSUtilities.Net;
using DSUtilities.Templates.Wizard;
using AfmDatabaseLayer;
using BackupWizard;

namespace BackupWizardPages
{
    /// <summary>
    ///     Provides a page for the Create Backup Wizard that indicates the backup creation progress.
    /// </summary>
    internal sealed class BackupProgressPage : Page
    {
        private readonly IPageNavigator pageNavigator;
        private readonly IBackupWizardData backupData;
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Total number of selected profiles, captured when the page is shown and reused by every
        /// count label.
        /// </summary>
        private int profilesCount;
        /// <summary>
        /// Written by CreateBackup on the worker thread and read by OnBackupCompleted and
        /// IncrementProgress; it stays false unless the writer reports success.
        /// </summary>
        private bool backupSucceeded;
        /// <summary>
        /// Full path of the backup file, built in OnPageShown before the worker starts and read by
        /// both the worker and the link handler.
        /// </summary>
        private string backupFilePath;
        /// <summary>
        /// Combined handler list maintained by AddValidationFailed and RemoveValidationFailed with
        /// compare-and-swap loops.
        /// </summary>
        private EventHandler<EventArgs> validationFailed;
        private IContainer components;
        private Label profilesCountLabel;
        private ProgressBar progressBar;
        private Label backupLocationLabel;
        private LinkLabel backupLocationLinkLabel;
        private Label statusLabel;
        private Label errorLabel;

        /// <inheritdoc />
        public override IPageNavigator PageNavigator
        {
            get { return pageNavigator; }
        }

        /// <summary>
        ///     Constructs an instance of this class using the specified dependency.
        /// </summary>
        /// <param name="pageNavigator">
        ///     Je predaná inštancia deliaca spoločné informácie o obsahu a stave spoločný pre všetky stránky wizarda.
        /// </param>
        public BackupProgressPage(IPageNavigator pageNavigator)
        {
            // The page creates its own data object, and GetPageData hands out this same instance
            // to the wizard.
            backupData = new BackupWizardData();
            InitializeComponent();
            this.pageNavigator = pageNavigator;
            // The worker is created after the controls exist because its handlers update them.
            InitializeBackgroundWorker();
        }

        private void InitializeBackgroundWorker()
        {
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += CreateBackup;
            backgroundWorker.RunWorkerCompleted += OnBackupCompleted;
            // Cancellation only sets CancellationPending; CreateBackup polls it before and after
            // the write.
            backgroundWorker.WorkerSupportsCancellation = true;
        }

        /// <inheritdoc />
        public override bool ValidatePage()
        {
            return true;
        }

        /// <inheritdoc />
        public override IPageData GetPageData()
        {
            return backupData;
        }

        /// <inheritdoc />
        protected override void OnPageShown()
        {
            // The page is marked busy before any work starts, so the wizard sees it as busy for
            // the whole backup.
            RaisePageStatusChangedEvent(PageStatus.Busy);
            backupFilePath = Path.Combine(
                backupData.BackupLocation,
                string.Format(
                    CultureInfo.InvariantCulture,
                    StringLookup.GetString(4624),
                    backupData.BackupFileName,
                    StringLookup.GetString(4104)));
            
            profilesCount = backupData.SelectedProfiles.Count;
            // Gives the bar an immediate jump before the worker runs; the final Increment(100)
            // clamps at the bar's maximum.
            progressBar.Increment(90);
            profilesCountLabel.Visible = true;
            profilesCountLabel.Text =
                string.Format(CultureInfo.InvariantCulture, UiText.ProfileCountFormat(), 1, profilesCount);

            // RunWorkerAsync throws InvalidOperationException if the worker is still busy, so the
            // page must not be shown again before the previous run completes.
            backgroundWorker.RunWorkerAsync();
        }

        private void ReleaseBackgroundWorker()
        {
            // Handlers are detached before cancelling so a late completion can't touch controls
            // that are being disposed.
            backgroundWorker.DoWork -= CreateBackup;
            backgroundWorker.RunWorkerCompleted -= OnBackupCompleted;

            backgroundWorker.CancelAsync();
            backgroundWorker.Dispose();

            backgroundWorker = null;
        }

        private void OnBackupLocationLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Each check shows its own message and stops the click on failure, so the file is
            // opened only when both pass.
            if (!IsBackupFolderAccessible())
            {
                return;
            }

            if (!BackupFileExists(backupFilePath))
            {
                return;
            }

            ShowBackupFileInExplorer(backupFilePath);
        }

        private bool IsBackupFolderAccessible()
        {
            IDirectoryValidator directoryValidator = IOFactory.Instance.CreateDirectoryValidator();
            NetworkUtilities networkUtilities = new NetworkUtilities();

            // Only network paths are checked for connectivity; local paths go straight to the
            // read-access check.
            if (directoryValidator.IsNetworkPath(backupLocationLinkLabel.Text) && !networkUtilities.IsNetworkAvailable)
            {
                // Yes asks the wizard, through the validation-failed notification, to let the user
                // choose another location; No opens the network connections window so the user can
                // reconnect.
                if (ShowNetworkUnavailableMessage() == CustomDialogResult.Yes)
                {
                    RaiseValidationFailed();
                }
                else
                {
                    networkUtilities.OpenNetworkConnectionsWindow();
                }

                return false;
            }

            // The check runs on the link's displayed text, which ShowBackupFolderPath built from
            // the backup location.
            string directoryPath = directoryValidator.GetReadAccessDeniedFolderPath(backupLocationLinkLabel.Text);

            // An empty result means no folder in the path denied read access; any other value is a
            // folder that is opened for the user.
            if (directoryPath == string.Empty)
            {
                return true;
            }

            OpenFolder(directoryPath);
            return false;
        }

        private static CustomDialogResult ShowNetworkUnavailableMessage()
        {
            CustomMessageBox messageBox = new CustomMessageBox
            {
                Title = UiText.NetworkUnavailableTitle(),
                Message = string.Format(
                    StringLookup.GetString(4640), UiText.NetworkUnavailableMessage(),
                    Environment.NewLine, UiText.ChooseOtherLocationQuestion(),
                    UiText.OpenNetworkConnectionsHint()),
                MessageBoxIcon = MessageBoxIcon.Asterisk,
                DialogButtons = CustomMessageBoxButtons.YesNo
            };

            return messageBox.ShowDialog();
        }

        private void RaiseValidationFailed()
        {
            EventHandler<EventArgs> handler = validationFailed;
            // Reading the field into a local first means a handler removed on another thread
            // between the null check and the call can't cause a null dereference.
            handler?.Invoke(this, EventArgs.Empty);
        }

        private static void OpenFolder(string directoryPath)
        {
            Process.Start(StringLookup.GetString(4674), directoryPath);
        }

        private bool BackupFileExists(string backupFilePath)
        {
            IFileValidator fileValidator = IOFactory.Instance.CreateFileValidator();

            if (fileValidator.FileExists(backupFilePath) == FileValidationResult.Success)
            {
                return true;
            }

            // A missing file is reported to the user and also raised as a validation failure, so
            // the wizard can return to location selection.
            OkMsgBox checkPathMessageBox = new OkMsgBox(
                UiText.BackupFileNotFoundText(),
                UiText.CheckBackupPathText(), MessageBoxIcon.Asterisk);

            checkPathMessageBox.ShowDialog();
            RaiseValidationFailed();

            return false;
        }

        private static void ShowBackupFileInExplorer(string backupFilePath)
        {
            Process.Start(StringLookup.GetString(4674), StringLookup.GetString(4704) + backupFilePath + StringLookup.GetString(4728));
        }

        private void OnBackupCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the thread that started the worker, so the controls can be updated directly
            // here.
            if (backupSucceeded)
            {
                ShowSuccess();

                // The chosen location is saved as the application's backup folder only after a
                // successful backup.
                ApplicationSettingsManager.Instance.ApplicationSettings.BackupFolderLocation
                                          = backupData.BackupLocation;

                RaisePageStatusChangedEvent(PageStatus.Success);
            }
            else
            {
                ShowFailure();
            }
        }

        private void ShowSuccess()
        {
            statusLabel.Text = UiText.BackupCompletedText();
            profilesCountLabel.Text =
                string.Format(
                    CultureInfo.InvariantCulture, UiText.ProfileCountFormat(), profilesCount,
                    profilesCount);

            backupLocationLabel.Visible = backupLocationLinkLabel.Visible = true;
            ShowBackupFolderPath();
        }

        private void ShowBackupFolderPath()
        {
            // Trailing backslashes are removed before the suffix is added, so "C:\Backups\" and
            // "C:\Backups" give the same link text.
            string backupFolderPath = backupData.BackupLocation.TrimEnd('\\');
            backupLocationLinkLabel.Text = backupFolderPath + StringLookup.GetString(4734);
        }

        private void ShowFailure()
        {
            // Called both from the worker thread and from the completion handler, so it marshals
            // itself to the UI thread when needed.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(ShowFailure));
                return;
            }

            // The status text includes the bar's current value, which shows how far the bar had
            // moved when the failure happened.
            statusLabel.Text = string.Format(
                CultureInfo.InvariantCulture, StringLookup.GetString(4740), progressBar.Value);

            // Switches the native progress bar to its error state so it is drawn in the error
            // colour instead of the normal fill.
            WinApi.SendMessage(
                progressBar.Handle, 0x410 /*PBM_SETSTATE*/, (IntPtr) 0x0002 /*PBST_ERROR*/,
                IntPtr.Zero);

            errorLabel.Visible = true;
            profilesCountLabel.Visible = false;
            RaisePageStatusChangedEvent(PageStatus.Error);
        }

        private void CreateBackup(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; the label update is marshalled to the UI thread inside
            // the helper.
            UpdateProfilesCountLabel();

            if (backgroundWorker.CancellationPending)
            {
                return;
            }

            // The path is compared by its first two characters with a looked-up prefix, and the
            // length guard keeps Substring from throwing on shorter paths. When that prefix
            // matches and the network is down, the write is skipped and backupSucceeded stays
            // false.
            if (backupFilePath.Length > 1 && backupFilePath.Substring(0, 2).Equals(StringLookup.GetString(4752)) &&
                !new NetworkUtilities().IsNetworkAvailable)
            {
                ShowFailure();
                return;
            }

            // Only the writer's return value decides success; the completion handler acts on this
            // flag, not on RunWorkerCompletedEventArgs.
            backupSucceeded = ProfileBackupWriter.WriteBackup(backupFilePath, backupData.SelectedProfiles);

            if (backgroundWorker.CancellationPending)
            {
                return;
            }

            // Fills the bar only when the write succeeded, because IncrementProgress checks
            // backupSucceeded.
            IncrementProgress(100);
        }

        private void UpdateProfilesCountLabel()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(UpdateProfilesCountLabel));
                return;
            }

            // Shows a halfway count during the write: with 5 profiles the first value is 2, and
            // with 1 profile integer division gives 0, which is shown as 1.
            int halfCount = profilesCount / 2;
            profilesCountLabel.Text =
                string.Format(
                    CultureInfo.InvariantCulture, UiText.ProfileCountFormat(),
                    halfCount == 0 ? 1 : halfCount, profilesCount);
        }

        private void IncrementProgress(int value)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => IncrementProgress(value)));
                return;
            }

            // A failed backup leaves the bar where it stopped, so ShowFailure reports that value.
            if (backupSucceeded)
            {
                progressBar.Increment(value);
            }
        }

        /// <summary>
        ///     Subscribes a handler that is notified when the backup location or the backup file can't be reached.
        /// </summary>
        public void AddValidationFailed(EventHandler<EventArgs> handler)
        {
            EventHandler<EventArgs> validationFailedHandler = validationFailed;
            EventHandler<EventArgs> previousValidationFailedHandler;

            do
            {
                previousValidationFailedHandler = validationFailedHandler;
                // Delegate.Combine returns a new list and leaves the old one unchanged; the swap
                // below succeeds only if no other thread changed the field in the meantime.
                EventHandler<EventArgs> newValidationFailedHandler = (EventHandler<EventArgs>) Delegate.Combine(previousValidationFailedHandler, handler);

                validationFailedHandler =
                    Interlocked.CompareExchange(ref validationFailed, newValidationFailedHandler, previousValidationFailedHandler);
            }
            while (validationFailedHandler != previousValidationFailedHandler);
        }

        /// <summary>
        ///     Unsubscribes a handler added by <see cref="AddValidationFailed" />.
        /// </summary>
        public void RemoveValidationFailed(EventHandler<EventArgs> handler)
        {
            EventHandler<EventArgs> validationFailedHandler = validationFailed;
            EventHandler<EventArgs> previousValidationFailedHandler;

            do
            {
                previousValidationFailedHandler = validationFailedHandler;
                // Removing a handler that was never added leaves the list unchanged, and removing
                // the last handler sets the field to null.
                EventHandler<EventArgs> newValidationFailedHandler = (EventHandler<EventArgs>) Delegate.Remove(previousValidationFailedHandler, handler);

                validationFailedHandler =
                    Interlocked.CompareExchange(ref validationFailed, newValidationFailedHandler, previousValidationFailedHandler);
            }
            while (validationFailedHandler != previousValidationFailedHandler);
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // The worker is released on the first dispose; it is null afterwards, and components
            // is disposed only when it is set.
            if (disposing && backgroundWorker != null)
            {
                ReleaseBackgroundWorker();
                components?.Dispose();
                components = null;
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BackupProgressPage));
            profilesCountLabel = new Label();
            progressBar = new ProgressBar();
            backupLocationLabel = new Label();
            backupLocationLinkLabel = new LinkLabel();
            statusLabel = new Label();
            errorLabel = new Label();
            SuspendLayout();

            resources.ApplyResources(profilesCountLabel, StringLookup.GetString(4760));
            profilesCountLabel.Name = StringLookup.GetString(4760);

            resources.ApplyResources(progressBar, StringLookup.GetString(4800));
            progressBar.MarqueeAnimationSpeed = 10;
            progressBar.Name = StringLookup.GetString(4800);
            progressBar.Style = ProgressBarStyle.Continuous;

            resources.ApplyResources(backupLocationLabel, StringLookup.GetString(4828));
            backupLocationLabel.Name = StringLookup.GetString(4828);

            backupLocationLinkLabel.ActiveLinkColor = SystemColors.HotTrack;
            resources.ApplyResources(backupLocationLinkLabel, StringLookup.GetString(4858));
            backupLocationLinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            backupLocationLinkLabel.LinkColor = SystemColors.HotTrack;
            backupLocationLinkLabel.Name = StringLookup.GetString(4858);
            backupLocationLinkLabel.TabStop = true;
            backupLocationLinkLabel.LinkClicked += OnBackupLocationLinkClicked;

            resources.ApplyResources(statusLabel, StringLookup.GetString(4894));
            statusLabel.Name = StringLookup.GetString(4894);

            resources.ApplyResources(errorLabel, StringLookup.GetString(4934));
            errorLabel.ForeColor = Color.Red;
            errorLabel.Name = StringLookup.GetString(4934);

            resources.ApplyResources(this, StringLookup.GetString(314));
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            Controls.Add(errorLabel);
            Controls.Add(statusLabel);
            Controls.Add(backupLocationLinkLabel);
            Controls.Add(backupLocationLabel);
            Controls.Add(progressBar);
            Controls.Add(profilesCountLabel);
            Name = StringLookup.GetString(4968);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
