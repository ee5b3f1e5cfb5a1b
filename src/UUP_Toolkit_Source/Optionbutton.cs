/*
 * Implements a clickable option tile that acts either as a radio-style choice within a named group
 * or as an independent toggle, repainting itself from application brush resources. The checked
 * state lives in a private field; its setter and the mouse handlers recolor the foreground shape,
 * label and icon with the "select", "enter" and "font" brushes. A radio-style click walks the main
 * window's visual tree and unchecks every non-checkbox button with the same Group before checking
 * itself. Description and tooltip are dependency properties whose change callbacks raise
 * PropertyChanged, and the tooltip callback also pushes its text onto the Main element.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using System.Windows.Media.Animation;

namespace UUP_Toolkit_Source
{
    /// <summary>
    /// Логика взаимодействия для OptionButton.xaml
    /// </summary>
    public partial class OptionButton : UserControl
    {
        /// <summary>
        /// Registered under the name "description"; its change callback copies the new value into
        /// _description and raises PropertyChanged with "description".
        /// </summary>
        public static DependencyProperty TextProperty = DependencyProperty.Register
            (
                "description",
                typeof(string),
                typeof(OptionButton),
                new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnCaptionPropertyChanged))
            );

        /// <summary>
        /// The class does not implement INotifyPropertyChanged, so only code that subscribes to
        /// this event directly receives these notifications.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying to a local keeps the null check and the call on the same delegate even if a
            // handler unsubscribes in between.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Lazy depth-first walk that yields a match before its descendants and keeps searching
        /// inside matches, so nested OptionButtons are found too; a null root yields nothing.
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

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// FindResource throws when the key is missing, and the cast throws if the resource is not
        /// a SolidColorBrush.
        /// </summary>
        public SolidColorBrush GetStyleColor(string str)
        {
            return (SolidColorBrush)Application.Current.FindResource(str);
        }

        public OptionButton()
        {
            this.InitializeComponent();
        }

        //Get and Set
        #region

        public string Icon
        {
            set { icon.Content = value; }
            get { return icon.Content.ToString(); }
        }

        private bool _isCheked;
        public bool isCheked
        {
            // The fill is always "select"; the shape shows only while checked, and label and icon
            // switch between "select" and "font".
            set
            {
                _isCheked = value;
                foreground.Fill = GetStyleColor("select");
                foreground.Visibility = isCheked ? Visibility.Visible : Visibility.Hidden;
                label.Foreground = isCheked ? GetStyleColor("select") : GetStyleColor("font");
                icon.Foreground = isCheked ? GetStyleColor("select") : GetStyleColor("font");
            }
            get { return _isCheked; }
        }

        private bool _isCheckBox;
        public bool isCheckBox
        {
            set
            {
                _isCheckBox = value;
                // Shows the shape whenever the flag is true, whatever the checked state; a later
                // isCheked assignment overrides this.
                foreground.Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }

            get
            {
                return _isCheckBox;
            }
        }

        public string Label
        {
            set { label.Content = value; }
            get { return label.Content.ToString(); }
        }

        public string Group { get; set; }

        private string _description;

        private static void OnTooltipPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            (dependencyObject as OptionButton).OnPropertyChanged("tooltip");
            (dependencyObject as OptionButton).OnTooltipPropertyChanged(e);
        }
        /// <summary>
        /// The callback is registered only for OptionButton, so the cast always yields an
        /// OptionButton here.
        /// </summary>
        private static void OnCaptionPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            (dependencyObject as OptionButton).OnPropertyChanged("description");
            (dependencyObject as OptionButton).OnCaptionPropertyChanged(e);
        }

        public static DependencyProperty TooltipProperty =
        DependencyProperty.Register("tooltip", typeof(string), typeof(OptionButton), new PropertyMetadata(string.Empty, OnTooltipPropertyChanged));

        private void OnTooltipPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            Action action = () =>
            {
                Main.ToolTip = tooltip;
            };

            // Invoke runs the assignment on Main's dispatcher thread and blocks until it finishes.
            Main.Dispatcher.Invoke(action);
        }

        private void OnCaptionPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            _description = description;
        }

        public string description
        {
            set { this.SetValue(TextProperty, value); }
            // The default is string.Empty, so an unset value reads as ""; a stored null makes
            // ToString throw.
            get { return this.GetValue(TextProperty).ToString(); }
        }

        public string tooltip
        {
            set { this.SetValue(TooltipProperty, value); }
            get { return this.GetValue(TooltipProperty).ToString(); }
        }
        #endregion
        //Event
        #region

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover highlight applies only to unchecked buttons, so checked ones keep the "select"
            // fill.
            if(!isCheked)
            {
                foreground.Fill = GetStyleColor("enter");
                foreground.Visibility = Visibility.Visible;
            }
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving restores the "select" fill on a checked button and hides the hover shape on
            // an unchecked one.
            if(isCheked)
            {
                foreground.Fill = GetStyleColor("select");
            }
            else if(!isCheked)
            {
                foreground.Visibility = Visibility.Hidden;
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!isCheckBox)
            {
                // The walk also reaches this button itself, and Group is compared with ==, so
                // buttons whose Group is null form one group; buttons outside the main window's
                // visual tree are not cleared.
                foreach (OptionButton el in FindVisualChildren<OptionButton>(Application.Current.MainWindow))
                {
                    if (!el.isCheckBox && el.Group == Group)
                    {
                        el.isCheked = false;
                        el.foreground.Visibility = Visibility.Hidden;
                        el.label.Foreground = GetStyleColor("font");
                        el.icon.Foreground = GetStyleColor("font");

                    }
                }

                isCheked = true;
                foreground.Fill = GetStyleColor("select");
                label.Foreground = GetStyleColor("select");
                icon.Foreground = GetStyleColor("select");
                foreground.Visibility = Visibility.Visible;
            }
            else if(isCheckBox)
            {
                // Toggles the checkbox; when it becomes unchecked, the "enter" fill is set while
                // the shape is hidden.
                isCheked = !isCheked;
                foreground.Visibility = isCheked ? Visibility.Visible : Visibility.Hidden;
                foreground.Fill = isCheked ? GetStyleColor("select") : GetStyleColor("enter");
                label.Foreground = isCheked ? GetStyleColor("select") : GetStyleColor("font");
                icon.Foreground = isCheked ? GetStyleColor("select") : GetStyleColor("font");
            }
        }

        public void Update()
        {
            // Reassigning runs the setter again, re-reading the brushes so the colors follow any
            // change to the resources.
            isCheked = isCheked;
        }
        #endregion
    }
}
