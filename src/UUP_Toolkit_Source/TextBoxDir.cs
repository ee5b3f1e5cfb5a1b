/*
 * Shows a directory path in a label and lets the user pick one through a Windows Forms folder
 * browser, with texts and hover colors taken from application resources. Dir holds the path and
 * its setter refreshes the label, while Update restores the placeholder text and the normal
 * background.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;

namespace UUP_Toolkit_Source
{
    /// <summary>
    /// Логика взаимодействия для TextBoxDir.xaml
    /// </summary>
    public partial class TextBoxDir : UserControl
    {
        /// <summary>
        /// The cast is inside the try, so both a missing key and a non-string resource fall back to
        /// returning the key itself.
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

        public TextBoxDir()
        {
            this.InitializeComponent();
            label.Content = GetLocalString("select directory");
        }

        private string _Dir;
        public string Dir
        {
            get { return _Dir; }
            set
            {
                _Dir = value;
                // A Label treats a single underscore as an access-key marker, so doubling it shows
                // C:\my_dir literally; _Dir is assigned before this, so a null value is stored
                // even though Regex.Replace then throws ArgumentNullException.
                label.Content = Regex.Replace(value, "_", "__");
            }
        }

        private void Search_MouseEnter(object sender, MouseEventArgs e)
        {
            Search.Background = GetStyleColor("background_enter");
        }

        private void Search_MouseLeave(object sender, MouseEventArgs e)
        {
            Search.Background = GetStyleColor("background");
        }

        private void Search_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Search.Background = GetStyleColor("background_enter");
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = GetLocalString("select directory");
            // Dir changes only on OK, so cancelling keeps the previous path.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Dir = dialog.SelectedPath;
            }
            dialog.Dispose();
            Search.Background = GetStyleColor("background");
        }

        public void Update()
        {
            // The placeholder is shown only while no directory has been chosen.
            if (Dir == null)
            {
                label.Content = GetLocalString("select directory");
            }
            Search.Background = GetStyleColor("background");
        }
    }
}
