using System;
using System.Drawing;
using System.Windows.Forms;

namespace WexInstaller.Core
{
  /// <summary>
  /// A wizard page: a caption, a sub caption, and whether the wizard may go back or on from it.
  /// </summary>
  public class InstallerPanel : UserControl
  {
    protected Label captionLabel;
    protected Label subCaptionLabel;
    protected bool nextOk = true;
    protected bool backOk = true;

    public InstallerPanel()
    {
      captionLabel = new Label();
      captionLabel.AutoSize = true;
      captionLabel.Font = new Font("Tahoma", 12F, FontStyle.Bold);
      captionLabel.Location = new Point(24, 32);
      captionLabel.Name = "captionLabel";
      subCaptionLabel = new Label();
      subCaptionLabel.Location = new Point(25, 66);
      subCaptionLabel.Name = "subCaptionLabel";
      Controls.Add(captionLabel);
      Controls.Add(subCaptionLabel);
    }

    /// <summary>
    /// Raised when the page changes nextOk or backOk.
    /// </summary>
    public event EventHandler Changed;

    public string Caption { get { return captionLabel.Text; } set { captionLabel.Text = value; } }
    public string SubCaption { get { return subCaptionLabel.Text; } set { subCaptionLabel.Text = value; } }
    public bool NextOk { get { return nextOk; } }
    public bool BackOk { get { return backOk; } }

    protected void SignalChange()
    {
      if (Changed != null)
        Changed(this, EventArgs.Empty);
    }

    /// <summary>
    /// Called each time the page is shown.
    /// </summary>
    public virtual void Activate()
    {
      SignalChange();
    }

    /// <summary>
    /// Called before the wizard leaves the page forward; false keeps the page.
    /// </summary>
    public virtual bool Next()
    {
      return true;
    }
  }
}
