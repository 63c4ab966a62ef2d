/*
 * Checks that DatabaseHelper puts its database file under the user's Documents folder and that
 * calling InitializeDatabase a second time keeps existing rows. It points HOME at a new temporary
 * folder, inserts one product and one movement, initializes again, and then checks that each table
 * still holds exactly that row.
 */
using System;
using System.IO;
using Xunit;

namespace BrateMex.Tests
{
    public class DatabaseHelperTests
    {
        [Fact]
        public void InitializeDatabaseCreatesTablesAndKeepsRowsOnSecondCall()
        {
            // On Linux MyDocuments is $HOME/Documents, so the real user's folder is never touched.
            string home = Path.Combine(Path.GetTempPath(), "BrateMexTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
            // Clearing this makes the MyDocuments lookup fall back to the HOME set above.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);

            DatabaseHelper.InitializeDatabase();
            Assert.True(File.Exists(Path.Combine(home, "Documents", "BelrerexData", "inventario_pro.db")));

            using (var db = DatabaseHelper.GetConnection())
            {
                db.Insert(new Producto { SKU = "A-1", Nombre = "Jabón", Categoria = "Limpieza", Stock = 10, StockMinimo = 5, PrecioVenta = 2.5m });
                db.Insert(new Movimiento { SKU = "A-1", ProductoNombre = "Jabón", Tipo = "ENTRADA", Cantidad = 10, Fecha = DateTime.Now, Motivo = "Inventario Inicial (Importación)" });
            }

            // If this second call dropped or re-seeded the tables, the Single checks below would
            // fail.
            DatabaseHelper.InitializeDatabase();

            using (var db = DatabaseHelper.GetConnection())
            {
                var producto = Assert.Single(db.Table<Producto>().ToList());
                Assert.Equal(("A-1", "Jabón", 10, 2.5m), (producto.SKU, producto.Nombre, producto.Stock, producto.PrecioVenta));
                var movimiento = Assert.Single(db.Table<Movimiento>().ToList());
                Assert.Equal(("A-1", "ENTRADA", 10), (movimiento.SKU, movimiento.Tipo, movimiento.Cantidad));
            }
            // Removes the temporary home together with the database created inside it.
            Directory.Delete(home, true);
        }
    }
}
