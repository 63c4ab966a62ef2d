/*
 * Record of one stock change, stored in its own SQLite table. Each row keeps the SKU, a copy of
 * the product name, the movement type, the quantity, the date and the reason.
 */
using System;
using SQLite;

namespace BrateMex
{
    public class Movimiento
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string SKU { get; set; }
        public string ProductoNombre { get; set; } // Copia por seguridad
        public string Tipo { get; set; } = "AJUSTE"; // ENTRADA, SALIDA, AJUSTE
        public int Cantidad { get; set; }

        public DateTime Fecha { get; set; }
        public string Motivo { get; set; }
    }
}
