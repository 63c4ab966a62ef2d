/*
 * Declares three named options, Cancelar, Sumar and Reemplazar, without behavior.
 */
using SQLite;

namespace BrateMex
{
    public enum AccionConflicto { Cancelar, Sumar, Reemplazar }
}
