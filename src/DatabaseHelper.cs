using SQLite;
using System; // Necesario para DateTime y Path
using System.IO; // Necesario para archivos (File, Path)

namespace BrateMex
{
    /// <summary>
    /// Static access point for the single SQLite file that products and stock movements share.
    /// </summary>
    public class DatabaseHelper
    {
        // Ubicación persistente en Documentos\BelrerexData
        private static string databasePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            "BelrerexData", "inventario_pro.db"
        );

        /// <summary>
        /// Call this before any GetConnection use. CreateTable only adds tables or columns that are
        /// missing, so repeated calls keep existing rows.
        /// </summary>
        public static void InitializeDatabase()
        {
            // Asegurar que la carpeta existe
            string? folder = Path.GetDirectoryName(databasePath);
            // SQLiteConnection will not create missing directories, so the folder is created
            // first.
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            using (var db = new SQLiteConnection(databasePath))
            {
                // Crear tablas si no existen
                db.CreateTable<Producto>();
                db.CreateTable<Movimiento>();
            }
        }

        // Método para obtener una conexión abierta
        public static SQLiteConnection GetConnection()
        {
            // Each call opens a new connection that the caller owns and must dispose. No
            // connection is kept between operations.
            return new SQLiteConnection(databasePath);
        }
    }
}
