/*
 * Tests the server configuration controller's wizard pages, dialogs and controls inside the test
 * process. Private fields of forms and panels are read by reflection through Field, the shown page
 * is taken from the window's host panel, and buttons are found by their text. Wizard runs
 * WexInstaller's entry point on the UI thread through OnUiThread and feeds it steps from a timer.
 * OnUiThread fails the test if any message box was answered. Tests that need an installed product
 * wrap their work in a ServerProduct using block.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Windows.Forms;
using Microsoft.Win32;
using WexInstaller;
using WexInstaller.Core;
using WexInstaller.Plugins;
using Xunit;

namespace Tests
{
  // The server controller's wizard pages, their resources and the window that shows them, run in-process under Xvfb.
  public class PagesTests
  {
    /// <summary>
    /// The name must match a non-public instance field exactly; otherwise GetField returns null and
    /// the call throws NullReferenceException.
    /// </summary>
    static T Field<T>(object o, string name)
    {
      return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    /// <summary>
    /// The controller is fetched anew on each read, so it reflects whatever ProductManager last
    /// loaded.
    /// </summary>
    static ServerConfigurationController Server
    {
      get { return (ServerConfigurationController)ProductManager.GetProductById(ServerProduct.Id).Controller; }
    }

    /// <summary>
    /// Takes the first control in the window's host panel; casting through object lets any T
    /// compile, and a wrong page type throws InvalidCastException, which fails the step.
    /// </summary>
    static T Page<T>(WizardForm window)
    {
      return (T)(object)Field<Panel>(window, "host").Controls[0];
    }

    static Button Button(WizardForm window, string text)
    {
      return window.Controls.OfType<Button>().First(b => b.Text == text);
    }

    /// <summary>
    /// Checks that the button is enabled first, so a disabled button fails with its text instead of
    /// the click being silently ignored; returns true so it can end a step.
    /// </summary>
    static bool Click(WizardForm window, string text)
    {
      Assert.True(Button(window, text).Enabled, text);
      Button(window, text).PerformClick();
      return true;
    }

    // Runs WexInstaller.exe's Main for the server on the UI thread; a timer runs each step until it returns true, then
    // closes the window. Returns the events the window listed.
    static string[] Wizard(params Func<WizardForm, bool>[] steps)
    {
      // Exceptions thrown inside Tick are kept here and rethrown once Main has returned.
      Exception error = null;
      string[] events = null;
      OnUiThread(() =>
      {
        int next = 0;
        // The deadline is set once, so the two minutes cover the whole run rather than each step.
        DateTime end = DateTime.Now.AddMinutes(2);
        var timer = new Timer { Interval = 200 };
        timer.Tick += (s, e) =>
        {
          WizardForm window = Application.OpenForms.OfType<WizardForm>().FirstOrDefault();
          // Ticks wait until the window exists and do nothing once all steps are done.
          if (window == null || next == steps.Length) return;
          try
          {
            // A step that returns false is retried on the next tick, every 200 ms, until the
            // deadline passes.
            if (steps[next](window)) next++;
            else if (DateTime.Now > end) throw new System.TimeoutException("step " + next);
          }
          catch (Exception ex)
          {
            error = ex;
            // Setting next to the end stops further steps and falls through to closing the window.
            next = steps.Length;
          }
          if (next == steps.Length)
          {
            // Events are copied before Close, because the list belongs to the window.
            events = Field<ListBox>(window, "eventsList").Items.Cast<string>().ToArray();
            window.Close();
          }
        };
        timer.Start();
        // Main is called with the server product's id and blocks until the window closes; it must
        // return 0.
        Assert.Equal(0, typeof(WizardForm).Assembly.EntryPoint.Invoke(null, new object[] { new[] { ServerProduct.Id } }));
        timer.Dispose();
      });
      // The step's exception becomes the inner exception.
      if (error != null) throw new Exception("wizard step failed", error);
      return events;
    }

    /// <summary>
    /// Used as the last step, this waits until the event list ends with a line that starts with
    /// "Finished".
    /// </summary>
    static bool Finished(WizardForm window)
    {
      string last = Field<ListBox>(window, "eventsList").Items.Cast<string>().LastOrDefault();
      return last != null && last.StartsWith("Finished");
    }

    static void OnUiThread(Action action)
    {
      // The returned text lists the message boxes that were answered, so an empty string means
      // none appeared.
      string boxes = TestSupport.RunAnsweringMessageBoxes(action);
      Assert.Equal("", boxes);
    }

    [Fact]
    public void EveryResourceAndFormResourceLoads()
    {
      Type resources = typeof(ServerConfigurationController).Assembly.GetType("WexInstaller.Plugins.Properties.Resources");
      // Every static string or Bitmap resource must load; the property name is the failure
      // message.
      foreach (PropertyInfo p in resources.GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
                 .Where(p => p.PropertyType == typeof(string) || p.PropertyType == typeof(Bitmap)))
        Assert.True(p.GetValue(null) != null, p.Name);
      Assert.Equal("Server Instance Configuration", resources.GetProperty("ServerReconfigCaption", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));

      OnUiThread(() =>
      {
        var controller = new ServerConfigurationController();
        Assert.Equal(2, Field<ImageList>(new ServerConfigUserPanel(controller), "userTypeImageList").Images.Count);
        Assert.NotEmpty(Field<Label>(new ServerConfigAdvanceOptionsPanel(controller), "binLogDescriptionLabel").Text);
        Assert.NotNull(new MySQLUserDetailsPromptDialog(false, controller.RolesDefined.Roles).Icon);
        Assert.Equal("Server Instance Configuration", new ServerReconfigOptionsPanel(controller).Caption);
      });
    }

    [Fact]
    public void PasswordStrengthRules()
    {
      // Worked cases: "ab1" and ten letters are Weak, "abcde1" is Medium with or without a
      // capital, and "Abcdef1!" is Strong.
      Assert.Equal(PasswordStrengthsEnum.Blank, PasswordStrengthVerifier.CheckPasswordStrength(""));
      Assert.Equal(PasswordStrengthsEnum.Weak, PasswordStrengthVerifier.CheckPasswordStrength("ab1"));
      Assert.Equal(PasswordStrengthsEnum.Weak, PasswordStrengthVerifier.CheckPasswordStrength("abcdefghij"));
      Assert.Equal(PasswordStrengthsEnum.Medium, PasswordStrengthVerifier.CheckPasswordStrength("abcde1"));
      Assert.Equal(PasswordStrengthsEnum.Medium, PasswordStrengthVerifier.CheckPasswordStrength("Abcde1"));
      Assert.Equal(PasswordStrengthsEnum.Strong, PasswordStrengthVerifier.CheckPasswordStrength("Abcdef1!"));
    }

    [Fact]
    public void ImageComboBoxFindsItemsByTitle()
    {
      var box = new ImageComboBox();
      box.AddItem(new Bitmap(8, 8), "Developer", "first");
      box.AddItem(new Bitmap(8, 8), "DBA", "second", "tag");
      // Find matches titles case-sensitively and returns -1 when none match; Tag stays null unless
      // it is passed.
      Assert.Equal(1, box.Find("DBA"));
      Assert.Equal(-1, box.Find("dba"));
      Assert.Null((box.Items[0] as ImageComboBoxItem).Tag);
      Assert.Equal("tag", (box.Items[1] as ImageComboBoxItem).Tag);
    }

    [Fact]
    public void UserDialogKeepsOkDisabledForBlankNameOrMismatchedPassword()
    {
      OnUiThread(() =>
      {
        var dialog = new MySQLUserDetailsPromptDialog(false, new ServerConfigurationController().RolesDefined.Roles);
        dialog.Show();
        TextBox name = Field<TextBox>(dialog, "usernameTextBox"), password = Field<TextBox>(dialog, "passwordTextBox"),
          confirm = Field<TextBox>(dialog, "confirmPasswordTextBox");
        Button ok = Field<Button>(dialog, "okButton");
        // OK is enabled only with a non-blank name and matching passwords, and a matching
        // three-letter password still keeps it disabled.
        name.Text = "bob";
        password.Text = "secret1";
        confirm.Text = "secret2";
        Assert.False(ok.Enabled);
        confirm.Text = "secret1";
        Assert.True(ok.Enabled);
        name.Text = "";
        Assert.False(ok.Enabled);
        name.Text = "bob";
        password.Text = confirm.Text = "abc";
        Assert.False(ok.Enabled);
        dialog.Close();
      });
    }

    [Fact]
    public void UserPanelAddsEditsAndRemovesUsersButRefusesRootAtLocalhostAndDuplicates()
    {
      string[] left = null;
      string boxes = TestSupport.RunAnsweringMessageBoxes(() =>
      {
        var panel = new ServerConfigUserPanel(new ServerConfigurationController());
        var form = new Form { ClientSize = panel.Size };
        form.Controls.Add(panel);
        form.Show();
        // Each dialog in turn gets a name and a host; the edit (the last) keeps the password it shows.
        string[] users = { "root", "localhost", "bob", "%", "bob", "%", "ann", "localhost", "eve", "%" };
        int next = 0;
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
          var dialog = Application.OpenForms.OfType<MySQLUserDetailsPromptDialog>().FirstOrDefault();
          if (dialog == null || !dialog.Visible) return;
          Field<TextBox>(dialog, "usernameTextBox").Text = users[next++];
          // Host index 0 stands for "%" and index 1 for localhost.
          Field<ComboBox>(dialog, "hostComboBox").SelectedIndex = users[next++] == "%" ? 0 : 1;
          // Only the last dialog, the edit, skips typing passwords.
          if (next < users.Length)
            Field<TextBox>(dialog, "passwordTextBox").Text = Field<TextBox>(dialog, "confirmPasswordTextBox").Text = "secret1";
          Field<Button>(dialog, "okButton").PerformClick();
        };
        timer.Start();
        // Each add click opens a modal dialog that the timer fills and confirms, so the loop
        // advances only after that dialog closes.
        for (int i = 0; i < 4; i++)
          Field<Button>(panel, "addMappingButton").PerformClick();
        ListView list = Field<ListView>(panel, "addEditUsersListView");
        Func<string, ListViewItem> item = name => list.Items.Cast<ListViewItem>().First(it => it.SubItems[1].Text == name);
        item("ann").Selected = true;
        Field<Button>(panel, "editMappingButton").PerformClick();
        item("bob").Selected = true;
        Field<Button>(panel, "removeMappingButton").PerformClick();
        timer.Dispose();
        // Each row is rendered as name@host plus the password held by its ServerUser tag.
        left = list.Items.Cast<ListViewItem>().Select(it => it.SubItems[1].Text + "@" + it.SubItems[2].Text + " " + (it.Tag as ServerUser).Password).ToArray();
        form.Close();
      });
      // Only the edited user remains once the duplicate pair's first user is removed, and it keeps
      // the password it had.
      Assert.Equal(new[] { "eve@% secret1" }, left);
      Assert.Contains("'root'", boxes);
      // The second message box is the duplicate refusal.
      Assert.Contains("already", boxes.Split('\n')[1]);
    }

    [Fact]
    public void StartRefusesAProductItDoesNotKnow()
    {
      using (new ServerProduct())
      {
        string output;
        // An unknown product id exits 1 with usage text.
        Assert.Equal(1, TestSupport.Run(Path.Combine(TestSupport.Repo, "WexInstaller", "bin", "Debug", "WexInstaller.exe"), "nothing", out output));
        Assert.Contains("Usage: WexInstaller.exe <product-id>", output);
      }
    }

    // The package installed by the Windows Installer stand-in alone: the server is installed but not configured.
    [Fact]
    public void WizardPassesTheChoicesAndExecuteConfiguresTheServerAsTheConsoleDoes()
    {
      using (var server = new ServerProduct())
      {
        string output;
        // Installs server 5.6.10 directly with HostTools.exe, leaving it unconfigured so the
        // wizard starts on the configuration pages.
        Assert.Equal(0, TestSupport.Run(Path.Combine(TestSupport.Repo, "stubs", "HostTools", "bin", "Debug", "HostTools.exe"), String.Format(
          "msiexec /i \"{0}/packages/server-5.6.10.msi\" /qn INSTALLDIR=\"{1}/MySQL Server 5.6/\" DATADIR=\"{2}/\"", server.Served, server.Root, ServerProduct.DataDir), out output));
        string[] events = Wizard(w =>
        {
          var first = Page<ServerConfigLocalMachinePanel>(w);
          Assert.All(first.Controls.OfType<PictureBox>(), p => Assert.NotNull(p.Image));
          // Index 2 of the type combo selects the Dedicated installation type.
          Field<ImageComboBox>(first, "serverConfigTypeComboBox").SelectedIndex = 2;
          Assert.Equal(ServerInstallationType.Dedicated, Server.ServerInstallType);
          // Without TCP/IP a bad port does not hold Next back.
          Field<TextBox>(first, "portNumberEdit").Text = "abc";
          Field<CheckBox>(first, "enableTCPIP").Checked = false;
          Assert.True(Button(w, "Next >").Enabled);
          Field<CheckBox>(first, "enableTCPIP").Checked = true;
          Assert.False(Button(w, "Next >").Enabled);
          Field<TextBox>(first, "portNumberEdit").Text = server.Port.ToString();
          // With advanced checked, the step label reads 1 / 4 and the fourth page is the advanced
          // options page.
          Field<CheckBox>(first, "advancedCheckBox").Checked = true;
          Assert.Equal("1 / 4", Field<Label>(first, "stepNumberLabel").Text);
          return Click(w, "Next >");
        }, w =>
        {
          var users = Page<ServerConfigUserPanel>(w);
          Assert.Equal("2 / 4", Field<Label>(users, "stepNumberLabel").Text);
          TextBox password = Field<TextBox>(users, "rootPassword"), repeat = Field<TextBox>(users, "rootPasswordRepeat");
          // A three-letter password blocks Next, and so does an unrepeated strong one.
          password.Text = repeat.Text = "abc";
          Assert.False(Button(w, "Next >").Enabled);
          password.Text = "Secr3t";
          Assert.False(Button(w, "Next >").Enabled);
          repeat.Text = "Secr3t";
          // The add click opens a modal dialog, so it is posted with BeginInvoke, letting this
          // step return and the next tick fill the dialog.
          w.BeginInvoke((Action)(() => Field<Button>(users, "addMappingButton").PerformClick()));
          return true;
        }, w =>
        {
          var dialog = Application.OpenForms.OfType<MySQLUserDetailsPromptDialog>().FirstOrDefault();
          // Returns false until the dialog shows, so the timer retries.
          if (dialog == null || !dialog.Visible) return false;
          Field<TextBox>(dialog, "usernameTextBox").Text = "carol";
          Field<ComboBox>(dialog, "hostComboBox").SelectedIndex = 1;
          Field<TextBox>(dialog, "passwordTextBox").Text = Field<TextBox>(dialog, "confirmPasswordTextBox").Text = "C4rolPass";
          Field<Button>(dialog, "okButton").PerformClick();
          return true;
        }, w => Field<ListView>(Page<ServerConfigUserPanel>(w), "addEditUsersListView").Items.Count == 1 && Click(w, "Next >"), w =>
        {
          TextBox name = Field<TextBox>(Page<ServerConfigServicePanel>(w), "serviceNameEdit");
          Assert.Equal("MySQL56", name.Text);
          // A whitespace-only service name blocks Next.
          name.Text = "  ";
          Assert.False(Button(w, "Next >").Enabled);
          name.Text = "MySQL56";
          return Click(w, "Next >");
        }, w =>
        {
          Assert.Equal("4 / 4", Field<Label>(Page<ServerConfigAdvanceOptionsPanel>(w), "stepNumberLabel").Text);
          return Click(w, "Execute");
        }, Finished);
        // The controller's port comes from the first page.
        Assert.Equal(server.Port, Server.Port);
        foreach (string e in new[] { "Progress: Service started.", "Progress: Firewall configuration succeeded.", "Milestone: Successfully configured Start menu shortcut." })
          Assert.Contains(e, events);
        Assert.Contains(events, e => e.Contains("User account added"));
        Assert.DoesNotContain(events, e => e.StartsWith("Error"));
        // root with an empty password is refused because the wizard set a root password.
        Assert.Throws<MySqlConnector.MySqlException>(() => ServerTests.Scalar(server.Port, "SELECT 1", "root", ""));
        Assert.Equal("carol@localhost", ServerTests.Scalar(server.Port, "SELECT CURRENT_USER()", "carol", "C4rolPass"));
        string ini = File.ReadAllText(ServerProduct.Ini);
        // The written ini records the chosen type, the port and slow_query_log=1.
        Assert.Contains("# ServerType=Dedicated\n", ini);
        Assert.Contains("port=" + server.Port + "\n", ini);
        Assert.Contains("slow_query_log=1\n", ini);
        Assert.Equal(ServiceControllerStatus.Running, new MySQLServiceControlManager().GetServiceStatus(ServerProduct.Service));
      }
    }

    [Fact]
    public void UpgradePageTakesTheRootPasswordAndExecuteRunsTheUpgradeTool()
    {
      using (var server = new ServerProduct())
      {
        string output;
        // Installs and configures the server, stops the service, and offers 5.6.11, so the wizard
        // opens on the reconfigure page.
        server.Install("", null, out output);
        new MySQLServiceControlManager().Stop(ServerProduct.Service);
        server.WriteManifest("5.6.11");
        string[] events = Wizard(w =>
        {
          // The page's only text box takes the root password used for the upgrade.
          Page<ServerReconfigOptionsPanel>(w).Controls.OfType<TextBox>().Single().Text = "Secr3t";
          return Click(w, "Execute");
        }, Finished);
        Assert.Contains("Milestone: Phase 8/8: Running 'FLUSH PRIVILEGES'", events);
        Assert.Contains("Milestone: Success running mysql_upgrade.", events);
        // The service runs again after the upgrade although it was stopped beforehand.
        Assert.Equal(ServiceControllerStatus.Running, new MySQLServiceControlManager().GetServiceStatus(ServerProduct.Service));
      }
    }

    [Fact]
    public void ServicePageSuggestsAFreeServiceName()
    {
      using (new ServerProduct())
      {
        // A service key with the default name makes that name taken.
        Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\MySQL56").Dispose();
        // The manifest is reloaded so the controller sees the taken name.
        Assert.True(ProductManager.Load(false));
        // The page suggests the default name with _1 appended and stores it in the controller.
        OnUiThread(() => Assert.Equal("MySQL56_1", Field<TextBox>(new ServerConfigServicePanel(Server), "serviceNameEdit").Text));
        Assert.Equal("MySQL56_1", Server.ServiceName);
      }
    }
  }
}
