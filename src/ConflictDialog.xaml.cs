/*
 * Modal window that asks how to resolve an import conflict. Each button stores its choice in
 * Seleccion and closes the dialog by setting DialogResult, so the caller reads Seleccion after
 * ShowDialog returns.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrateMex
{
    /// <summary>
    /// Interaction logic for ConflictDialog.xaml
    /// </summary>
    public partial class ConflictDialog : Window
    {
        public AccionConflicto Seleccion { get; private set; }

        public ConflictDialog()
        {
            InitializeComponent();
        }

        private void btnSumar_Click(object sender, RoutedEventArgs e)
        {
            Seleccion = AccionConflicto.Sumar;
            this.DialogResult = true;
        }

        private void btnReemplazar_Click(object sender, RoutedEventArgs e)
        {
            Seleccion = AccionConflicto.Reemplazar;
            this.DialogResult = true;
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Seleccion = AccionConflicto.Cancelar;
            // False closes the dialog as cancelled, but the choice is still stored so that a
            // caller checking only Seleccion also sees it.
            this.DialogResult = false;
        }
    }
}
