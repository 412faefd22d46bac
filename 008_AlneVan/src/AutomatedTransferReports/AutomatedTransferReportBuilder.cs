/*
 * Fills a resource HTML template by repeated text substitution. BuildReport loads the template
 * into a field, and each Replace step swaps "{%KEY}" markers for localized labels, HTML-encoded
 * profile and connection details, run times and status, per-action counts and per-group sections.
 * The entries are copied once into an array field that the counting, group-test and filter helpers
 * all read, so that copy must happen before any step that looks at entries, including the
 * run-status text. Location and connection wording are chosen by the runtime type of each side's
 * client settings. The column-width value and the group sections are built by other classes from
 * the groups that have at least one entry.
 */
namespace AutomatedTransferReports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AlneVan.Properties;
    using AlneVan.StringResources;
    using AlneVan.TransferReport;
    using FtpTransferCore.ClientSettings;
    using FtpTransferCore.FtpComponentContract;
    using FtpTransferCore.FtpComponentContract.Enums;
    using TransferProfiles;

    /// <summary>
    /// Both fields are state for one BuildReport run. Each call restarts from the template and
    /// replaces the entry array, so one instance can build successive reports, but calls must not
    /// overlap.
    /// </summary>
    internal class AutomatedTransferReportBuilder
    {
        /// <summary>
        /// Working copy of the report. Every substitution produces a new string and reassigns it,
        /// and BuildReport returns the final value.
        /// </summary>
        private string htmlReport;
        /// <summary>
        /// Snapshot of the entries taken in BuildReport, so the many counts and filters read an
        /// array instead of enumerating the caller's sequence again.
        /// </summary>
        private ITransferReportEntry[] transferReportEntries;

        public string BuildReport(IAutomatedTransferProfile profile, IEnumerable<ITransferReportEntry> transferReportEntries)
        {
            // Starting from the template on each call discards any text left from an earlier
            // report.
            this.htmlReport = Resources.AlneVan_HDControls_TransferReport_AutomatedTransferReport_Template;

            this.ReplaceTitle();
            this.ReplaceHeaders();
            // Must come before ReplaceProfileInfo, whose run-status text checks whether any
            // entries exist. A null sequence throws ArgumentNullException here.
            this.transferReportEntries = transferReportEntries.ToArray();

            this.ReplaceProfileInfo(profile);
            this.ReplaceActionCounts();
            // Column width and group sections apply the same presence tests in the same group
            // order.
            this.ReplaceColumnWidth();
            this.ReplaceActionTypes();

            return this.htmlReport;
        }

        private void ReplaceTitle()
        {
            this.ReplacePlaceholder("REPORT_TITLE", Strings.AutomatedTransferReport);
        }

        private void ReplaceHeaders()
        {
            // headers
            this.ReplacePlaceholder("REPORT_PRINT_TOOLTIP", Strings.PrintThisPage);
            this.ReplacePlaceholder("REPORT_HEADER", Strings.AutomatedTransferReportForProfile);

            // section headers
            this.ReplacePlaceholder("OVERVIEW", Strings.Overview);
            this.ReplacePlaceholder("TRANSFER_AND_CONFLICT_ACTIONS", Strings.TransferAndConflictActions);
            this.ReplacePlaceholder("DELETE_AND_MOVE_ACTIONS", Strings.DeleteAndMoveActions);
            this.ReplacePlaceholder("RENAME_ACTIONS", Strings.RenameActions);
            this.ReplacePlaceholder("ERROR_ACTIONS", Strings.FailedActions);

            // overview labels
            this.ReplacePlaceholder("PROFILE_NAME_TEXT", Strings.ProfileName);
            this.ReplacePlaceholder("PROFILE_TYPE_TEXT", Strings.ProfileType);
            this.ReplacePlaceholder("RUN_STATUS_TEXT", Strings.RunStatus);

            // section column headers
            this.ReplacePlaceholder("THEAD_LOCATION", Strings.Location);
            this.ReplacePlaceholder("THEAD_PATH", Strings.Path);

            // actions
            this.ReplacePlaceholder("FILES_TRANSFERRED_TEXT", Strings.FilesTransferredWithoutConflicts);
            this.ReplacePlaceholder("FILES_OVERWRITTEN_TEXT", Strings.FilesOverwritten);
            // FILES_RENAMED_TEXT labels conflict renames and FILES_RENAMED_2_TEXT labels later
            // renames, matching RENAMED_CONFLICT_COUNT and RENAMED_COUNT below.
            this.ReplacePlaceholder("FILES_RENAMED_TEXT", Strings.FilesRenamedToResolveConflicts);
            this.ReplacePlaceholder("FILES_DELETED_TEXT", Strings.FilesDeleted);
            this.ReplacePlaceholder("FILES_MOVED_TEXT", Strings.FilesMoved);
            this.ReplacePlaceholder("FILES_RENAMED_2_TEXT", Strings.FilesRenamed);
            this.ReplacePlaceholder("FILES_SKIPPED_TEXT", Strings.FilesSkipped);
            this.ReplacePlaceholder("FILES_FAILED_TEXT", Strings.FilesFailed);
        }

        private void ReplaceProfileInfo(IAutomatedTransferProfile profile)
        {
#pragma warning disable CS0618
            // CS0618, the obsolete-member warning, is silenced only around this read of the
            // profile name.
            this.ReplacePlaceholder("PROFILE_NAME", System.Net.WebUtility.HtmlEncode(profile.Name));
#pragma warning restore CS0618
            this.ReplacePlaceholder("PROFILE_TYPE", Strings.AutomatedTransfer);

            var leftClientSettings = profile.LeftFileManagerSettings;
            var rightClientSettings = profile.RightFileManagerSettings;
            // Directories, names and hosts are HTML-encoded so characters such as < or & appear as
            // text rather than markup.
            this.ReplacePlaceholder("LEFT_DIRECTORY", System.Net.WebUtility.HtmlEncode(leftClientSettings.CurrentWorkingDirectory));
            this.ReplacePlaceholder("RIGHT_DIRECTORY", System.Net.WebUtility.HtmlEncode(rightClientSettings.CurrentWorkingDirectory));
            this.ReplacePlaceholder("LEFT_LOCATION", AutomatedTransferReportBuilder.GetLocationText(leftClientSettings));
            this.ReplacePlaceholder("RIGHT_LOCATION", AutomatedTransferReportBuilder.GetLocationText(rightClientSettings));
            this.ReplacePlaceholder("LEFT_CONNECTION_SETTINGS", AutomatedTransferReportBuilder.GetConnectionText(leftClientSettings));
            this.ReplacePlaceholder("RIGHT_CONNECTION_SETTINGS", AutomatedTransferReportBuilder.GetConnectionText(rightClientSettings));

            // RUN INFO
            this.ReplacePlaceholder("LAST_CHECKED_TIME", profile.TransferBeginTime.ToString(Strings.DateTimeFormat));
            this.ReplacePlaceholder("LAST_RAN_TIME", profile.LastConnectedDateTime.ToString(Strings.DateTimeFormat));
            this.ReplacePlaceholder("RUN_STATUS", this.GetRunStatusText(profile));
            // Only ErrorInterrupted gets the "red" class. Every other status fills the marker with
            // an empty string.
            this.ReplacePlaceholder("RUN_STATUS_CSS", profile.LastRunStatus == AutomatedTransferLastRunStatus.ErrorInterrupted ? "red" : string.Empty);
        }

        /// <summary>
        /// Chooses the wording by substring match against localized strings, and a status
        /// containing Strings.Completed wins even if it also contains StoppedManually. For example,
        /// a completed run with no entries reads CompletedNoFilesAvailableForTransfer, while one
        /// with entries reads CompletedAt followed by the last connected time.
        /// </summary>
        private string GetRunStatusText(IAutomatedTransferProfile profile)
        {
            string runStatus = profile.RunStatus;
            var lastRun = profile.LastConnectedDateTime.ToString(Strings.DateTimeFormat);
            if (runStatus.Contains(Strings.Completed))
            {
                if (!this.transferReportEntries.Any())
                {
                    return Strings.CompletedNoFilesAvailableForTransfer;
                }
                else
                {
                    return string.Format("{0} {1}", Strings.CompletedAt, lastRun);
                }
            }
            else if (runStatus.Contains(Strings.StoppedManually))
            {
                return string.Format("{0} {1}", Strings.StoppedManuallyAt, lastRun);
            }

            // Any other status is shown as stored, encoded because it is raw text.
            return System.Net.WebUtility.HtmlEncode(runStatus);
        }

        private void ReplacePlaceholder(string replaceKeyName, string replaceValue)
        {
            // Markers take the form {%KEY}, and the closing brace keeps {%PROFILE_NAME} from
            // matching inside {%PROFILE_NAME_TEXT}. Every occurrence is replaced, and a key
            // missing from the template leaves the report unchanged.
            this.htmlReport = this.htmlReport.Replace("{%" + replaceKeyName + "}", replaceValue);
        }

        private static string GetLocationText(IClientSettings clientSettings)
        {
            // Type tests run in order, and any settings that are not local, mobile or remote PC
            // fall through to the FTP server wording.
            if (clientSettings is LocalClientSettings)
            {
                return string.Format("{0} {1} {2}", Strings.On, Strings.ThisDevice, Strings.OrNetwork);
            }
            else if (clientSettings is MobileClientSettings)
            {
                return string.Format("{0} {1}", Strings.Device, Strings.Device1);
            }
            else if (clientSettings is RemotePcClientSettings)
            {
                return string.Format("{0} {1}", Strings.Remote, Strings.ThisDevice);
            }

            return string.Format("{0} {1}", Strings.FtpServer, Strings.Server2);
        }

        private static string GetConnectionText(IClientSettings clientSettings)
        {
            if (clientSettings is LocalClientSettings)
            {
                return string.Format("'{0}' {1}", Strings.ThisDevice, System.Net.WebUtility.HtmlEncode(clientSettings.ClientName));
            }
            else if (clientSettings is MobileClientSettings)
            {
                return AutomatedTransferReportBuilder.GetMobileConnectionText(clientSettings);
            }
            else if (clientSettings is RemotePcClientSettings)
            {
                return string.Format("{0} '{1}' {2}", Strings.Remote, Strings.ThisDevice, System.Net.WebUtility.HtmlEncode(clientSettings.ClientName));
            }

            // This fallback assumes FtpClientSettings: any other unmatched type makes
            // GetFtpConnectionText throw InvalidCastException on its cast.
            return AutomatedTransferReportBuilder.GetFtpConnectionText(clientSettings);
        }

        private static string GetMobileConnectionText(IClientSettings clientSettings)
        {
            // The cast succeeds because the only caller has already tested for
            // MobileClientSettings.
            var mobileClientSettings = (MobileClientSettings)clientSettings;
            return string.Format("{0} '{1}'", Strings.Device, System.Net.WebUtility.HtmlEncode(mobileClientSettings.ClientName));
        }

        private static string GetFtpConnectionText(IClientSettings clientSettings)
        {
            var ftpSettings = ((FtpClientSettings)clientSettings).FtpConnectionSettings;

            // Non-FTP protocols show their enum name in upper case. Plain FTP is shown as SSL/TLS
            // followed by the SslMode value in parentheses.
            var protocol = ftpSettings.Protocol != TransferProtocol.FTP ? ftpSettings.Protocol.ToString().ToUpper() : string.Format("{0} ({1})", "SSL/TLS", ftpSettings.SslMode);
            // Anonymous logins show only the protocol and the quoted host. Otherwise
            // Strings.HostInfo receives protocol, host and user name as arguments 0, 1 and 2.
            var hostString = !ftpSettings.UseAnonymousCredential ? string.Format(
                Strings.HostInfo,
                protocol,
                System.Net.WebUtility.HtmlEncode(ftpSettings.Host),
                System.Net.WebUtility.HtmlEncode(ftpSettings.UserName))
            : string.Format("{0} '{1}'", protocol, System.Net.WebUtility.HtmlEncode(ftpSettings.Host));

            return hostString;
        }

        private void ReplaceActionCounts()
        {
            // Each count is a separate pass over the entry array. Each is written with the
            // invariant culture so its digits are never localized.
            var transferredCount = this.CountByAction(TransferAction.Transferred);
            this.ReplacePlaceholder("TRANSFER_COUNT", transferredCount.ToString(System.Globalization.CultureInfo.InvariantCulture));

            var skippedCount = this.CountByAction(TransferAction.Skipped);
            this.ReplacePlaceholder("SKIPPED_COUNT", skippedCount.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // Renamed counts conflict renames. AfterTransferRenamed below is the separate count of
            // renames done after transfer.
            var renamedConflictCount = this.CountByAction(TransferAction.Renamed);
            this.ReplacePlaceholder("RENAMED_CONFLICT_COUNT", renamedConflictCount.ToString(System.Globalization.CultureInfo.InvariantCulture));

            var overwrittenConflictCount = this.CountOverwritten();
            this.ReplacePlaceholder("OVERWRITTEN_CONFLICT_COUNT", overwrittenConflictCount.ToString(System.Globalization.CultureInfo.InvariantCulture));

            var deletedCount = this.CountByAction(TransferAction.Deleted);
            this.ReplacePlaceholder("DELETED_COUNT", deletedCount.ToString(System.Globalization.CultureInfo.InvariantCulture));

            var movedCount = this.CountByAction(TransferAction.Moved);
            this.ReplacePlaceholder("MOVED_COUNT", movedCount.ToString(System.Globalization.CultureInfo.InvariantCulture));

            var renamedCount = this.CountByAction(TransferAction.AfterTransferRenamed);
            this.ReplacePlaceholder("RENAMED_COUNT", renamedCount.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // Two failure actions share one figure: 3 Failed entries and 1
            // AfterTransferRenameMoveOrDeleteFailed entry show as 4.
            var failedCount = this.CountByAction(TransferAction.Failed) + this.CountByAction(TransferAction.AfterTransferRenameMoveOrDeleteFailed);
            this.ReplacePlaceholder("FAILED_CONFLICT_COUNT", failedCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Four overwrite variants add up to one figure. For example, 2 Overwritten entries plus 1
        /// OverwrittenDateIsNewer entry give 3.
        /// </summary>
        private int CountOverwritten()
        {
            // overwrites can be for several reasons, so need to account for all reasons
            return this.CountByAction(TransferAction.Overwritten) +
                   this.CountByAction(TransferAction.OverwrittenDateSizeIsDifferent) +
                   this.CountByAction(TransferAction.OverwrittenDateIsNewer) +
                   this.CountByAction(TransferAction.OverwrittenSizeIsLarger);
        }

        private int CountByAction(TransferAction transferAction)
        {
            // Matches on the entry's Action. The group checks use the separate ActionGroup
            // property instead.
            return this.transferReportEntries.Count(entry => entry.Action == transferAction);
        }

        private void ReplaceColumnWidth()
        {
            // Lists only groups with at least one entry, in the fixed order Transfer, Conflict,
            // DeleteOrMove, Rename, Failed. If entries exist only in Transfer and Failed, the list
            // holds just those two.
            var groups = new List<ActionGroups>();
            if (this.HasTransferActions())
            {
                groups.Add(ActionGroups.Transfer);
            }

            if (this.HasConflictActions())
            {
                groups.Add(ActionGroups.Conflict);
            }

            if (this.HasDeleteOrMoveActions())
            {
                groups.Add(ActionGroups.DeleteOrMove);
            }

            if (this.HasRenameActions())
            {
                groups.Add(ActionGroups.Rename);
            }

            if (this.HasFailedActions())
            {
                groups.Add(ActionGroups.Failed);
            }

            var groupsColumnCount = new ReportLabels.ActionGroupLabelBuilder(groups);
            // The label builder's wOdb4oUajh result fills COLUMN_WIDTH.
            this.ReplacePlaceholder("COLUMN_WIDTH", groupsColumnCount.wOdb4oUajh());
        }

        private bool HasTransferActions()
        {
            var transferCount = this.CountByActionGroup(ActionGroups.Transfer);
            return transferCount > 0;
        }

        private int CountByActionGroup(ActionGroups actionGroup)
        {
            // Each presence test is a full pass over the array, and each group is tested twice per
            // report, once for the column width and once for the sections.
            return this.transferReportEntries.Count(entry => entry.ActionGroup == actionGroup);
        }

        private bool HasConflictActions()
        {
            var result = this.CountByActionGroup(ActionGroups.Conflict);
            return result > 0;
        }

        private bool HasDeleteOrMoveActions()
        {
            var result = this.CountByActionGroup(ActionGroups.DeleteOrMove);
            return result > 0;
        }

        private bool HasRenameActions()
        {
            var result = this.CountByActionGroup(ActionGroups.Rename);
            return result > 0;
        }

        private bool HasFailedActions()
        {
            var result = this.CountByActionGroup(ActionGroups.Failed);
            return result > 0;
        }

        private void ReplaceActionTypes()
        {
            // Appends one summary per nonempty group in the same order as ReplaceColumnWidth. With
            // no entries the string stays empty and the marker is simply removed.
            var actionTypes = string.Empty;

            if (this.HasTransferActions())
            {
                actionTypes += this.BuildActionGroupSummary(ActionGroups.Transfer);
            }

            if (this.HasConflictActions())
            {
                actionTypes += this.BuildActionGroupSummary(ActionGroups.Conflict);
            }

            if (this.HasDeleteOrMoveActions())
            {
                actionTypes += this.BuildActionGroupSummary(ActionGroups.DeleteOrMove);
            }

            if (this.HasRenameActions())
            {
                actionTypes += this.BuildActionGroupSummary(ActionGroups.Rename);
            }

            if (this.HasFailedActions())
            {
                actionTypes += this.BuildActionGroupSummary(ActionGroups.Failed);
            }

            this.ReplacePlaceholder("ACTION_TYPE_COUNT", actionTypes);
        }

        private string BuildActionGroupSummary(ActionGroups actionGroup)
        {
            // The filtered entries are materialized before being handed to the writer.
            var filteredEntries = this.FilterByActionGroup(actionGroup).ToArray();

            // The group's section text is whatever PyFbnQB8Fv returns for that group and its
            // entries.
            return new ReportSummaries.GroupSummaryWriter(actionGroup, filteredEntries).PyFbnQB8Fv();
        }

        private IEnumerable<ITransferReportEntry> FilterByActionGroup(ActionGroups actionGroup)
        {
            // A lazy filter over the snapshot array, so the caller's ToArray is what runs it.
            return this.transferReportEntries.Where(entry => entry.ActionGroup == actionGroup);
        }
    }
}
