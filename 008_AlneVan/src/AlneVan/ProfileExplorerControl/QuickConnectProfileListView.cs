/*
 * Shows quick-connect profiles in a list and builds a right-click menu for them, and also defines
 * rename event data and a list item whose font reflects automated-transfer setup. When the control
 * is initialized it creates a private menu subclass, keeps it in a field and subscribes each
 * item's Click to a handler that hands off to an inherited profile action or raises an event. The
 * visibility property, the enable toggles and the finalizer all go through that same menu field;
 * the visibility and the info toggle wait for it, and the menu takes the visibility when it is
 * made. The transfer item stores a tri-state flag and turns only a false value into italic text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AlneVan.ProfileExplorerControl;
using AlneVan.StringResources;

namespace AlneVan.ProfileExplorerControl
{
    public class QuickConnectProfileListView : ProfileListView
    {
        /// <summary>
        /// Raised from the menu with the Guid of the current SelectedItem, so a handler gets the
        /// one focused profile even when several rows are selected.
        /// </summary>
        public event EventHandler<ProfileInfoEventArgs> AddAutomatedTransferRulesRequested;

        /// <summary>
        /// Passes through the inherited multi-selection list, unlike the single-item Guid used by
        /// the transfer-rules event.
        /// </summary>
        public System.Collections.IList SelectedQuickConnectionProfiles => ListViewSelectedItems;

        #region Binding Properties

        /// <summary>
        /// Defaults to Visible.
        /// </summary>
        public static readonly DependencyProperty
            AddAutoTransferRuleCmnuVisibilityProperty = DependencyProperty
                .Register(nameof(AddAutoTransferRuleCmnuVisibility), typeof(Visibility), typeof(QuickConnectProfileListView), new PropertyMetadata(Visibility.Visible));

        public Visibility AddAutoTransferRuleCmnuVisibility
        {
            get { return (Visibility)GetValue(AddAutoTransferRuleCmnuVisibilityProperty); }
            set { SetValue(AddAutoTransferRuleCmnuVisibilityProperty, value); }
        }

        /// <summary>
        /// Write-only; a value set before the menu exists is dropped, and it is not stored for
        /// later.
        /// </summary>
        public bool IsProfileInfoCmnuEnabled
        {
            set { if (contextMenu?.ProfileInformationMenuItem != null) { contextMenu.ProfileInformationMenuItem.IsEnabled = value;} }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Changes to the property reach the menu item through this override once the menu exists;
        /// a value set earlier is taken when OnInitialized creates the menu.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            /* Re-Bind AddAutoTransferRuleCmnu */
            if (e.Property.Name.Equals(nameof(this.AddAutoTransferRuleCmnuVisibility)) && contextMenu != null)
                contextMenu.AddAutomatedTransferRulesMenuItem.Visibility = (Visibility)e.NewValue;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Creating the menu here, not in a constructor, is what makes the menu field usable by
            // every member that touches it afterwards.
            this.ListViewContexMenu = CreateContextMenu();
            contextMenu.AddAutomatedTransferRulesMenuItem.Visibility = AddAutoTransferRuleCmnuVisibility;
        }

        /// <summary>
        /// The delete item is not touched, so it keeps whatever enabled state it already has.
        /// </summary>
        public void DisableContextMenu()
        {
            contextMenu.OpenFileManagerMenuItem.IsEnabled = false;
            contextMenu.EditProfileMenuItem.IsEnabled = false;
            contextMenu.DuplicateProfileMenuItem.IsEnabled = false;
            contextMenu.RenameProfileMenuItem.IsEnabled = false;
            contextMenu.AddAutomatedTransferRulesMenuItem.IsEnabled = false;
            contextMenu.ProfileInformationMenuItem.IsEnabled = false;
        }

        /// <summary>
        /// The delete item is not touched here either, which keeps the pair symmetric.
        /// </summary>
        public void EnableContextMenu()
        {
            contextMenu.OpenFileManagerMenuItem.IsEnabled = true;
            contextMenu.EditProfileMenuItem.IsEnabled = true;
            contextMenu.DuplicateProfileMenuItem.IsEnabled = true;
            contextMenu.RenameProfileMenuItem.IsEnabled = true;
            contextMenu.AddAutomatedTransferRulesMenuItem.IsEnabled = true;
            contextMenu.ProfileInformationMenuItem.IsEnabled = true;
        }
        #endregion

        #region Context Menu
        /// <summary>
        /// Set once per control by CreateContextMenu; null until initialization.
        /// </summary>
        ProfileContextMenu contextMenu;
        /// <summary>
        /// Subscribes the handlers before returning, so the menu already responds to clicks when it
        /// is assigned to the list view.
        /// </summary>
        private ContextMenu CreateContextMenu()
        {
            contextMenu = new ProfileContextMenu();

            BindContextMenuItemEvents();
            return contextMenu;
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnbindContextMenuItemEvents; adding an
        /// item means editing both lists.
        /// </summary>
        private void BindContextMenuItemEvents()
        {
            contextMenu.OpenFileManagerMenuItem.Click += MenuFileManager;
            contextMenu.EditProfileMenuItem.Click += MenuEditProfile;
            contextMenu.DeleteProfileMenuItem.Click += MenuDeleteProfile;
            contextMenu.DuplicateProfileMenuItem.Click += MenuDuplicateProfile;
            contextMenu.RenameProfileMenuItem.Click += MenuRenameProfile;
            contextMenu.AddAutomatedTransferRulesMenuItem.Click += MenuAddAutoTransferRules_Click;
            contextMenu.ProfileInformationMenuItem.Click += MenuShowProfileInformation;
        }

        private void UnbindContextMenuItemEvents()
        {
            // The finalizer can run for a control that was never initialized, when no menu exists.
            if (contextMenu == null)
                return;

            contextMenu.OpenFileManagerMenuItem.Click -= MenuFileManager;
            contextMenu.EditProfileMenuItem.Click -= MenuEditProfile;
            contextMenu.DeleteProfileMenuItem.Click -= MenuDeleteProfile;
            contextMenu.DuplicateProfileMenuItem.Click -= MenuDuplicateProfile;
            contextMenu.RenameProfileMenuItem.Click -= MenuRenameProfile;
            contextMenu.AddAutomatedTransferRulesMenuItem.Click -= MenuAddAutoTransferRules_Click;
            contextMenu.ProfileInformationMenuItem.Click -= MenuShowProfileInformation;
        }

        private void MenuFileManager(object sender, RoutedEventArgs e)
        {
            OpenFileManager();
        }

        private void MenuEditProfile(object sender, RoutedEventArgs e)
        {
            EditProfile();
        }

        private void MenuDeleteProfile(object sender, RoutedEventArgs e)
        {
            DeleteProfile();
        }

        private void MenuDuplicateProfile(object sender, RoutedEventArgs e)
        {
            DuplicateProfile();
        }

        private void MenuRenameProfile(object sender, RoutedEventArgs e)
        {
            Rename();
        }

        private void MenuShowProfileInformation(object sender, RoutedEventArgs e)
        {
            ShowProfileInformation();
        }

        /// <summary>
        /// Lets other code in the assembly start the same rename that the menu's rename item
        /// starts.
        /// </summary>
        internal void BeginRename()
        {
            Rename();
        }

        private void MenuAddAutoTransferRules_Click(object sender, RoutedEventArgs e)
        {
            OnAddAutomatedTransferRulesRequested();
        }

        private void OnAddAutomatedTransferRulesRequested()
        {
            AddAutomatedTransferRulesRequested?.Invoke(sender: this, e: new ProfileInfoEventArgs(SelectedItem.Guid));
        }

        /// <summary>
        /// Removes the menu subscriptions on the control's own thread, as the finalizer thread may
        /// not touch the menu; it returns at once if no menu was created.
        /// </summary>
        ~QuickConnectProfileListView()
        {
            Dispatcher.BeginInvoke(new Action(UnbindContextMenuItemEvents));
        }

        /// <summary>
        /// Owns the seven menu items as fields so the outer control can enable, hide and subscribe
        /// them one by one.
        /// </summary>
        private class ProfileContextMenu : ProfileExplorerContextMenu
        {
            internal MenuItem OpenFileManagerMenuItem;
            internal MenuItem EditProfileMenuItem;
            internal MenuItem DeleteProfileMenuItem;
            internal MenuItem DuplicateProfileMenuItem;
            internal MenuItem RenameProfileMenuItem;
            internal MenuItem AddAutomatedTransferRulesMenuItem;
            internal MenuItem ProfileInformationMenuItem;

            internal ProfileContextMenu()
            {
                // The items must be created first; adding them first would put null entries into
                // Items.
                CreateMenuItems();
                AddMenuItems();
            }

            private void CreateMenuItems()
            {
                OpenFileManagerMenuItem = CreateMenuItem(Strings.OpenFileManager);
                EditProfileMenuItem = CreateMenuItem(Strings.EditProfile);
                DeleteProfileMenuItem = CreateMenuItem(Strings.DeleteProfile);
                // Only the delete item shows a shortcut label, read from a numbered resource
                // string.
                DeleteProfileMenuItem.InputGestureText = ResourceStringFormatter.GetString(19714);
                DuplicateProfileMenuItem = CreateMenuItem(Strings.DuplicateProfile);
                RenameProfileMenuItem = CreateMenuItem(Strings.RenameProfile);
                AddAutomatedTransferRulesMenuItem = CreateMenuItem(Strings.AddAutomatedTransferRules);
                ProfileInformationMenuItem = CreateMenuItem(Strings.ProfileInformation2);
            }

            /// <summary>
            /// Groups the items as open, separator, the four edit actions, separator, then transfer
            /// rules and profile information.
            /// </summary>
            private void AddMenuItems()
            {
                Items.Add(OpenFileManagerMenuItem);
                Items.Add(CreateSeparator());
                Items.Add(EditProfileMenuItem);
                Items.Add(DeleteProfileMenuItem);
                Items.Add(DuplicateProfileMenuItem);
                Items.Add(RenameProfileMenuItem);
                Items.Add(CreateSeparator());
                Items.Add(AddAutomatedTransferRulesMenuItem);
                Items.Add(ProfileInformationMenuItem);
            }
        }
        #endregion
    }

    /// <summary>
    /// Both names are set only by the constructor and cannot change afterwards.
    /// </summary>
    public class RenamedProfileRequestedEventArgs : EventArgs
    {

        #region Properties

        public string NewName { get; private set; }

        public string OldName { get; private set; }
        #endregion
        #region Constructor

        /// <summary>
        /// The new name comes first and the old name second, so swapping the arguments swaps the
        /// meaning.
        /// </summary>
        public RenamedProfileRequestedEventArgs(string newName, string oldName)
        {
            NewName = newName;
            OldName = oldName;
        }

        #endregion
    }
}

namespace AutomatedTransferItems
{
    /// <summary>
    /// Holds a tri-state setup flag: null means unknown, true means configured, false means not
    /// configured.
    /// </summary>
    internal class AutomatedTransferListViewItem : ListViewItemEx
    {
        /// <summary>
        /// Returns the stored flag and does not work it out from the font.
        /// </summary>
        public Nullable<bool> GetTransferEnabled()
        {
            return isAutomatedTransferConfigured;
        }

        /// <summary>
        /// Stores the flag and restyles the row; this is the only path that changes the font style.
        /// </summary>
        public void SetTransferEnabled(Nullable<bool> value)
        {
            this.isAutomatedTransferConfigured = value;
            SetFontStyle(value);
        }

        void SetFontStyle(Nullable<bool> value)
        {
            // Null and true both give normal text, so only an explicit false gives italics: false
            // gives Italic, while null or true gives Normal.
            if (!value.HasValue || value.Value)
                FontStyle = FontStyles.Normal;
            else
                FontStyle = FontStyles.Italic;
        }

        #region Fields
        
        /// <summary>
        /// Starts as null, so the getter returns null until SetTransferEnabled is called.
        /// </summary>
        Nullable<bool> isAutomatedTransferConfigured;
        #endregion

        /// <summary>
        /// The font style is left as it is until SetTransferEnabled runs.
        /// </summary>
        public AutomatedTransferListViewItem(string profileName, string guid) : base(profileName, guid) { }
    }
}
