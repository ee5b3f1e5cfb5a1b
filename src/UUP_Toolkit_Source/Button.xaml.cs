/*
 * A WPF user control whose caption is a registered dependency property. Setting Text stores the
 * value through SetValue, WPF then calls the static change callback, and that callback raises
 * PropertyChanged for "Text" and copies the value into the label element. The background shape's
 * fill switches between the application brush resources keyed "enter" and "select" as the mouse
 * enters and leaves, and Update restores "select". Brushes are looked up by key on every call.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace UUP_Toolkit_Source {
    public partial class Button : UserControl {
        // 枚举预定义颜色 例如String型诶参数str为"close"时返回关闭的颜色资源
        public SolidColorBrush GetStyleColor(string str) {
            // FindResource throws when no resource has this key, and the cast requires the
            // resource to be a SolidColorBrush.
            return (SolidColorBrush)Application.Current.FindResource(str);
        }
        // 构造函数 变量初始化
        public Button() {
            InitializeComponent();
            // "Button" differs from the registered default string.Empty, so the change callback
            // fires and fills the label. This must follow InitializeComponent because the callback
            // writes to label.
            Text = "Button";
        }
        /// <summary>
        /// 属性声明  创建了PropertyChanged事件 
        /// </summary>

        // PropertyChanged 事件 通知外部属性已改变
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;        //公共事件访问器 外部类调用修改
        protected void OnPropertyChanged(string propertyName) {           // 自定义属性改变方法
            if (PropertyChanged != null) {                                // 有订阅者时
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }


        // 定义一个函数：OnCaptionPropertyChanged  用于干预标题的更改
        // DependencyObject 依赖对象 
        private static void OnCaptionPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e) {
            (dependencyObject as Button).OnPropertyChanged("Text");            // 触发属性改变通知
            (dependencyObject as Button).OnCaptionPropertyChanged(e);          // 刷新显示
        }
        /// 除了OnCaptionPropertyChanged方法之外，我们还需要另外一个不是静态的方法。
        /// OnCaptionPropertyChanged将会被这个DependencyProperty的属性方法调用。
        /// OnCaptionPropertyChanged是一个静态方法，它包含一个指向触发事件的控件的引用。
        /// OnCaptionPropertyChanged解析对象并调用OnCaptionPropertyChanged。这使得操作从静态事件回到实例成为可能。
        private void OnCaptionPropertyChanged(DependencyPropertyChangedEventArgs e) {
            // Reads back through the Text getter rather than e.NewValue, so the label shows the
            // value now stored.
            label.Content = Text;               // 把Text属性的值赋给label显示
        }
        // 属性体
        public string Text {
            // Returns string.Empty until a value is set, because that is the registered default.
            get { return this.GetValue(TextProperty).ToString();  }                              // 1.GetValue就是从系统中获取根据属性
            set { this.SetValue(TextProperty, value); }                               // 2.SetValue SetValue其实是将自己的属性值告知系统即XAML的内部系统，刷新
        }
        /// <summary>
        /// The static callback passed here is the only route by which a new Text value reaches the
        /// label. WPF calls it only when the stored value actually changes.
        /// </summary>
        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(Button),
            new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnCaptionPropertyChanged)));

        // 在自定义控件的.cs文件添加属性，方法中通过GetValue(TextProperty)来读取当前依赖属性的值，通过SetValue(TextProperty, value)来为依赖属性设置值。
        // 然后通过自定义的静态方法OnCaptionPropertyChanged来实现对属性修改；

        // 当仅有成员方法上：Grid的鼠标当进入的时候   Background的颜色改变
        private void Grid_MouseEnter(object sender, MouseEventArgs e) {
            background.Fill = GetStyleColor("enter");
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e) {
            // Leaving applies "select", the same brush Update applies, so "select" is the resting
            // fill.
            background.Fill = GetStyleColor("select");
        }

        // Function 组件更新函数
        public void Update() { 
            background.Fill = GetStyleColor("select"); 
        }
    }
}
