using System.Windows;

namespace UUP_Toolkit_Source {
    public partial class App : Application {
    }
}
