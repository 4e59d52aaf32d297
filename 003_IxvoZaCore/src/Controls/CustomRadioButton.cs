/*
 * A radio-button view that exposes its checked state, label text and text color as bindable
 * properties, with defaults of false, empty and black. Setting Checked through the property also
 * notifies any CheckedChanged handler.
 */
using IxvoZa.Core.Events;
using IxvoZa.Core.Extensions;
using System;
using Xamarin.Forms;

namespace IxvoZa.Core.Controls
{
    public class CustomRadioButton : View
    {
        public int Id { get; set; }

        public static readonly BindableProperty CheckedProperty =
        BindableProperty.Create<CustomRadioButton, bool>(p => p.Checked, false, BindingMode.OneWay);

        public static readonly BindableProperty TextProperty =
        BindableProperty.Create<CustomRadioButton, string>(p => p.Text, string.Empty, BindingMode.OneWay);

        public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create<CustomRadioButton, Color>(p => p.TextColor, Color.Black, BindingMode.OneWay);

        /// <summary>
        /// Only the Checked setter raises this, so values that arrive through SetValue or a binding
        /// notify no one.
        /// </summary>
        public EventHandler<EventArgs<bool>> CheckedChanged;
        public bool Checked
        {
            get { return this.GetValue<bool>(CheckedProperty); }
            set
            {
                // It fires on every assignment, even when the new value equals the old one.
                SetValue(CheckedProperty, value);
                if (CheckedChanged != null)
                    CheckedChanged.Invoke(this, value);
            }
        }

        public string Text
        {
            get { return this.GetValue<string>(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        public Color TextColor
        {
            get { return this.GetValue<Color>(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }
    }
}
