/*
 * A stack layout whose drawing hook gives handlers a callback that takes image bytes.
 */
using System;
using Xamarin.Forms;

namespace IxvoZa.Core.Controls
{
    public class OBROVANStackLayout : StackLayout
    {
        public DrawImageHandler OnDrawing;
        public delegate void DrawImageHandler(Action<byte[]> action);
    }
}
