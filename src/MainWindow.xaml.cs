using Microsoft.Win32;
using SQLite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace BrateMex
{
    public partial class MainWindow : Window
    {
        // Variable para evitar bucles infinitos en el evento de edición
        private bool _guardandoEdicion = false;

        /// <summary>
        /// The database must exist before CargarDatos reads the Producto table.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            DatabaseHelper.InitializeDatabase();
            CargarDatos();
        }

        /// <summary>
        /// Rebinds the grid to a fresh list read from the database. In-memory edits that were never
        /// saved are replaced.
        /// </summary>
        private void CargarDatos()
        {
            using (var db = DatabaseHelper.GetConnection())
            {
                var items = db.Table<Producto>().ToList();
                dgProductos.ItemsSource = items;
            }
            // Actualizar gráfico y tarjetas al mismo tiempo
            ActualizarReportes();
        }

        // --- LÓGICA UNIFICADA (Métricas + Gráfico de Barras) ---
        private void ActualizarReportes()
        {
            using (var db = DatabaseHelper.GetConnection())
            {
                // This reads the table again rather than reusing the grid list, so the totals
                // match what is stored.
                var todos = db.Table<Producto>().ToList();

                // 1. MÉTRICAS
                decimal valorTotal = todos.Sum(p => p.PrecioVenta * p.Stock);
                int totalItems = todos.Sum(p => p.Stock);
                // Strict comparison: a product with Stock 5 and StockMinimo 5 is not an alert.
                var alertas = todos.Where(p => p.Stock < p.StockMinimo).ToList();

                // Actualizar UI Tarjetas
                txtValorTotal.Text = valorTotal.ToString("C");
                txtTotalProductos.Text = totalItems.ToString();
                txtAlertas.Text = alertas.Count.ToString();
                lstFaltantes.ItemsSource = alertas;

                // 2. GRÁFICO DE BARRAS
                MainPlot.Plot.Clear(); 

                // Agrupar inventario por nombre de categoría, calculando el TOTAL de unidades en cada una
                var datosGrafico = todos
                    .GroupBy(p => string.IsNullOrWhiteSpace(p.Categoria) ? "Sin Categoría" : p.Categoria.Trim())
                    .Select(g => new { Categoria = g.Key, TotalStock = g.Sum(p => p.Stock) })
                    .OrderByDescending(x => x.TotalStock)
                    .ToList();

                // With no products, the plot is only cleared and refreshed, and no axes are set
                // up.
                if (datosGrafico.Any())
                {
                    // Bars are placed at x = 0..n-1 in descending total order. The ticks below use
                    // the same index, so label i sits under bar i.
                    double[] valores = datosGrafico.Select(d => (double)d.TotalStock).ToArray();
                    
                    var bars = MainPlot.Plot.Add.Bars(valores);
                    foreach (var bar in bars.Bars)
                    {
                        bar.FillColor = ScottPlot.Color.FromHex("#673AB7"); // Púrpura principal
                    }

                    // Asignar los nombres de las categorías al pie de las barras
                    var ticks = new ScottPlot.Tick[datosGrafico.Count];
                    for (int i = 0; i < datosGrafico.Count; i++)
                    {
                        ticks[i] = new ScottPlot.Tick(i, datosGrafico[i].Categoria);
                    }

                    // Manual ticks replace the numeric labels with category names. For example,
                    // {Bebidas: 40, Sin Categoría: 12} gives ticks at 0 and 1.
                    MainPlot.Plot.Axes.Bottom.TickGenerator = new ScottPlot.TickGenerators.NumericManual(ticks);
                    MainPlot.Plot.HideGrid();
                    MainPlot.Plot.Axes.Bottom.Label.Text = "Categorías";
                    MainPlot.Plot.Axes.Left.Label.Text = "Cantidad en Stock";
                    MainPlot.Plot.Axes.Bottom.TickLabelStyle.Rotation = 15;
                    // A bottom margin of 0 keeps the bars starting on the axis line instead of
                    // floating above it.
                    MainPlot.Plot.Axes.Margins(left: 0.05, right: 0.05, bottom: 0, top: 0.07);
                }

                // ScottPlot redraws only when Refresh is called, so this runs even when nothing
                // was added.
                MainPlot.Refresh();
            }
        }

        // --- IMPORTACIÓN INTELIGENTE (EXCEL Y CSV UNIVERSAL) ---
        private void btnImportar_Click(object sender, RoutedEventArgs e)
        {
            // Files with extension .csv are read as CSV. Every other file, including .xlsx, goes
            // to ClosedXML.
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = "Archivos de Datos|*.xlsx;*.csv", // Aceptamos ambos
                Title = "Selecciona el inventario a cargar"
            };

            if (openFileDialog.ShowDialog() == true)
            {
                try
                {
                    string path = openFileDialog.FileName;
                    List<Producto> nuevosProductos;

                    // DETECCIÓN DE FORMATO AUTOMÁTICA
                    if (path.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
                    {
                        nuevosProductos = LeerCSV(path);
                    }
                    else
                    {
                        nuevosProductos = LeerExcel(path);
                    }

                    // An empty list means no row had both a SKU and a usable shape, so nothing is
                    // written.
                    if (nuevosProductos.Count == 0)
                    {
                        MessageBox.Show("El archivo parece estar vacío o no tiene el formato correcto.", "Aviso", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    // Proceder con la lógica de base de datos
                    ProcesarListaDeProductos(nuevosProductos);
                }
                catch (Exception ex)
                {
                    // This catches read failures and database failures from
                    // ProcesarListaDeProductos, for example a locked xlsx file.
                    MessageBox.Show("Error crítico: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        // Método auxiliar para no repetir código de guardado
        private void ProcesarListaDeProductos(List<Producto> nuevosProductos)
        {
            // The conflict check and the writes use one connection, so the transaction below
            // covers every insert and update.
            using (var db = DatabaseHelper.GetConnection())
            {
                // 1. Obtener SKUs existentes para verificar conflictos
                var skusExistentes = db.Table<Producto>()
                                       .ToList()
                                       .Select(p => p.SKU)
                                       .Where(s => !string.IsNullOrWhiteSpace(s))
                                       .ToHashSet();

                // 2. Detectar si hay duplicados en el archivo que se está subiendo
                // A SKU repeated in the file counts too: its second row matches the first one's insert.
                bool hayDuplicados = nuevosProductos.Any(p => !string.IsNullOrWhiteSpace(p.SKU) && skusExistentes.Contains(p.SKU))
                                     || nuevosProductos.GroupBy(p => p.SKU).Any(g => g.Count() > 1);
                // Meaningful only when hayDuplicados is true. Otherwise no existing SKU is ever
                // matched.
                bool sumarStock = false;

                // 3. Si hay conflictos, abrir el diálogo preguntado
                if (hayDuplicados)
                {
                    ConflictDialog dialog = new ConflictDialog();
                    // The dialog is modal. The return value is not used; only Seleccion decides
                    // what happens next.
                    dialog.ShowDialog(); // Esto detiene la ejecución hasta que el usuario decida

                    if (dialog.Seleccion == AccionConflicto.Cancelar)
                    {
                        return; // Abortar importación si el usuario cancela
                    }

                    // Any choice other than Sumar or Cancelar is treated as replace.
                    sumarStock = (dialog.Seleccion == AccionConflicto.Sumar);
                }

                // 4. Procesamiento por Bloques (Transacciones de SQLite)
                int contNuevos = 0;
                // These counters are changed inside the transaction lambda and read after it
                // returns.
                int contActualizados = 0;

                // Todo esto se guarda atómicamente
                db.RunInTransaction(() =>
                {
                    // If any iteration throws, RunInTransaction rolls back every row and movement
                    // from this import.
                    foreach (var producto in nuevosProductos)
                    {
                        // Rows without a SKU cannot be matched or logged, so they are skipped.
                        if (string.IsNullOrWhiteSpace(producto.SKU)) continue;

                        // Buscar si ya existe en la BD
                        var existente = db.Table<Producto>().FirstOrDefault(p => p.SKU == producto.SKU);

                        // This lookup is repeated per row, so a SKU that appears twice in the file
                        // matches the row inserted earlier in the same loop.
                        if (existente != null)
                        {
                            // Si existe y el usuario decidió sumar o reemplazar:
                            if (hayDuplicados) // O sea, si seleccionó una acción
                            {
                                // Captured before the change so that replace mode can log the real
                                // difference.
                                int stockAntes = existente.Stock;
                                string tipoMov = "AJUSTE";
                                int cantidadMov = 0;

                                if (sumarStock)
                                {
                                    // Sum mode example: stored 10 plus a file value of 4 gives 14,
                                    // logged as ENTRADA 4.
                                    existente.Stock += producto.Stock;
                                    tipoMov = "ENTRADA";
                                    cantidadMov = producto.Stock;
                                }
                                else
                                {
                                    // Replace mode example: stored 10 and a file value of 4 gives
                                    // 4, logged as SALIDA 6. An equal value logs nothing.
                                    existente.Stock = producto.Stock;
                                    int diferencia = existente.Stock - stockAntes;
                                    if (diferencia > 0) { tipoMov = "ENTRADA"; cantidadMov = diferencia; }
                                    else if (diferencia < 0) { tipoMov = "SALIDA"; cantidadMov = Math.Abs(diferencia); }
                                    else { tipoMov = "AJUSTE"; cantidadMov = 0; }
                                }

                                existente.Nombre = producto.Nombre;
                                existente.PrecioVenta = producto.PrecioVenta;
                                existente.Categoria = producto.Categoria;
                                existente.CostoUnitario = producto.CostoUnitario;
                                existente.Ubicacion = producto.Ubicacion;
                                // Imported rows always end with StockMinimo 5, whatever value was
                                // stored before.
                                existente.StockMinimo = 5;

                                // The descriptive fields are overwritten by the file values even
                                // in sum mode.
                                db.Update(existente);
                                contActualizados++;

                                // REGISTRO INMUTABLE DEL MOVIMIENTO
                                if (cantidadMov > 0)
                                {
                                    // A movement is written only when the quantity changed.
                                    // Cantidad is always positive, and the direction is kept in
                                    // Tipo.
                                    db.Insert(new Movimiento
                                    {
                                        SKU = existente.SKU,
                                        ProductoNombre = existente.Nombre,
                                        Tipo = tipoMov,
                                        Cantidad = cantidadMov,
                                        Fecha = DateTime.Now,
                                        Motivo = sumarStock ? "Importación (Suma)" : "Importación (Reemplazo)"
                                    });
                                }
                            }
                        }
                        else
                        {
                            // Si no existe, es nuevo: Crear incondicionalmente
                            producto.StockMinimo = 5;
                            // Insert assigns the auto-increment Id to producto. The movement below
                            // records the full imported stock as the starting entry.
                            db.Insert(producto);
                            contNuevos++;

                            // REGISTRO INMUTABLE (BASE INICIAL DE CARGA)
                            db.Insert(new Movimiento
                            {
                                SKU = producto.SKU,
                                ProductoNombre = producto.Nombre,
                                Tipo = "ENTRADA",
                                Cantidad = producto.Stock,
                                Fecha = DateTime.Now,
                                Motivo = "Inventario Inicial (Importación)"
                            });
                        }
                    }
                });

                // 5. Actualizar la interfaz en memoria
                CargarDatos();

                // 6. Reporte informativo de progreso al usuario
                string resumen = $"¡Proceso terminado con éxito!\n\n" +
                                 $"🆕 Nuevos creados: {contNuevos}";

                // The updated line appears only when at least one existing SKU was touched.
                if (contActualizados > 0)
                {
                    string accion = sumarStock ? "sumado" : "reemplazado";
                    resumen += $"\n🔄 Actualizados ({accion}): {contActualizados}";
                }

                MessageBox.Show(resumen, "Importación Exitosa", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        // --- MOTORES DE LECTURA INDEPENDIENTES ---

        // 1. EXCEL (.xlsx)
        private List<Producto> LeerExcel(string ruta)
        {
            // Only the first worksheet is read. The first used row is treated as the header.
            var lista = new List<Producto>();
            using (var workbook = new ClosedXML.Excel.XLWorkbook(ruta))
            {
                var hoja = workbook.Worksheet(1);
                // RangeUsed returns null for an empty sheet. Cell numbers below are relative to
                // the start of the used range.
                var filasUsadas = hoja.RangeUsed();
                
                if (filasUsadas == null) return lista;

                // Empieza en fila 2 (salta encabezado)
                foreach (var fila in filasUsadas.RowsUsed().Skip(1))
                {
                    // Any conversion failure, such as text in the price or stock column, drops
                    // only that row.
                    try 
                    {
                        var p = new Producto
                        {
                            SKU = fila.Cell(1).GetValue<string>()?.Trim(), // Columna A
                            Nombre = fila.Cell(2).GetValue<string>()?.Trim(), // Columna B
                            Categoria = fila.Cell(3).GetValue<string>()?.Trim(), // Columna C
                            PrecioVenta = fila.Cell(4).GetValue<decimal>(), // Columna D
                            Stock = fila.Cell(5).GetValue<int>(), // Columna E
                            CostoUnitario = fila.Cell(6).IsEmpty() ? 0 : fila.Cell(6).GetValue<decimal>(), // Columna F
                            Ubicacion = fila.Cell(7).IsEmpty() ? "Bodega General" : fila.Cell(7).GetValue<string>()?.Trim() // Columna G
                        };
                        // Rows without a SKU are left out, matching the CSV reader.
                        if (!string.IsNullOrWhiteSpace(p.SKU)) lista.Add(p);
                    }
                    catch { /* Ignorar fila malformada */ }
                }
            }
            return lista;
        }

        // 2. CSV (Texto Plano con coma o punto y coma)
        private List<Producto> LeerCSV(string ruta)
        {
            var lista = new List<Producto>();
            // The whole file is loaded into memory. The header line is always skipped, even if it
            // holds data.
            string[] lineas = File.ReadAllLines(ruta);
            // The header decides the separator, so a decimal comma in a ';' file stays in its column.
            char separador = lineas.Length > 0 && lineas[0].Contains(';') ? ';' : ',';

            // Saltamos la primera línea (encabezados) con Skip(1)
            foreach (var linea in lineas.Skip(1))
            {
                if (string.IsNullOrWhiteSpace(linea)) continue;

                // CSV usa comas normales, no conversiones de Excel
                // Soportamos punto y coma (;) o coma (,)
                var columnas = linea.Split(separador);
                int cantidadColumnas = columnas.Length;

                try
                {
                    var p = new Producto();
                    // Lines with fewer than 5 columns leave SKU null and are dropped by the check
                    // below.
                    if (cantidadColumnas >= 5)
                    {
                        p.SKU = columnas[0].Trim();
                        p.Nombre = columnas[1].Trim();
                        p.Categoria = columnas[2].Trim();
                        // A comma can only reach here from a ';' file, where it is the decimal mark.
                        p.PrecioVenta = ParseDecimalFlexible(columnas[3].Replace(',', '.'));
                        // Unparseable numbers become 0 instead of rejecting the row.
                        p.Stock = ParseIntFlexible(columnas[4]);

                        if (cantidadColumnas >= 6)
                        {
                            p.CostoUnitario = ParseDecimalFlexible(columnas[5].Replace(',', '.'));
                        }

                        if (cantidadColumnas >= 7)
                        {
                            p.Ubicacion = columnas[6].Trim();
                        }
                        else {
                            // Six-column lines still get the default location, the same as an
                            // empty column G in Excel.
                            p.Ubicacion = "Bodega General";
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(p.SKU)) lista.Add(p);
                }
                catch { /* Ignorar error en fila */ }
            }
            return lista;
        }

        // --- EXPORTACIÓN DUAL (Excel o CSV) ---
        private void btnExportar_Click(object sender, RoutedEventArgs e)
        {
            // Permitimos guardar en ambos formatos
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = "Archivo Excel|*.xlsx|Archivo CSV (Texto plano)|*.csv",
                Title = "Guardar respaldo de inventario",
                FileName = $"Inventario_{DateTime.Now:yyyyMMdd_HHmm}"
            };

            // The extension the user picks decides the format. Any extension other than .csv is
            // written as xlsx.
            if (saveFileDialog.ShowDialog() == true)
            {
                try
                {
                    using (var db = DatabaseHelper.GetConnection())
                    {
                        // The data is read from the database, not the grid, so unsaved grid edits
                        // are not exported.
                        var todos = db.Table<Producto>().ToList();
                        string ruta = saveFileDialog.FileName;

                        // Decisión automática basada en la extensión
                        if (ruta.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
                        {
                            // The CSV header and column order match what LeerCSV reads back: SKU,
                            // name, category, price, stock, cost, location.
                            ExportarComoCSV(ruta, todos);
                        }
                        else
                        {
                            ExportarComoExcel(ruta, todos);
                        }
                    }
                    MessageBox.Show("¡Respaldo exportado con éxito!", "BelreRex System", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error al exportar: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void btnReporte_Click(object sender, RoutedEventArgs e)
        {
            ReportWindow reportWin = new ReportWindow();
            reportWin.ShowDialog(); // ShowDialog bloquea la ventana de atrás hasta que se cierre el reporte
        }

        // Motor 1: Excel .xlsx
        private void ExportarComoExcel(string ruta, List<Producto> lista)
        {
            // The workbook layout, with headers in row 1 and columns A to G, is the same one
            // LeerExcel expects.
            using (var workbook = new ClosedXML.Excel.XLWorkbook())
            {
                var hoja = workbook.Worksheets.Add("Inventario");
                // Encabezados
                hoja.Cell(1, 1).Value = "SKU";
                hoja.Cell(1, 2).Value = "Nombre";
                hoja.Cell(1, 3).Value = "Categoria";
                hoja.Cell(1, 4).Value = "Precio Venta";
                hoja.Cell(1, 5).Value = "Stock";
                hoja.Cell(1, 6).Value = "Costo Unit.";
                hoja.Cell(1, 7).Value = "Ubicación";

                // Darle negrita a la cabecera
                hoja.Range("A1:G1").Style.Font.Bold = true;
                hoja.Range("A1:G1").Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.LightGray;

                for (int i = 0; i < lista.Count; i++)
                {
                    // Row i + 2 because row 1 holds the headers.
                    hoja.Cell(i + 2, 1).Value = lista[i].SKU;
                    hoja.Cell(i + 2, 2).Value = lista[i].Nombre;
                    hoja.Cell(i + 2, 3).Value = lista[i].Categoria;
                    hoja.Cell(i + 2, 4).Value = lista[i].PrecioVenta;
                    hoja.Cell(i + 2, 5).Value = lista[i].Stock;
                    hoja.Cell(i + 2, 6).Value = lista[i].CostoUnitario;
                    hoja.Cell(i + 2, 7).Value = lista[i].Ubicacion;
                }
                // Widths are adjusted after all rows are written, so they fit the longest value.
                hoja.Columns().AdjustToContents();
                workbook.SaveAs(ruta);
            }
        }

        // Motor 2: CSV nativo
        private void ExportarComoCSV(string ruta, List<Producto> lista)
        {
            // Usamos StreamWriter para escribir texto línea por línea
            // Usamos "false" en el constructor para sobrescribir el archivo
            using (var writer = new StreamWriter(ruta, false, System.Text.Encoding.UTF8))
            {
                // Escribir Encabezados
                writer.WriteLine("SKU,Producto,Categoría,PrecioVenta,Stock,Costo,Ubicacion");

                // Commas are replaced with spaces so each line keeps exactly 7 fields for LeerCSV.
                // The SKU itself is written unchanged.
                foreach (var p in lista)
                {
                    // Limpieza básica: Si el nombre tiene coma, la reemplazamos por espacio
                    // para no romper el CSV, o podrías usar comillas dobles.
                    string nombreLimpio = p.Nombre?.Replace(",", " ") ?? "";
                    string cateLimpio = p.Categoria?.Replace(",", " ") ?? "";

                    // Invariant Culture asegura que los decimales usen PUNTO (.)
                    string precio = p.PrecioVenta.ToString(CultureInfo.InvariantCulture);
                    // Invariant formatting writes "12.5" on any system locale, which
                    // ParseDecimalFlexible reads on its first attempt.
                    string costo = p.CostoUnitario.ToString(CultureInfo.InvariantCulture);
                    string ubi = p.Ubicacion?.Replace(",", " ") ?? "";

                    // Armar la línea
                    string linea = $"{p.SKU},{nombreLimpio},{cateLimpio},{precio},{p.Stock},{costo},{ubi}";
                    writer.WriteLine(linea);
                }
            }
        }

        // --- LÓGICA DINÁMICA DE CELDAS AL EDITAR ---
        private void dgProductos_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            // Solo actuamos cuando el usuario acaba de confirmar una edición (Clic fuera o Enter)
            if (e.EditAction == DataGridEditAction.Commit)
            {
                // The bound item holds the committed cell values at this point. The database row
                // is still the old one.
                Producto productoEditado = e.Row.Item as Producto;
                if (productoEditado == null) return;

                // Evitar que se recalcule varias veces seguidas si el evento de pérdida de foco vibra
                if (_guardandoEdicion) return;
                // This flag blocks a second commit until the queued save has run.
                _guardandoEdicion = true;

                // Ejecutamos la lógica DB de forma asíncrona fluida sin trabar la grilla
                Dispatcher.InvokeAsync(() =>
                {
                    try
                    {
                        GuardarEdicionInteligente(productoEditado);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error al guardar la edición: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    finally
                    {
                        // The flag is cleared in finally, so a failed save does not block later
                        // edits.
                        _guardandoEdicion = false;
                    }
                }, System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// This compares against the stored row before updating, so the stock change is logged once
        /// with its real difference.
        /// </summary>
        private void GuardarEdicionInteligente(Producto productoNuevo)
        {
            using (var db = DatabaseHelper.GetConnection())
            {
                var productoOriginal = db.Find<Producto>(productoNuevo.Id);
                // A row whose Id no longer exists is neither saved nor logged.
                if (productoOriginal == null) return;

                // DETECCIÓN AUTOMÁTICA: Si la celda editada fue 'Stock' y hubo un cambio real
                if (productoOriginal.Stock != productoNuevo.Stock)
                {
                    // Example: stored 8 edited to 3 gives -5, logged as AJUSTE MANUAL with
                    // Cantidad 5 and direction SALIDA in Motivo.
                    int diferencia = productoNuevo.Stock - productoOriginal.Stock;
                    string signo = diferencia > 0 ? "ENTRADA" : "SALIDA";

                    // Registrar el movimiento inmediato en la celda editada
                    db.Insert(new Movimiento
                    {
                        SKU = productoNuevo.SKU,
                        ProductoNombre = productoNuevo.Nombre,
                        Tipo = "AJUSTE MANUAL",
                        Cantidad = Math.Abs(diferencia),
                        Fecha = DateTime.Now,
                        Motivo = "Edición rápida en grilla (" + signo + ")"
                    });
                }

                // Guardar actualización en SQLite
                db.Update(productoNuevo);
            }

            // Refrescar tarjetas y gráfico
            ActualizarReportes();
        }

        // --- REDES DE SEGURIDAD PARA FORMATO DECIMAL ELECTRÓNICO ---

        private decimal ParseDecimalFlexible(string input)
        {
            // Empty or whitespace input counts as 0.
            if (string.IsNullOrWhiteSpace(input)) return 0m;
            // Trimming is needed because CSV columns keep the spaces around the separators.
            input = input.Trim();

            // Intento 1: Decodificar con el estándar de máquina inglés (Punto = Decimal, Ignora miles)
            if (decimal.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal val))
                return val;

            // Intento 2: Decodificar con la cultura local de tu PC (ej: Coma = Decimal)
            if (decimal.TryParse(input, NumberStyles.Any, CultureInfo.CurrentCulture, out val))
                return val;

            // Intento 3: Reemplazar puntos por comas y usar la cultura local
            if (decimal.TryParse(input.Replace(".", ","), NumberStyles.Any, CultureInfo.CurrentCulture, out val))
                return val;

            // Intento 4: Forzar mapeo inglés (Coma = Miles, Punto = Decimal)
            if (decimal.TryParse(input.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                return val;

            // Text that no attempt can read becomes 0 rather than an error.
            return 0m;
        }

        private int ParseIntFlexible(string input)
        {
            // Empty stock is read as 0 units.
            if (string.IsNullOrWhiteSpace(input)) return 0;
            input = input.Trim();

            // Intentar parseo estándar entero plano primero
            if (int.TryParse(input, NumberStyles.Integer, CultureInfo.InvariantCulture, out int val))
                return val;

            // Segundo intento con la cultura local de la PC
            if (int.TryParse(input, NumberStyles.Integer, CultureInfo.CurrentCulture, out val))
                return val;

            return 0;
        }
    }
}
