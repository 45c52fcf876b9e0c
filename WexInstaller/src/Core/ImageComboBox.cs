/*
 * A ComboBox that draws its own items. In the open list each ImageComboBoxItem shows an image at
 * the left, a bold title and a word-wrapped description beneath it, while the closed box shows
 * only the title. OnMeasureItem and OnDrawItem use the same layout arithmetic (TextLeft, the
 * margins and the wrapped description size), so a change to one must be matched in the other, or
 * text is clipped or overlaps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WexInstaller.Core
{
  /// <summary>
  /// A drop-down list whose items show an image, a bold title and a description below it.
  /// </summary>
  public class ImageComboBox : ComboBox
  {
    public ImageComboBox()
    {
      // OwnerDrawVariable makes the control ask OnMeasureItem for each item's height, and
      // DropDownList rules out typing, so the closed box is drawn through OnDrawItem too.
      DrawMode = DrawMode.OwnerDrawVariable;
      DropDownStyle = ComboBoxStyle.DropDownList;
      // Both fonts are taken from Font when the control is built, so a later change of Font does
      // not reach them.
      TitleFont = new Font(Font, FontStyle.Bold);
      DescriptionFont = Font;
      TitleForeColor = SystemColors.WindowText;
      DescriptionForeColor = SystemColors.GrayText;
    }

    public Font TitleFont { get; set; }
    public Font DescriptionFont { get; set; }
    public Color TitleForeColor { get; set; }
    public Color DescriptionForeColor { get; set; }
    /// <summary>
    /// The three margins start as empty padding, zero on every side, until they are set.
    /// </summary>
    public Padding ImageMargin { get; set; }
    public Padding TitleMargin { get; set; }
    public Padding DescriptionMargin { get; set; }

    public void AddItem(Image image, string title, string description)
    {
      AddItem(image, title, description, null);
    }

    public void AddItem(Image image, string title, string description, object tag)
    {
      Items.Add(new ImageComboBoxItem(image, title, description, tag));
    }

    /// <summary>
    /// Index of the first item with this title, or -1.
    /// </summary>
    public int Find(string title)
    {
      // Titles are compared with ==, so the match is exact and case-sensitive.
      for (int i = 0; i < Items.Count; i++)
        if ((Items[i] as ImageComboBoxItem).Title == title)
          return i;
      return -1;
    }

    private int TextLeft(ImageComboBoxItem item)
    {
      // Example: an ImageMargin of 4 left and 4 right with a 32-pixel image gives 40; without an
      // image only the margin counts.
      return ImageMargin.Horizontal + (item.Image != null ? item.Image.Width : 0);
    }

    private Size DescriptionSize(Graphics g, ImageComboBoxItem item)
    {
      // The description is measured against the wider of the list and the control, and the width
      // is kept at least 1 so the wrap always has a positive width.
      int width = Math.Max(DropDownWidth, Width) - TextLeft(item) - DescriptionMargin.Horizontal;
      return TextRenderer.MeasureText(g, item.Description ?? "", DescriptionFont, new Size(Math.Max(width, 1), 0), TextFormatFlags.WordBreak);
    }

    protected override void OnMeasureItem(MeasureItemEventArgs e)
    {
      base.OnMeasureItem(e);
      if (e.Index < 0 || e.Index >= Items.Count)
        return;
      ImageComboBoxItem item = Items[e.Index] as ImageComboBoxItem;
      // Example: title margins 2+2, a 16-pixel title font, no description margin and a 26-pixel
      // two-line description give 46; a 48-pixel image with zero margins makes the item 48 high.
      int textHeight = TitleMargin.Vertical + TitleFont.Height + DescriptionMargin.Vertical + DescriptionSize(e.Graphics, item).Height;
      int imageHeight = ImageMargin.Vertical + (item.Image != null ? item.Image.Height : 0);
      e.ItemHeight = Math.Max(textHeight, imageHeight);
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
      e.DrawBackground();
      if (e.Index >= 0 && e.Index < Items.Count)
      {
        ImageComboBoxItem item = Items[e.Index] as ImageComboBoxItem;
        bool selected = (e.State & DrawItemState.Selected) != 0;
        Rectangle b = e.Bounds;
        // The closed box has the height of one line: the title alone is shown there.
        if ((e.State & DrawItemState.ComboBoxEdit) != 0 || b.Height < TitleFont.Height * 2)
        {
          TextRenderer.DrawText(e.Graphics, item.Title, TitleFont, b, selected ? SystemColors.HighlightText : TitleForeColor,
            TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
        else
        {
          if (item.Image != null)
            e.Graphics.DrawImage(item.Image, b.Left + ImageMargin.Left, b.Top + ImageMargin.Top, item.Image.Width, item.Image.Height);
          // The title and the description both start right of the image and its margins, the same
          // offset that DescriptionSize measures with.
          int left = b.Left + TextLeft(item);
          TextRenderer.DrawText(e.Graphics, item.Title, TitleFont, new Point(left + TitleMargin.Left, b.Top + TitleMargin.Top),
            selected ? SystemColors.HighlightText : TitleForeColor);
          int top = b.Top + TitleMargin.Vertical + TitleFont.Height + DescriptionMargin.Top;
          Rectangle d = new Rectangle(left + DescriptionMargin.Left, top, b.Right - left - DescriptionMargin.Horizontal, b.Bottom - top);
          TextRenderer.DrawText(e.Graphics, item.Description, DescriptionFont, d, selected ? SystemColors.HighlightText : DescriptionForeColor,
            TextFormatFlags.WordBreak);
        }
      }
      e.DrawFocusRectangle();
      base.OnDrawItem(e);
    }
  }

  /// <summary>
  /// One immutable entry of ImageComboBox; ToString returns Title, which is the text the ComboBox
  /// uses for the item.
  /// </summary>
  public class ImageComboBoxItem
  {
    public ImageComboBoxItem(Image image, string title, string description, object tag)
    {
      Image = image;
      Title = title;
      Description = description;
      Tag = tag;
    }

    public Image Image { get; private set; }
    public string Title { get; private set; }
    public string Description { get; private set; }
    public object Tag { get; private set; }

    public override string ToString()
    {
      return Title;
    }
  }
}
