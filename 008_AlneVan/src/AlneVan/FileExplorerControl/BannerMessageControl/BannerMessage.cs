/*
 * A message shown in the banner above the file explorer: a text, an optional link text and the
 * colour of the text.
 */
using System.Windows.Media;

namespace AlneVan.FileExplorerControl.BannerMessageControl
{
    public class BannerMessage
    {
        public string Text { get; set; }
        public string LinkText { get; set; }
        public Brush TextColor { get; set; } = Brushes.Black;
    }
}
