using System.Collections;
using System.Windows.Forms;

namespace WexInstaller.Plugins
{
    /// <summary>
    /// This class is an implementation of the 'IComparer' interface.
    /// </summary>
    public class ColumnSorter : IComparer
    {
        /// <summary>
        /// The sort order for the column.
        /// </summary>
        public SortOrder Order { get; set;}

        /// <summary>
        /// The indexof the column the sorter is using.
        /// </summary>
        public int Column { get; set; }

        /// <summary>
        /// Comparer used for the case insensitive comparison of the column texts.
        /// </summary>
        private CaseInsensitiveComparer Comparator;

        /// <summary>
        /// Constructor for the ColumnSorter.
        /// </summary>
        public ColumnSorter()
        {
            // Initialize the column to '0'
            Order = SortOrder.None;
            // Column 0 is the item's own text, so the sorter works on the first column until a
            // caller picks another.
            Column = 0;

            // Initialize the CaseInsensitiveComparer object
            Comparator = new CaseInsensitiveComparer();
        }

        /// <summary>
        /// This method is inherited from the 'IComparer' interface.  It compares the two objects
        /// passed using a case insensitive comparison.
        /// </summary>
        /// <param name="left">First object to be compared</param>
        /// <param name="right">Second object to be compared</param>
        /// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
        public int Compare(object left, object right)
        {
            // With Order left at None every pair compares equal, so sorting with a fresh sorter
            // leaves the list order to the sort routine.
            int result = 0;

            // Check and see if we are actually sorting...
            if( Order != SortOrder.None)
            {
                // Cast the objects to be compared to ListViewItem objects
                ListViewItem o1 = (left as ListViewItem);
                // Both arguments must be ListViewItems that have a subitem at Column; anything
                // else fails at the SubItems access instead of sorting last.
                ListViewItem o2 = (right as ListViewItem);

                // Compare the two items
                result = Comparator.Compare(o1.SubItems[Column].Text, o2.SubItems[Column].Text);

                // Calculate correct return value based on object comparison
                if( Order == SortOrder.Descending)
                {
                    // Negating flips the sign for descending order; "apple" against "Banana" gives
                    // a negative result ascending and a positive one descending.
                    result = -result;
                }
            }

            // Zero means equal ignoring case, so "ABC" and "abc" can land in either order.
            return result;
        }
    }
}
