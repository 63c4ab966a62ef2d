/*
 * A window with three buttons, each of which exports an Excel workbook built from data read
 * through a SQLite connection. Each click handler passes a lambda to GenerarExcel, which asks for
 * a file path, opens the connection and a new one-sheet workbook, runs the lambda to fill the
 * sheet, saves it, confirms and closes the window. Every lambda calls CrearEncabezado for rows 1
 * and 2, writes column titles on row 4 and writes data from row 5 down. Cancelling the dialog does
 * nothing, and any exception is shown in a message box while the window stays open.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using ClosedXML.Excel;

namespace BrateMex
{
    public partial class ReportWindow : Window
    {
        public ReportWindow()
        {
            InitializeComponent();
        }

        private void BtnCerrar_Click(object sender, RoutedEventArgs e) => this.Close();

        private void BtnValoracion_Click(object sender, RoutedEventArgs e)
        {
            GenerarExcel("Reporte_Valoracion", (hoja, db) =>
            {
                // Reads every product with no filter, so the report covers the whole table.
                var datos = db.Table<Producto>().ToList();
                CrearEncabezado(hoja, "REPORTE DE VALORACIÓN DE INVENTARIO");

                // Encabezados
                hoja.Cell(4,1).Value = "SKU"; hoja.Cell(4,2).Value = "Producto"; 
                hoja.Cell(4,3).Value = "Categoría"; hoja.Cell(4,4).Value = "Stock";
                hoja.Cell(4,5).Value = "Costo Unit."; hoja.Cell(4,6).Value = "Precio Venta";
                hoja.Cell(4,7).Value = "Valor Costo Total"; hoja.Cell(4,8).Value = "Valor Venta Total";

                // Estilo Encabezado
                var rngEncabezado = hoja.Range("A4:H4");
                rngEncabezado.Style.Font.Bold = true;
                rngEncabezado.Style.Fill.BackgroundColor = XLColor.DarkBlue;
                rngEncabezado.Style.Font.FontColor = XLColor.White;

                // Data starts on row 5, under the row-4 titles, and row 3 stays blank.
                int fila = 5;
                foreach (var p in datos)
                {
                    hoja.Cell(fila, 1).Value = p.SKU;
                    hoja.Cell(fila, 2).Value = p.Nombre;
                    hoja.Cell(fila, 3).Value = p.Categoria;
                    hoja.Cell(fila, 4).Value = p.Stock;
                    hoja.Cell(fila, 5).Value = p.CostoUnitario;
                    hoja.Cell(fila, 6).Value = p.PrecioVenta;
                    // Totals are computed here rather than as formulas; for example, stock 3 at
                    // unit cost 12.50 writes 37.50.
                    hoja.Cell(fila, 7).Value = p.Stock * p.CostoUnitario;
                    hoja.Cell(fila, 8).Value = p.Stock * p.PrecioVenta;

                    // Formato Moneda
                    hoja.Cell(fila, 5).Style.NumberFormat.Format = "$ #,##0.00";
                    hoja.Cell(fila, 6).Style.NumberFormat.Format = "$ #,##0.00";
                    hoja.Cell(fila, 7).Style.NumberFormat.Format = "$ #,##0.00";
                    hoja.Cell(fila, 8).Style.NumberFormat.Format = "$ #,##0.00";
                    fila++;
                }
                
                // Totales
                hoja.Cell(fila, 6).Value = "TOTALES:"; hoja.Cell(fila, 6).Style.Font.Bold = true;
                // The sum range always ends on the last data row, which is fila-1 after the loop.
                // With no products there is no data row, so both totals are written as 0.
                if (datos.Count == 0)
                {
                    hoja.Cell(fila, 7).Value = 0;
                    hoja.Cell(fila, 8).Value = 0;
                }
                else
                {
                    // With two products the loop leaves fila at 7, so G7 receives SUM(G5:G6).
                    hoja.Cell(fila, 7).FormulaA1 = $"SUM(G5:G{fila-1})"; 
                    hoja.Cell(fila, 8).FormulaA1 = $"SUM(H5:H{fila-1})";
                }
                // Bold and currency format are applied to both total cells, whether they hold
                // zeros or formulas.
                hoja.Range(fila, 7, fila, 8).Style.Font.Bold = true;
                hoja.Range(fila, 7, fila, 8).Style.NumberFormat.Format = "$ #,##0.00";

                // Runs after all rows and totals are written so the widths fit the final contents.
                hoja.Columns().AdjustToContents();
            });
        }

        private void BtnCritico_Click(object sender, RoutedEventArgs e)
        {
            GenerarExcel("Reporte_Faltantes", (hoja, db) =>
            {
                // Uses less-than-or-equal, so a product whose stock exactly equals its minimum,
                // such as 5 and 5, is listed.
                var datos = db.Table<Producto>().Where(p => p.Stock <= p.StockMinimo).ToList();
                CrearEncabezado(hoja, "ALERTA DE REPOSICIÓN - STOCK CRÍTICO");

                hoja.Cell(4,1).Value = "SKU"; hoja.Cell(4,2).Value = "Producto";
                hoja.Cell(4,3).Value = "Ubicación"; hoja.Cell(4,4).Value = "Stock Actual";
                hoja.Cell(4,5).Value = "Mínimo Requerido"; hoja.Cell(4,6).Value = "Estado";

                var rngEncabezado = hoja.Range("A4:F4");
                rngEncabezado.Style.Font.Bold = true;
                rngEncabezado.Style.Fill.BackgroundColor = XLColor.DarkRed;
                rngEncabezado.Style.Font.FontColor = XLColor.White;

                int fila = 5;
                foreach (var p in datos)
                {
                    hoja.Cell(fila, 1).Value = p.SKU;
                    hoja.Cell(fila, 2).Value = p.Nombre;
                    // A null location is shown as N/A instead of an empty cell.
                    hoja.Cell(fila, 3).Value = p.Ubicacion ?? "N/A";
                    hoja.Cell(fila, 4).Value = p.Stock;
                    hoja.Cell(fila, 5).Value = p.StockMinimo;
                    // Every listed row is marked URGENTE because the query already kept only
                    // critical products.
                    hoja.Cell(fila, 6).Value = "URGENTE";
                    hoja.Cell(fila, 6).Style.Font.Bold = true;
                    hoja.Cell(fila, 6).Style.Font.FontColor = XLColor.Red;
                    fila++;
                }
                hoja.Columns().AdjustToContents();
            });
        }

        private void BtnRotacion_Click(object sender, RoutedEventArgs e)
        {
            GenerarExcel("Reporte_Movimientos", (hoja, db) =>
            {
                // Sorts newest first, so the most recent movement lands on row 5.
                var datos = db.Table<Movimiento>().OrderByDescending(m => m.Fecha).ToList();
                CrearEncabezado(hoja, "HISTORIAL DE MOVIMIENTOS Y ROTACIÓN");

                hoja.Cell(4,1).Value = "Fecha"; hoja.Cell(4,2).Value = "Tipo";
                hoja.Cell(4,3).Value = "SKU"; hoja.Cell(4,4).Value = "Producto";
                hoja.Cell(4,5).Value = "Cantidad"; hoja.Cell(4,6).Value = "Motivo";

                var rngEncabezado = hoja.Range("A4:F4");
                rngEncabezado.Style.Font.Bold = true;
                rngEncabezado.Style.Fill.BackgroundColor = XLColor.Teal;
                rngEncabezado.Style.Font.FontColor = XLColor.White;

                int fila = 5;
                foreach (var m in datos)
                {
                    hoja.Cell(fila, 1).Value = m.Fecha;
                    hoja.Cell(fila, 2).Value = m.Tipo;
                    hoja.Cell(fila, 3).Value = m.SKU;
                    hoja.Cell(fila, 4).Value = m.ProductoNombre;
                    hoja.Cell(fila, 5).Value = m.Cantidad;
                    hoja.Cell(fila, 6).Value = m.Motivo;

                    // Colores según tipo
                    if (m.Tipo == "ENTRADA") hoja.Cell(fila, 2).Style.Font.FontColor = XLColor.Green;
                    if (m.Tipo == "SALIDA") hoja.Cell(fila, 2).Style.Font.FontColor = XLColor.Red;
                    
                    fila++;
                }
                hoja.Columns().AdjustToContents();
            });
        }

        // --- TOOLBOX ---
        private void GenerarExcel(string nombreArchivo, Action<IXLWorksheet, SQLite.SQLiteConnection> logicaReporte)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Excel|*.xlsx";
            // The suggested name adds today's date as yyyyMMdd, and the xlsx filter supplies the
            // extension.
            sfd.FileName = $"{nombreArchivo}_{DateTime.Now:yyyyMMdd}";

            // ShowDialog returns a nullable bool, and only true continues, so a cancel or close
            // produces no file.
            if (sfd.ShowDialog() == true)
            {
                try
                {
                    // The using blocks dispose the connection and the workbook even if the lambda
                    // or the save throws, and the save happens inside them before disposal.
                    using (var db = DatabaseHelper.GetConnection())
                    using (var workbook = new XLWorkbook())
                    {
                        var hoja = workbook.Worksheets.Add("Reporte");
                        logicaReporte(hoja, db);
                        workbook.SaveAs(sfd.FileName);
                    }
                    // Reached only after SaveAs succeeds, and the window closes only on success,
                    // while the catch below leaves it open for another try.
                    MessageBox.Show("Reporte generado exitosamente.", "BelreRex Reports", MessageBoxButton.OK, MessageBoxImage.Information);
                    this.Close();
                }
                catch (Exception ex) { MessageBox.Show("Error: " + ex.Message); }
            }
        }

        /// <summary>
        /// Fills rows 1 and 2 with the fixed title and the report name, and puts the issue time in
        /// E1 and F1, outside the merged area.
        /// </summary>
        private void CrearEncabezado(IXLWorksheet hoja, string titulo)
        {
            hoja.Cell("A1").Value = "BELREREX STUDIO INVENTORY";
            hoja.Cell("A1").Style.Font.Bold = true;
            hoja.Cell("A1").Style.Font.FontSize = 14;
            
            hoja.Cell("A2").Value = titulo;
            hoja.Cell("A2").Style.Font.FontSize = 12;
            hoja.Cell("A2").Style.Font.FontColor = XLColor.Gray;

            hoja.Cell("E1").Value = "Fecha Emisión:"; 
            // The g format gives the short date and time in the current culture.
            hoja.Cell("F1").Value = DateTime.Now.ToString("g");
            
            // Merging happens after the values are set, and the merged ranges keep the text in A1
            // and A2 spread across columns A to D.
            hoja.Range("A1:D1").Merge();
            hoja.Range("A2:D2").Merge();
        }
    }
}
