using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using WexInstaller;
using WexInstaller.Core;
using WexInstaller.Plugins;
using Xunit;

namespace Tests
{
  // The server controller's wizard pages, their resources and the window that shows them, run in-process under Xvfb.
  public class PagesTests
  {
    static T Field<T>(object o, string name)
    {
      return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    // A server controller with an owner in its first state (a new configuration) and a service name.
    static ServerConfigurationController Controller()
    {
      var controller = new ServerConfigurationController { ServiceName = "WexPagesTest" };
      typeof(ProductConfigurationController).GetProperty("Owner")
        .SetValue(controller, FormatterServices.GetUninitializedObject(typeof(Product)));
      return controller;
    }

    static void OnUiThread(Action action)
    {
      string boxes = TestSupport.RunAnsweringMessageBoxes(action);
      Assert.Equal("", boxes);
    }

    [Fact]
    public void EveryResourceAndFormResourceLoads()
    {
      Type resources = typeof(ServerConfigurationController).Assembly.GetType("WexInstaller.Plugins.Properties.Resources");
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
    public void UserPanelRefusesRootAtLocalhostAndDuplicates()
    {
      int added = -1;
      string boxes = TestSupport.RunAnsweringMessageBoxes(() =>
      {
        var panel = new ServerConfigUserPanel(new ServerConfigurationController());
        var form = new Form { ClientSize = panel.Size };
        form.Controls.Add(panel);
        form.Show();
        string[] users = { "root", "localhost", "bob", "%", "bob", "%" };
        int next = 0;
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
          var dialog = Application.OpenForms.OfType<MySQLUserDetailsPromptDialog>().FirstOrDefault();
          if (dialog == null || !dialog.Visible) return;
          Field<TextBox>(dialog, "usernameTextBox").Text = users[next++];
          Field<ComboBox>(dialog, "hostComboBox").SelectedIndex = users[next++] == "%" ? 0 : 1;
          Field<TextBox>(dialog, "passwordTextBox").Text = Field<TextBox>(dialog, "confirmPasswordTextBox").Text = "secret1";
          Field<Button>(dialog, "okButton").PerformClick();
        };
        timer.Start();
        for (int i = 0; i < 3; i++)
          Field<Button>(panel, "addMappingButton").PerformClick();
        timer.Dispose();
        added = Field<ListView>(panel, "addEditUsersListView").Items.Count;
        form.Close();
      });
      Assert.Equal(1, added);
      Assert.Contains("'root'", boxes);
      Assert.Contains("already", boxes.Split('\n')[1]);
    }

    [Fact]
    public void WindowEnablesNextByPageAndAddsTheLogsPage()
    {
      OnUiThread(() =>
      {
        var controller = Controller();
        var window = new WizardForm(controller);
        window.Show();
        Button next = window.Controls.OfType<Button>().First(b => b.Text == "Next >");
        var first = (ServerConfigLocalMachinePanel)controller.Pages[0];
        Field<ImageComboBox>(first, "serverConfigTypeComboBox").SelectedIndex = 2;
        Assert.Equal(ServerInstallationType.Dedicated, controller.ServerInstallType);
        Field<CheckBox>(first, "advancedCheckBox").Checked = true;
        Assert.Equal("1 / 4", Field<Label>(first, "stepNumberLabel").Text);
        Assert.Equal(4, Field<System.Collections.IList>(window, "pages").Count);
        next.PerformClick();
        var users = (ServerConfigUserPanel)controller.Pages[1];
        Assert.True(users.Parent != null && users.Parent.Visible);
        Field<TextBox>(users, "rootPassword").Text = "abc";
        Field<TextBox>(users, "rootPasswordRepeat").Text = "abc";
        Assert.False(next.Enabled);
        Field<TextBox>(users, "rootPassword").Text = Field<TextBox>(users, "rootPasswordRepeat").Text = "secret1";
        Field<TextBox>(users, "rootPasswordRepeat").Text = "secret2";
        Assert.False(next.Enabled);
        Field<TextBox>(users, "rootPasswordRepeat").Text = "secret1";
        Assert.True(next.Enabled);
        Field<CheckBox>(first, "advancedCheckBox").Checked = false;
        Assert.Equal(3, Field<System.Collections.IList>(window, "pages").Count);
        window.Close();
      });
    }
  }
}
