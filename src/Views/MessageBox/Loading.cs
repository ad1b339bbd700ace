using System.Windows.Controls;

namespace Welroren.App.Views.MessageBox
{
    /// <summary>
    /// The overlay shown while a page loads.
    /// </summary>
    public partial class Loading : UserControl
    {
        public Loading()
        {
            InitializeComponent();
        }
    }
}
