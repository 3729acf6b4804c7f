/*
 * Backs the main WPF window, whose constructor only builds its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Facebook;

namespace FacebookRolodex
{
    public partial class Window1 : Window
    {
        public Window1()
        {
            // Named XAML elements are usable only after this call.
            InitializeComponent();
        }
    }
}
