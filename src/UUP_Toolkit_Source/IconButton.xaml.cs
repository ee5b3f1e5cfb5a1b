/*
 * A captioned icon button whose caption is the Text dependency property. A change to Text runs the
 * static callback, which raises PropertyChanged("Text") and copies Text into the label. Hover
 * switches the background between two fixed RGB brushes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace UUP_Toolkit_Source
{
    /// <summary>
    /// Логика взаимодействия для IconButton.xaml
    /// </summary>
    public partial class IconButton : UserControl
    {
        /// <summary>
        /// Fixed brushes that do not come from the style dictionaries, so theme swaps do not change
        /// them.
        /// </summary>
        private SolidColorBrush enter = new SolidColorBrush(Color.FromRgb(135, 195, 250));
        private SolidColorBrush leave = new SolidColorBrush(Color.FromRgb(79, 165, 241));
        private SolidColorBrush click = new SolidColorBrush(Color.FromRgb(225, 225, 225));

        public IconButton()
        {
            InitializeComponent();
            // "Button" differs from the default String.Empty, so the change callback runs and the
            // label shows it from the start.
            Text = "Button";
        }

        public event PropertyChangedEventHandler PropertyChanged;
        //это self notification
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        //обработчик события зависимости
        private static void OnCaptionPropertyChanged(DependencyObject
        dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            //уведомляем о изменении свойства Text
            (dependencyObject as IconButton).OnPropertyChanged("Text");
            //вызываем метод изменения свойства
            (dependencyObject as IconButton).OnCaptionPropertyChanged(e);
        }
        /// <summary>
        /// Reads Text back, which already holds the new value when the callback runs.
        /// </summary>
        private void OnCaptionPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            //присваиваем свойству Content значение свойства зависимости
            label.Content = Text;
        }

        //определяем свойство
        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(IconButton), new PropertyMetadata(String.Empty, OnCaptionPropertyChanged));
        public string Text
        {
            get
            {
                // Returns the stored value as a string, String.Empty by default.
                return this.GetValue(TextProperty).ToString();
            }
            set
            {
                this.SetValue(TextProperty, value);
            }
        }
        /// <summary>
        /// A plain CLR property over image.Source, not a dependency property. It can be set but not
        /// data-bound.
        /// </summary>
        public ImageSource Icon
        {
            get
            {
                return image.Source;
            }
            set
            {
                image.Source = value;
            }
        }
        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            background.Fill = enter;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            // RGB 79,165,241 is hex 4FA5F1, the same colour ColorButton maps to the base style
            // file.
            background.Fill = leave;
        }
    }
}
