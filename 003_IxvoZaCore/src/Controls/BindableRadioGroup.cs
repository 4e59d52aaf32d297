/*
 * Builds radio buttons from ItemsSource and keeps SelectedIndex and the checked button in step
 * both ways. A new list rebuilds the buttons and reapplies the index. A new index checks its
 * button. A checked button unchecks the others, writes its index back and raises CheckedChanged.
 */
using IxvoZa.Core.Events;
using System;
using System.Collections;
using Xamarin.Forms;

namespace IxvoZa.Core.Controls
{
    /// <summary>
    /// One radio button per item of ItemsSource, at most one checked. Each button's Id is its
    /// index; CheckedChanged is raised with the checked button as sender and its index.
    /// </summary>
    public class BindableRadioGroup : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(BindableRadioGroup), null,
                propertyChanged: (objeto, antigo, novo) => ((BindableRadioGroup)objeto).CriarBotoes());

        /// <summary>
        /// TwoWay, so an index chosen by a tap flows back to a bound source; the default -1 checks
        /// no button.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(BindableRadioGroup), -1, BindingMode.TwoWay,
                propertyChanged: (objeto, antigo, novo) => ((BindableRadioGroup)objeto).Marcar((int)novo));

        public event EventHandler<int> CheckedChanged;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        private void CriarBotoes()
        {
            Children.Clear();
            if (ItemsSource == null)
                return;
            foreach (var item in ItemsSource)
            {
                // Id is the position taken from Children.Count before the add; the third item, for
                // example, gets Id 2, which SelectedIndex and CheckedChanged then report.
                var radio = new CustomRadioButton { Id = Children.Count, Text = item?.ToString() };
                radio.CheckedChanged += RadioCheckedChanged;
                // Without a platform renderer a tap is what checks the button.
                var toque = new TapGestureRecognizer();
                toque.Tapped += (sender, e) => radio.Checked = true;
                radio.GestureRecognizers.Add(toque);
                Children.Add(radio);
            }
            // Reapplies the index kept from before the rebuild; if the new list is shorter, the
            // index stays in SelectedIndex but checks nothing.
            Marcar(SelectedIndex);
        }

        private void Marcar(int indice)
        {
            // Skipping an already checked button stops the SelectedIndex write in
            // RadioCheckedChanged from setting Checked again.
            if (indice >= 0 && indice < Children.Count && !((CustomRadioButton)Children[indice]).Checked)
                ((CustomRadioButton)Children[indice]).Checked = true;
        }

        private void RadioCheckedChanged(object sender, EventArgs<bool> e)
        {
            // Unchecking raises this handler too; only a check is acted on, so unchecking the
            // other buttons does not report or reselect anything.
            if (!e.Value)
                return;
            var radio = (CustomRadioButton)sender;
            foreach (CustomRadioButton outro in Children)
            {
                if (outro != radio && outro.Checked)
                    outro.Checked = false;
            }
            SelectedIndex = radio.Id;
            CheckedChanged?.Invoke(radio, radio.Id);
        }
    }
}
