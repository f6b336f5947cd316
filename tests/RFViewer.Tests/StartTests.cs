using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RFViewer.Tests
{
    public class StartTests
    {
        [Fact]
        public void ProgramStartsWithSplashThenMaximisedMainWindow()
        {
            using (var program = new ProgramHarness("No"))
            {
                Assert.Equal(FormWindowState.Maximized, program.Ui(() => program.Main.WindowState));
                Assert.True(program.Ui(() => program.Main.Controls.OfType<MenuStrip>().Single().Items.Count) > 0);
                Assert.DoesNotContain(ProgramHarness.OpenForms, f => f is SplashForm && f.Visible);
            }
        }
    }
}
