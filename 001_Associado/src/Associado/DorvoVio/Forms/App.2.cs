namespace Associado.DorvoVio.Forms
{
    public partial class App
    {
    }
}
