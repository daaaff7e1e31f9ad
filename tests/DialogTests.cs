/*
 * Opens the register and about dialogs from the ribbon on a thread of their own and works them
 * through the Host's form helpers.
 */
using System.Threading;
using System.Windows.Forms;
using eEditor;
using Xunit;

public class DialogTests
{
    [Fact]
    public void Register_refuses_a_malformed_email_and_a_wrong_code_and_the_button_stays()
    {
        Thread click = Host.Click(Host.Ribbon.btnRegister);
        Form register = Host.Find("eEditor.RegForm");
        foreach (string[] entry in new[] { new[] { "not-an-email", "AAAAAAA-AAAAAA-AAAAAA-AAAAAA-AAAAAAA" }, new[] { "reader@example.com", "AAAAAAA-AAAAAA-AAAAAA-AAAAAA-AAAAAAA" } })
        {
            Host.Do(register, "txtEmail", c => c.Text = entry[0]);
            Host.Do(register, "txtCode", c => c.Text = entry[1]);
            Host.Press(register, "btnRegister");
            // Each refused entry shows a message box, which must be closed before the next entry
            // is typed.
            Host.Close(Host.Find("MessageBoxForm"));
        }
        Host.Close(register);
        // Join only after the form is closed, as the click's thread stays in the dialog until
        // then.
        click.Join();
        Assert.False(Globals.ThisAddIn.m_LicenseInfo.m_LicenseOptions.RegisteredFlag);
        Assert.True(Host.Ribbon.btnRegister.Visible);
    }

    [Fact]
    public void About_shows_the_product_and_its_version()
    {
        Thread click = Host.Click(Host.Ribbon.btnAbout);
        Form about = Host.Find("eEditor.About");
        Host.Do(about, "lblProduct", c => Assert.Equal("WordMate 1.0.2.49", c.Text));
        Host.Press(about, "btnOK");
        click.Join();
    }
}
