/*
 * Holds the body, banner, alerta and titulo strings of a push notification.
 */
namespace IxvoZa.Core.Models
{
    public class PushNotification
    {
        public string body { get; set; }
        public string banner { get; set; }
        public string alerta { get; set; }
        public string titulo { get; set; }
    }
}
