/*
 * A colour swatch control that picks the application's theme. Clicking it unchecks every
 * ColorButton in the main window and then checks itself. Checking it swaps the application's
 * "Resources/Styles" merged dictionary for the file that matches Color. It then has the other
 * controls in the main window call Update so they read the new brushes. Color holds six hex digits
 * and sets both the swatch fill and which style file is loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace UUP_Toolkit_Source
{
    /// <summary>
    /// Логика взаимодействия для ColorButton.xaml
    /// </summary>
    public partial class ColorButton : UserControl
    {
        private bool _isCheked;
        /// <summary>
        /// Walks the visual tree depth first and yields each descendant of type T, and keeps
        /// searching below a match. It is lazy, so the tree is read while the caller enumerates,
        /// and a null root yields nothing.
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
        /// FindResource throws when the key is missing, and the cast fails if the resource is not a
        /// SolidColorBrush.
        /// </summary>
        public SolidColorBrush GetStyleColor(string str)
        {
            return (SolidColorBrush)Application.Current.FindResource(str);
        }
        /// <summary>
        /// Holds RGB hex with no '#'. The Color setter adds "#FF", so the swatch is always opaque.
        /// </summary>
        private string _Color = "000000";

        public ColorButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads Resources/Styles/{color}.xaml and puts it in place of the current style
        /// dictionary.
        /// </summary>
        private void ChangeStyle(string color)
        {
            var newDictionary = new ResourceDictionary
            {
                Source = new Uri($"Resources/Styles/{color}.xaml", UriKind.Relative)
            };

            var curApp = Application.Current;
            var oldResourceDictionary =
                curApp.Resources.MergedDictionaries.Where(
                    d => d.Source != null && d.Source.OriginalString.StartsWith("Resources/Styles")).First();

            if (oldResourceDictionary != null)
            {
                // The index is read before Remove so that Insert puts the new dictionary in the
                // same slot. Later merged dictionaries win lookups, so keeping the slot keeps the
                // same precedence.
                int ind = curApp.Resources.MergedDictionaries.IndexOf(oldResourceDictionary);
                curApp.Resources.MergedDictionaries.Remove(oldResourceDictionary);
                curApp.Resources.MergedDictionaries.Insert(ind, newDictionary);
            }
            else
            {
                curApp.Resources.MergedDictionaries.Add(newDictionary);
            }
        }
        public bool isCheked
        {
            get
            {
                return this._isCheked;
            }
            set
            {
                this._isCheked = value;
                // select and foreground both mark the checked swatch; unchecking hides them.
                select.Visibility = value ? Visibility.Visible : Visibility.Hidden;
                foreground.Visibility = value ? Visibility.Visible : Visibility.Hidden;
                if (value)
                {
                    try
                    {
                        // "4FA5F1" maps to the base file style.xaml. Any other value, for example
                        // "FF0000", loads Resources/Styles/style-FF0000.xaml.
                        if (Color == "4FA5F1")
                            ChangeStyle("style");
                        else
                            ChangeStyle($"style-{Color}");
                        // Runs only after the swap, so the updated controls read brushes from the
                        // new dictionary.
                        Refresh();
                    }
                    catch (IOException ioEx)
                    {
                        MessageBox.Show(ioEx.Message);
                        // Shows the IOException message and unchecks through the setter again.
                        // With false the style branch is skipped, so this call does not recurse.
                        isCheked = false;
                    }
                }

            }
        }
        public string Color
        {
            get
            {
                return this._Color;
            }
            set
            {
                this._Color = value;
                // For example "4FA5F1" becomes "#FF4FA5F1". _Color is stored before
                // ConvertFromString runs, so a value that is not hex throws after the field has
                // already changed.
                this.background.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString($"#FF{value}"));
            }
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            foreground.Visibility = Visibility.Visible;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            // A checked swatch keeps its foreground after the pointer leaves.
            if (!isCheked)
            {
                foreground.Visibility = Visibility.Hidden;
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The loop also clears this instance, and then it is set to checked. One swatch stays
            // checked, and the style is applied again even when it was already selected.
            foreach (ColorButton obj in FindVisualChildren<ColorButton>(Application.Current.MainWindow))
                obj.isCheked = false;

            isCheked = true;
        }
        /// <summary>
        /// Calls Update on every LanguageButton, MenuButton, OptionButton, CheckBox and Button
        /// found under the main window, in that order.
        /// </summary>
        private void Refresh()
        {
            foreach(LanguageButton obj in FindVisualChildren<LanguageButton>(Application.Current.MainWindow))
            {
                obj.Update();
            }
            foreach(MenuButton obj in FindVisualChildren<MenuButton>(Application.Current.MainWindow))
            {
                obj.Update();
            }
            foreach(OptionButton obj in FindVisualChildren<OptionButton>(Application.Current.MainWindow))
            {
                obj.Update();
            }
            foreach(CheckBox obj in FindVisualChildren<CheckBox>(Application.Current.MainWindow))
            {
                obj.Update();
            }
            foreach(Button obj in FindVisualChildren<Button>(Application.Current.MainWindow))
            {
                obj.Update();
            }
        }
    }
}
