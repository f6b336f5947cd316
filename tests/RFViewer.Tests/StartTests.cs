/*
 * Starts the program, declining any download question and acknowledging the next message, then
 * checks for a visible MDI main window with a filled menu and no splash still showing.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RFViewer.Tests
{
    public class StartTests
    {
        [Fact]
        public void ProgramStartsWithSplashThenMainWindow()
        {
            using (var program = new ProgramHarness("No", "OK"))
            {
                Assert.True(program.Ui(() => program.Main.Visible && program.Main.IsMdiContainer));
                Assert.True(program.Ui(() => program.Main.Controls.OfType<MenuStrip>().Single().Items.Count) > 0);
                Assert.DoesNotContain(ProgramHarness.OpenForms, f => f is SplashForm && f.Visible);
            }
        }
    }
}
