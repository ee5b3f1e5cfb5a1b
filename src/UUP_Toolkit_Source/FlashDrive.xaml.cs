/*
 * A selectable tile for one drive that shows its name with the drive letter. It carries Drive,
 * Size and Format for other code to read. Highlight colours come from the current style resources
 * through GetStyleColor, so they follow the active theme. A click clears every FlashDrive in the
 * main window and then flips this one. Hover paints a temporary "enter" fill only while the tile
 * is unchecked.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.IO;

namespace UUP_Toolkit_Source
{
    /// <summary>
    /// Логика взаимодействия для FlashDrive.xaml
    /// </summary>
    public partial class FlashDrive : UserControl
    {
        private string _format;
        private bool _isCheked;
        /// <summary>
        /// Yields every descendant of type T depth first, including those nested under a match, and
        /// yields nothing for null.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child)) yield return childOfChild;

                }
            }
        }
        /// <summary>
        /// Returns the resource string for the key. It returns the key itself when the lookup
        /// throws or the resource is not a string.
        /// </summary>
        public string GetLocalString(string str)
        {
            try
            {
                return (string)Application.Current.FindResource(str);
            }
            catch
            {
                return str;
            }
        }

        public SolidColorBrush GetStyleColor(string str)
        {
            return (SolidColorBrush)Application.Current.FindResource(str);
        }

        public FlashDrive()
        {
            InitializeComponent();
        }
        
        public string Label
        {
            get
            {
                return FlashName_lbl.Content.ToString();
            }
            set
            {
                // Set Drive before Label, because Drive is read at this moment. Underscores are
                // doubled because a WPF Label treats one underscore as an access-key marker. For
                // example, "C:\My_Disk" with Drive "E" gives "My__Disk (E:)", which displays as
                // "My_Disk (E:)". The getter returns this decorated text, not the raw value.
                FlashName_lbl.Content = $"{Regex.Replace(Path.GetFileName(value), "_", "__")} ({Drive}:)";
            }
        }
        public string Format
        {
            get
            {
                return this._format;
            }
            set
            {
                this._format = value;
            }
        }
        public string Drive { get; set; }
        public double Size { get; set; }
        public bool isCheked
        {
            get
            {
                return this._isCheked;
            }
            set
            {
                this._isCheked = value;
                // Checked uses the "select" brush and unchecked uses "font", both looked up again
                // on each set.
                foreground.Visibility = isCheked ? Visibility.Visible : Visibility.Hidden;
                FlashName_lbl.Foreground = isCheked ? GetStyleColor("select") : GetStyleColor("font");
                icon.Foreground = isCheked ? GetStyleColor("select") : GetStyleColor("font");
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            foreach(FlashDrive obj in FindVisualChildren<FlashDrive>(Application.Current.MainWindow))
            {
                    obj.isCheked = false;
                    obj.foreground.Visibility = Visibility.Hidden;
            }
            // When this tile is in the main window's tree the loop has already cleared it, so
            // negating the flag leaves it checked.
            this.isCheked = !this.isCheked;
            this.foreground.Visibility = this.isCheked ? Visibility.Visible : Visibility.Hidden;
            // Hover may have left the "enter" fill, so the select fill is restored here.
            this.foreground.Fill = GetStyleColor("select");
            this.FlashName_lbl.Foreground = this.isCheked ? GetStyleColor("select") : GetStyleColor("font");
            this.icon.Foreground = this.isCheked ? GetStyleColor("select") : GetStyleColor("font");
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            // A checked tile keeps its select fill and is not repainted on hover.
            if (!this.isCheked)
            {
                foreground.Fill = GetStyleColor("enter");
                this.foreground.Visibility = Visibility.Visible;
            }
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.isCheked)
            {
                // Puts back the select fill in case it was replaced.
                foreground.Fill = GetStyleColor("select");
            }
            else
            {
                if (!this.isCheked)
                {
                    this.foreground.Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
