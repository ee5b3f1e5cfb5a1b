/*
 * Wraps an inner progress control with a percentage label that is recomputed only when value is
 * set, not when maximum changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace UUP_Toolkit_Source
{
    /// <summary>
    /// Логика взаимодействия для progressbar.xaml
    /// </summary>
    public partial class ProgressBar : UserControl
    {
        public ProgressBar()
        {
            this.InitializeComponent();
            maximum = 100;
            value = 0;
        }

        public double value
        {
            set
            {
                prg.Value = value;
                // For example, value 50 with maximum 200 gives 25%; Math.Round rounds halves to
                // even, so 12.5 shows as 12%.
                percent.Content = (Math.Round(value * 100 / maximum)) + "%";
            }
            get
            {
                return prg.Value;
            }
        }

        public double maximum
        {
            set
            {
                prg.Maximum = value;
            }
            get
            {
                return prg.Maximum; 
            }
        }
    }
}
