/*
 * A WPF user control that keeps its checked state in a plain field. The isChecked setter stores
 * the flag and at once shows or hides the tick element and recolours the background foreground
 * with "select" or "background_enter". A left click toggles the flag through that setter. Hovering
 * applies the "font" brush, and leaving picks the state brush again. The caption is a dependency
 * property registered as "Label"; its static callback raises PropertyChanged for "Label" and
 * copies the value into CheckBox_txt.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace UUP_Toolkit_Source {
    public partial class CheckBox : UserControl {

        /// <summary>
        /// Written only through the isChecked setter, so the tick and colour stay in step with it.
        /// </summary>
        private bool _isChecked;    // 指示此组件自身的状态属性

        // 颜色枚举 预定义颜色 例如String型诶参数str为"close"时返回关闭的颜色资源
        public SolidColorBrush GetStyleColor(string str) {
            return (SolidColorBrush)Application.Current.FindResource(str);
        }
        // 构造函数 变量初始化
        public CheckBox() {
            InitializeComponent();
            // Must follow InitializeComponent because the setter touches tick and background.
            // Shows the unchecked look: tick hidden and the "background_enter" brush.
            this.isChecked = false;     // 初始为未选中
        }
        public bool isChecked {
            get{ return _isChecked; }
            set{
                _isChecked = value;
                // Hidden keeps the tick's layout space, so the caption does not shift when the
                // state toggles.
                tick.Visibility = value ? Visibility.Visible : Visibility.Hidden;
                background.Foreground = value ? GetStyleColor("select") : GetStyleColor("background_enter");
            }
        }

        // 创建了PropertyChanged事件 
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;        //公共事件访问器 外部类调用修改
        protected void OnPropertyChanged(string propertyName) {           // 自定义属性改变方法 触发事件
            if (PropertyChanged != null) {                                // 有订阅者时
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }


        // 定义一个函数：
        // OnCaptionPropertyChanged 依赖属性 用于干预标题的更改 
        // DependencyObject 依赖对象 
        private static void OnCaptionPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e) {
            (dependencyObject as CheckBox).OnPropertyChanged("Label");            // 触发属性改变通知
            (dependencyObject as CheckBox).OnCaptionPropertyChanged(e);          // 刷新显示
        }
        private void OnCaptionPropertyChanged(DependencyPropertyChangedEventArgs e) {
            CheckBox_txt.Content = Label;               // 把Label属性的值赋给CheckBox_txt显示
        }
        // 属性体
        public string Label {
            get { return this.GetValue(TextProperty).ToString(); }                              // 1.GetValue就是从系统中获取根据属性
            set { this.SetValue(TextProperty, value); }                               // 2.SetValue SetValue其实是将自己的属性值告知系统即XAML的内部系统，刷新
        }
        /// <summary>
        /// Registered under the name "Label", which is the name XAML and bindings use. The getter
        /// and setter reach it through the TextProperty field.
        /// </summary>
        public static DependencyProperty TextProperty = DependencyProperty.Register("Label", typeof(string), typeof(CheckBox),
            new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnCaptionPropertyChanged)));

        //在自定义控件的.cs文件添加属性，方法中通过GetValue(TextProperty)来读取当前依赖属性的值，
        //通过SetValue(TextProperty, value)来为依赖属性设置值。
        //然后通过自定义的静态方法OnCaptionPropertyChanged来实现对属性修改；

        // 鼠标点击时切换选中状态
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // Goes through the setter, so the click replaces the "font" hover brush with the state
            // brush while the pointer is still over the control.
            isChecked = !isChecked; 
        }
        private void Grid_MouseEnter(object sender, MouseEventArgs e) {
               background.Foreground = GetStyleColor("font");
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e) {
            // Uses the same brush choice as the setter but leaves the tick untouched.
            if (isChecked == true) { background.Foreground = GetStyleColor("select"); } else { background.Foreground = GetStyleColor("background_enter"); }
        }

        // Function 组件更新函数
        public void Update() { 
            // Running the setter again with its own value reapplies tick visibility and the state
            // brush, which removes any hover brush.
            isChecked = _isChecked;
        }

}
}
