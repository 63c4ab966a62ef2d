using SQLite; // Necesario para las anotaciones de base de datos

namespace BrateMex
{
    /// <summary>
    /// SQLite-net maps this class to a table. Properties added later become columns on the next
    /// CreateTable.
    /// </summary>
    public class Producto
    {
        /// <summary>
        /// Id is assigned on Insert. Update and Find rely on it, while imports match rows by SKU.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        // Datos de Inventario
        /// <summary>
        /// The index speeds up SKU lookups but does not enforce uniqueness.
        /// </summary>
        [Indexed] // Buscar por SKU será muy rápido
        public string SKU { get; set; }
        public string Nombre { get; set; }
        public string Categoria { get; set; } // General, Limpieza, Bebidas...
        public string Ubicacion { get; set; } // Pasillo 1, Estante B...
        /// <summary>
        /// UnidadMedida and Notas are not read or written by import, export or the grid.
        /// </summary>
        public string UnidadMedida { get; set; } // Caja, Unidad, Kg...

        // Datos Financieros
        public decimal CostoUnitario { get; set; }
        public decimal PrecioVenta { get; set; }

        // Control de Stock
        public int Stock { get; set; }
        /// <summary>
        /// An alert is raised when Stock is strictly below this value.
        /// </summary>
        public int StockMinimo { get; set; }

        // Metadatos extra
        public string Notas { get; set; }
    }
}
