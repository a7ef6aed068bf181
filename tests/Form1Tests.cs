using System;
using System.Reflection;
using System.Windows.Forms;
using ErpWebApiStub;
using lorvotra;
using Xunit;

public class Form1Tests : IDisposable
{
    private ErpWebApi server = new ErpWebApi(ErpWebApi.Prefix);
    private readonly Form1 form = new Form1();

    public Form1Tests()
    {
        server.Start();
        form.Show();
    }

    public void Dispose()
    {
        form.Dispose();
        server.Stop();
    }

    /// <summary>Clicks a button and returns the texts of the message boxes it shows (Mono's MessageBoxForm), one a line, closing each box.</summary>
    private string Click(string button)
    {
        string text = null;
        Timer timer = new Timer { Interval = 50 };
        // The timer ticks on the UI thread while the modal box pumps messages. Each tick closes at
        // most one box and appends its text.
        timer.Tick += (s, e) =>
        {
            foreach (Form open in Application.OpenForms)
            {
                if (open == form) continue;
                string shown = (string)open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(open);
                text = text == null ? shown : text + "\n" + shown;
                open.Close();
                return;
            }
        };
        timer.Start();
        ((Button)form.Controls[button]).PerformClick();
        timer.Dispose();
        return text;
    }

    [Fact]
    public void ExitClosesTheWindow()
    {
        ((Button)form.Controls["button3"]).PerformClick();
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void LoginShowsTheIssuedToken()
    {
        string shown = Click("button1");
        Assert.Equal("TOKEN:" + server.Tokens["test"], shown);
    }

    [Fact]
    public void SendAfterLoginShowsTheGivenCode()
    {
        Click("button1");
        Assert.Equal("cInvCode:" + "130805030001", Click("button2"));
        Assert.Equal("cInvCode:" + "130805030002", Click("button2"));
        Assert.Equal("货物名称", server.Items[0].cInvName);
        Assert.Equal("130805030001", server.Items[0].cInvCode);
    }

    [Fact]
    public void ErrorsAreShown()
    {
        Assert.Equal("TOKEN为空", Click("button2"));
        Click("button1");
        server.Stop();
        Assert.Equal("Error: ConnectFailure (Connection refused)\n返回数据无效", Click("button1"));
        // The new server holds no tokens, so it refuses the token kept from the earlier login.
        server = new ErpWebApi(ErpWebApi.Prefix);
        server.Start();
        Assert.Equal("TOKEN无效", Click("button2"));
    }
}
