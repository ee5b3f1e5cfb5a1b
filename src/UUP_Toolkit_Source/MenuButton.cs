/*
 * A WPF user control for one menu entry, made of a caption, an icon and an "Active" highlight bar,
 * all coloured from application-level brush resources. Clicking an enabled button walks the main
 * window's visual tree, clears the active state and font colours of every MenuButton found, then
 * marks itself active in the "select" colour. The isActive setter repaints the control from its
 * value. The Text dependency property's change callback raises PropertyChanged and copies the
 * caption into the label.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace UUP_Toolkit_Source {
    public partial class MenuButton : UserControl {
        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(MenuButton), new PropertyMetadata(string.Empty, OnCaptionPropertyChanged));

        private bool _isActive;

        /// <summary>
        /// Depth-first and lazy: each child is yielded before its own descendants, and the tree is
        /// only walked as the caller enumerates. A null root yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject {
            if (depObj != null) {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++) {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T) {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child)) {
                        yield return childOfChild;
                    }
                }
            }
        }
        /// <summary>
        /// FindResource throws when the key is missing, and the cast fails if the resource is not a
        /// SolidColorBrush.
        /// </summary>
        public SolidColorBrush GetStyleColor(string str) {
            return (SolidColorBrush)Application.Current.FindResource(str);
        }

        public MenuButton() {
            InitializeComponent();
            Text = "Label";
            isEnabled = true;
        }

        public bool isActive {
            get {
                return _isActive;
            }
            set {
                _isActive = value;
                // Hidden rather than Collapsed keeps the bar's layout space, so toggling it does
                // not shift the caption.
                Active.Visibility = value ? Visibility.Visible : Visibility.Hidden;
                background.Background = GetStyleColor("background");
                Active.Background = GetStyleColor("select");
                name.Foreground = value ? GetStyleColor("select") : GetStyleColor("font");
                icon.Foreground = value ? GetStyleColor("select") : GetStyleColor("font");
            }
        }

        public bool isEnabled { get; set; }

        public bool ProcessDisabled { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Static callback registered on TextProperty; it forwards the change to the instance that
        /// owns the property.
        /// </summary>
        private static void OnCaptionPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e) {
            (dependencyObject as MenuButton).OnPropertyChanged("Text");
            (dependencyObject as MenuButton).OnCaptionPropertyChanged(e);
        }

        private void OnCaptionPropertyChanged(DependencyPropertyChangedEventArgs e) {
            name.Content = Text;
        }

        public string Text {
            get { return GetValue(TextProperty).ToString(); }
            set { SetValue(TextProperty, value); }
        }

        public string Icon {
            get {
                return icon.Content.ToString();
            }
            set {
                icon.Content = value;
            }
        }

        private void background_MouseEnter(object sender, MouseEventArgs e) {
            background.Background = GetStyleColor("background_enter");
        }

        private void background_MouseLeave(object sender, MouseEventArgs e) {
            background.Background = GetStyleColor("background");
        }

        private void background_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // A button with isEnabled false ignores the click, and no other button's state
            // changes.
            if (isEnabled) {
                // The search starts from MainWindow, so only MenuButtons in that window's visual
                // tree are reset.
                foreach (MenuButton btns in FindVisualChildren<MenuButton>(Application.Current.MainWindow)) {
                    btns.isActive = false;
                    Active.Visibility = Visibility.Hidden;
                    btns.name.Foreground = GetStyleColor("font");
                    btns.icon.Foreground = GetStyleColor("font");
                }
                isActive = true;
                Active.Visibility = Visibility.Visible;
                // Uses the hover brush because the pointer is still over the button when it is
                // clicked.
                background.Background = GetStyleColor("background_enter");
                Active.Background = GetStyleColor("select");
                name.Foreground = GetStyleColor("select");
                icon.Foreground = GetStyleColor("select");
            }
        }

        /// <summary>
        /// Assigning isActive its own value re-runs the setter, which re-reads every brush from
        /// resources and repaints the control.
        /// </summary>
        public void Update() {
            isActive = _isActive;
        }
    }
}
