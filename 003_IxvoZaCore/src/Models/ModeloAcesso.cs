namespace IxvoZa.Core.Models
{
    /// <summary>
    /// Page ids recorded by the access log; the schedule logs 3 and the income-tax page 1.
    /// </summary>
    public static class ModeloAcesso
    {
        public const int AcessarTelasUtilidades = 2;
    }
}
