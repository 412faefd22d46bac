/*
 * Shows connection profiles in a list. Each profile action takes the selected item and raises an
 * event with its profile Guid, so the window that hosts the list carries the action out.
 */
using System;
using System.Collections;
using System.Windows.Controls;

namespace AlneVan.ProfileExplorerControl
{
    public class ProfileListView : UserControl
    {
        public event EventHandler<ProfileInfoEventArgs> OpenFileManagerRequested;
        public event EventHandler<ProfileInfoEventArgs> EditProfileRequested;
        public event EventHandler<ProfileInfoEventArgs> DeleteProfileRequested;
        public event EventHandler<ProfileInfoEventArgs> DuplicateProfileRequested;
        public event EventHandler<ProfileInfoEventArgs> RenameProfileRequested;
        public event EventHandler<ProfileInfoEventArgs> ProfileInformationRequested;

        private readonly ListView listView = new ListView();

        public ProfileListView()
        {
            Content = listView;
        }

        /// <summary>The host fills the list with one ListViewItemEx per profile.</summary>
        public ItemCollection Items => listView.Items;

        public IList ListViewSelectedItems => listView.SelectedItems;

        public ContextMenu ListViewContexMenu
        {
            set { listView.ContextMenu = value; }
        }

        public ListViewItemEx SelectedItem => (ListViewItemEx)listView.SelectedItem;

        protected void OpenFileManager()
        {
            Raise(OpenFileManagerRequested);
        }

        protected void EditProfile()
        {
            Raise(EditProfileRequested);
        }

        protected void DeleteProfile()
        {
            Raise(DeleteProfileRequested);
        }

        protected void DuplicateProfile()
        {
            Raise(DuplicateProfileRequested);
        }

        protected void Rename()
        {
            Raise(RenameProfileRequested);
        }

        protected void ShowProfileInformation()
        {
            Raise(ProfileInformationRequested);
        }

        private void Raise(EventHandler<ProfileInfoEventArgs> handler)
        {
            handler?.Invoke(this, new ProfileInfoEventArgs(SelectedItem.Guid));
        }
    }
}
