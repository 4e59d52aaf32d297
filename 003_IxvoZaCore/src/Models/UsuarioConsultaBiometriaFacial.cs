using System;
using Xamarin.Forms;
using System.Drawing;
using System.IO;
using IxvoZa.Core.Models;
using Xamarin.Essentials;

namespace IxvoZa.Core.Models
{
    /// <summary>
    /// Request and reply for a face-biometrics check; the photo travels as base64.
    /// </summary>
    public class UsuarioConsultaBiometriaFacial
    {
        public string token { get; set; }
        public int? CodigoDependente { get; set; }
        public int CodigoAssociado { get; set; }
        public int? CodigoElegibilidade { get; set; }
        public int? CodigoFilial { get; set; }
        public sbyte OrigemDigital { get; set; }
        public int? CodigoDependenteTitular { get; set; }
        public string base64Image { get; set; }
        public bool? eleBiometria { get; set; }

        [Newtonsoft.Json.JsonIgnore()]
        private ImageSource image;

        [Newtonsoft.Json.JsonIgnore()]
        public ImageSource Image
        {
            get
            {
                // A value set through the setter is returned as it is; with none, and no
                // base64Image either, there is no image.
                if (image != null || base64Image == null)
                    return image;
                // Otherwise it is built on every read from base64Image; throws if that is not
                // valid base64.
                byte[] _bytes = Convert.FromBase64String(base64Image);
                // The factory makes a fresh stream over the same bytes each time, so the image can
                // be loaded more than once.
                return ImageSource.FromStream(() => new MemoryStream(_bytes));
                
            }
            set
            {
                image = value;
               
            }
        }

    }
}
