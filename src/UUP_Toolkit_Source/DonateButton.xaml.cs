/*
 * A logo tile that shows the "enter" style brush on hover and, on click, passes Link to
 * Process.Start when Link is not empty.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace UUP_Toolkit_Source
{
    /// <summary>
    /// Логика взаимодействия для DonateButton.xaml
    /// </summary>
    public partial class DonateButton : UserControl
    {
        /// <summary>
        /// Empty by default, and then a click does nothing.
        /// </summary>
        private string _link = "";
        /// <summary>
        /// FindResource throws on a missing key, and the cast fails for a brush that is not solid.
        /// </summary>
        public SolidColorBrush GetStyleColor(string str)
        {
            return (SolidColorBrush)Application.Current.FindResource(str);
        }

        public DonateButton()
        {
            InitializeComponent();
        }

        public ImageSource Logo
        {
            get
            {
                return logo.Source;
            }
            set
            {
                logo.Source = value;
            }
        }
        public string Link
        {
            get
            {
                return this._link;
            }
            set
            {
                this._link = value;
            }
        }
        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            background.Fill = GetStyleColor("enter");
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            // A null fill removes the hover highlight until the next MouseEnter.
            background.Fill = null;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(Link != "")
            {
                // Link goes to Process.Start as it is, and this handler catches no exception.
                Process.Start(Link);
            }
        }
    }
}
