using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace UUP_Toolkit_Source {
    public partial class LanguageButton : UserControl {
        public LanguageButton() {
            InitializeComponent();
            Update();
        }

        // Re-applies the theme brush from the current resources, as ColorButton asks after a theme change.
        public void Update() {
            background.Fill = (SolidColorBrush)Application.Current.FindResource("select");
        }
    }
}
