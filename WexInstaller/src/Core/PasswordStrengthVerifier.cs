using System;

namespace WexInstaller.Core
{
  /// <summary>
  /// Password strengths; the names are shown to the user.
  /// </summary>
  public enum PasswordStrengthsEnum
  {
    Blank,
    Weak,
    Medium,
    Strong
  }

  public static class PasswordStrengthVerifier
  {
    /// <summary>
    /// Blank when empty; Weak under 6 characters or of one kind (lower case, upper case, digits, others);
    /// Strong from 8 characters of three kinds; Medium otherwise.
    /// </summary>
    public static PasswordStrengthsEnum CheckPasswordStrength(string password)
    {
      if (String.IsNullOrEmpty(password))
        return PasswordStrengthsEnum.Blank;
      bool lower = false, upper = false, digit = false, other = false;
      foreach (char c in password)
      {
        if (Char.IsLower(c)) lower = true;
        else if (Char.IsUpper(c)) upper = true;
        else if (Char.IsDigit(c)) digit = true;
        else other = true;
      }
      int kinds = (lower ? 1 : 0) + (upper ? 1 : 0) + (digit ? 1 : 0) + (other ? 1 : 0);
      if (password.Length < 6 || kinds < 2)
        return PasswordStrengthsEnum.Weak;
      if (password.Length >= 8 && kinds >= 3)
        return PasswordStrengthsEnum.Strong;
      return PasswordStrengthsEnum.Medium;
    }
  }
}
