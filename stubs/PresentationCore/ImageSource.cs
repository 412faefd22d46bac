// Stand-in for WPF's System.Windows.Media.ImageSource, the type of the TransferRequest field
// that Mono must resolve to load the class. Mono has no PresentationCore; nothing here is called.
namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }
}
