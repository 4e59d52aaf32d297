namespace IxvoZa.Core.Models
{
    /// <summary>
    /// Reply of the bank slip PDF request; no field of it is read.
    /// </summary>
    public class Boleto
    {
    }
}
