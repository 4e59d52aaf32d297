using Xamarin.Forms;

namespace IxvoZa.Core.Extensions
{
    public static class BindableObjectExtensions
    {
        /// <summary>
        /// Reads a bindable property already cast to its type.
        /// </summary>
        public static T GetValue<T>(this BindableObject objeto, BindableProperty propriedade)
        {
            return (T)objeto.GetValue(propriedade);
        }
    }
}
