using System;
using System.ComponentModel;

namespace WexInstaller.Core
{
  /// <summary>
  /// StatusUpgrade: an older major or minor version is installed; Update: an older build of the same major.minor.
  /// </summary>
  public enum ProductState
  {
    Absent,
    Installed,
    StatusUpgrade,
    Update,
    Removing
  }

  public class ProductMSIActionProgressEventArgs : ProgressChangedEventArgs
  {
    public ProductMSIActionProgressEventArgs(int percent) : base(percent, null)
    {
    }
  }

  public class ProductMSIActionCompletedEventArgs : AsyncCompletedEventArgs
  {
    public ProductMSIActionCompletedEventArgs(Exception error) : base(error, false, null)
    {
    }
  }
}
