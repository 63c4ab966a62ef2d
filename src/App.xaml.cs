using Microsoft.Win32;
using SQLite;
using System.Windows;
using System.Windows.Controls;

namespace BrateMex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
