/*
 * Main loads the installer configuration and the product manifest, picks the product named by the
 * single argument, and runs a WizardForm over that product's configuration controller. The form
 * shows the controller's pages one at a time in a host panel, with Back and Next between them. The
 * controller can add or remove optional pages while the wizard runs. Execute on the last page
 * swaps the page for an event list and starts Configure. Each Configured event is then appended to
 * that list on the form's thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WexInstaller.Core;

namespace WexInstaller
{
  static class Program
  {
    /// <summary>
    /// WexInstaller.exe &lt;product-id&gt;: shows the configuration pages of an installed product.
    /// </summary>
    [STAThread]
    static int Main(string[] args)
    {
      InstallerConfiguration.Load();
      // The manifest is loaded only when exactly one argument is given. A wrong argument count, a
      // failed load or an unknown id all give null here, so each of them ends with the usage
      // message and exit code 1.
      Product product = args.Length == 1 && ProductManager.Load(true) ? ProductManager.GetProductById(args[0]) : null;
      if (product == null || product.Controller == null)
      {
        Console.Error.WriteLine("Usage: WexInstaller.exe <product-id>, a product of the manifest that has a configuration controller.");
        return 1;
      }
      Application.EnableVisualStyles();
      Application.Run(new WizardForm(product.Controller));
      return 0;
    }
  }

  /// <summary>
  /// One window showing a controller's pages with Back, Next and Execute, then the configuration events.
  /// </summary>
  public class WizardForm : Form
  {
    private ProductConfigurationController controller;
    private List<InstallerPanel> pages = new List<InstallerPanel>();
    /// <summary>
    /// Stays at -1 until the constructor's first ShowPage, and UpdateButtons does nothing while it
    /// is negative.
    /// </summary>
    private int current = -1;
    private Panel host = new Panel();
    private Button backButton = new Button();
    private Button nextButton = new Button();
    private Button executeButton = new Button();
    private ListBox eventsList = new ListBox();

    public WizardForm(ProductConfigurationController controller)
    {
      this.controller = controller;
      Text = controller.Owner.Title;
      ClientSize = new Size(640, 530);
      host.Bounds = new Rectangle(0, 0, 640, 490);
      eventsList.Bounds = new Rectangle(20, 20, 600, 450);
      eventsList.HorizontalScrollbar = true;
      AddButton(backButton, "< Back", 374, (s, e) => ShowPage(current - 1));
      // The wizard moves forward only when the current page's Next accepts its entries.
      AddButton(nextButton, "Next >", 459, (s, e) => { if (pages[current].Next()) ShowPage(current + 1); });
      AddButton(executeButton, "Execute", 544, Execute);
      Controls.Add(host);
      foreach (UserControl page in controller.Pages)
        AddPage(page);
      controller.ProductConfigurationUIChangeRequest += Controller_ProductConfigurationUIChangeRequest;
      controller.Configured += Controller_Configured;
      // The first page is indexed directly, so the controller has to supply at least one page.
      ShowPage(0);
    }

    private void AddButton(Button button, string text, int left, EventHandler click)
    {
      button.Text = text;
      button.Bounds = new Rectangle(left, 498, 80, 25);
      button.Click += click;
      Controls.Add(button);
    }

    private void AddPage(UserControl page)
    {
      InstallerPanel panel = (InstallerPanel)page;
      panel.Dock = DockStyle.Fill;
      panel.Changed += (s, e) => UpdateButtons();
      pages.Add(panel);
    }

    private void ShowPage(int index)
    {
      current = index;
      host.Controls.Clear();
      host.Controls.Add(pages[index]);
      pages[index].Activate();
      UpdateButtons();
    }

    private void UpdateButtons()
    {
      // Returns without touching the buttons before any page is shown, and after Execute has
      // replaced the page with the event list, so a late Changed event from a page cannot turn the
      // buttons back on.
      if (current < 0 || !host.Contains(pages[current]))
        return;
      // On the last page Execute takes Next's place. With three pages and current = 2, last is
      // true, so Next stays disabled and Execute follows the page's NextOk.
      bool last = current == pages.Count - 1;
      backButton.Enabled = current > 0 && pages[current].BackOk;
      nextButton.Enabled = !last && pages[current].NextOk;
      executeButton.Enabled = last && pages[current].NextOk;
    }

    // The controller adds an optional page when show is set, else removes the page of that kind it added before.
    private void Controller_ProductConfigurationUIChangeRequest(object sender, ProductConfigurationUIChangeArgs pa, bool show)
    {
      if (show)
        AddPage(pa.Page);
      else
        pages.RemoveAll(p => p.GetType() == pa.Page.GetType() && Array.IndexOf(controller.Pages, p) < 0);
      UpdateButtons();
    }

    private void Execute(object sender, EventArgs e)
    {
      if (!pages[current].Next())
        return;
      // All three buttons are disabled before Configure starts, so the run can be neither repeated
      // nor left by navigation.
      backButton.Enabled = nextButton.Enabled = executeButton.Enabled = false;
      host.Controls.Clear();
      host.Controls.Add(eventsList);
      controller.Configure();
    }

    private void Controller_Configured(object sender, ConfigurationEventArgs e)
    {
      // BeginInvoke queues the update onto the form's thread, so the list is only changed there
      // whichever thread raises Configured.
      BeginInvoke((MethodInvoker)delegate
      {
        eventsList.Items.Add(String.Format("{0}: {1}", e.Type, e.Details));
        // Scrolls so that the newest event is the one in view.
        eventsList.TopIndex = eventsList.Items.Count - 1;
      });
    }
  }
}
