using System.Windows;

namespace FacebookRolodex
{
    public partial class App : Application
    {
    }
}
