namespace IxvoZa.Core.Models
{
    public enum TiposPesquisaPergunta    
    {
        //Valores devem bater com os ID's da tabela Pesquisa Pergunta da base
        RADIO = 1,  
        /// <summary>
        /// Explicit numbers, so reordering members keeps the stored values unchanged.
        /// </summary>
        CHECK = 2,
        TEXT = 3
    }
}
