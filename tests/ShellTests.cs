/*
 * Checks that OpenLink ends in a message box when nothing opens the link, reading the box's
 * caption and text before closing it.
 */
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class ShellTests
    {
        [Fact]
        public void OpenLinkEndsInTheMessageBoxWhenNoOpenerTakesTheLink()
        {
            string caption = null, text = null;
            var timer = new Timer { Interval = 200 };
            // Stops at the first open form, records its caption and text, and closes it so
            // OpenLink can return.
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    timer.Stop();
                    caption = form.Text;
                    // Mono's message box form keeps its text in this field.
                    text = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form);
                    form.Close();
                    return;
                }
            };
            timer.Start();
            ShellLauncher.Shell.OpenLink("https://example.invalid/");
            timer.Dispose();
            Assert.Equal("348", caption);
            Assert.Equal("160", text);
        }
    }
}
