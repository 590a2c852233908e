/*
 * Checks that a second Program.Start builds an MDI main window holding IC_IU then IC_IA, with
 * IC_IU's id box reading ***NEW***.
 */
using System.Linq;
using System.Windows.Forms;
using CustomClass;
using Lib3;
using Xunit;

public class StartTests : Screens
{
    [Fact]
    public void StartOpensBothScreensInTheMainWindow()
    {
        // Start replaces CustomModule.F, so the old window is put back for the other tests.
        Form Old = CustomModule.F;
        Program.Start();
        try
        {
            Assert.True(CustomModule.F.IsMdiContainer);
            Assert.Equal(new[] { "IC_IU", "IC_IA" }, CustomModule.F.MdiChildren.Select(f => f.Name));
            Assert.Equal("***NEW***", ((IC_IU)CustomModule.F.MdiChildren[0]).T_ID.Text);
        }
        finally
        {
            CustomModule.F.Dispose();
            CustomModule.F = Old;
        }
    }
}
