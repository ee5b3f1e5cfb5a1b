/*
 * Main WPF window; the constructor only builds its XAML-declared content.
 */
using System.Windows;

namespace UUP_Toolkit_Source {
    public partial class MainWindow : Window {
        public MainWindow() {
            InitializeComponent();
        }
    }
}
