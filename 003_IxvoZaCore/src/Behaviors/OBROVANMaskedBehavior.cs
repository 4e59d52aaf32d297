/*
 * Applies a fixed-character mask to an Entry as the user types. Setting Mask rebuilds positions,
 * which maps the index of each non-'X' mask character to that character, or sets it to null for an
 * empty mask. Attaching subscribes to TextChanged and, when a mask is set, switches the Entry to
 * the numeric keyboard; detaching undoes both. On each text change, input longer than the mask
 * loses its last character, and any missing literal is inserted at its index.
 */
using System.Collections.Generic;

using Xamarin.Forms;

namespace IxvoZa.Core.Behaviors
{
    public class OBROVANMaskedBehavior : Behavior<Entry>
    {
        string mask = "";

        public string Mask
        {
            get { return mask; }
            set
            {
                mask = value;
                // run new setup logic
                SetPositions();
            }
        }

        IDictionary<int, char> positions;

        protected override void OnAttachedTo(Entry entry)
        {
            if (!string.IsNullOrEmpty(Mask))
            {
                entry.Keyboard = Keyboard.Numeric;
            }

            entry.TextChanged += OnEntryTextChanged;

            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            if (!string.IsNullOrEmpty(Mask))
            {
                entry.Keyboard = Keyboard.Default;
            }

            entry.TextChanged -= OnEntryTextChanged;

            base.OnDetachingFrom(entry);
        }

        void SetPositions()
        {
            if (string.IsNullOrEmpty(Mask))
            {
                positions = null;
                return;
            }

            var newPositions = new Dictionary<int, char>();

            for (var i = 0; i < Mask.Length; i++)
            {
                // 'X' marks a slot the user fills; any other character is kept as a literal, e.g.
                // mask "XX/XX" yields {2:'/'}.
                if (Mask[i] != 'X')
                {
                    newPositions.Add(i, Mask[i]);
                }
            }

            positions = newPositions;
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var currentEntry = sender as Entry;
            string input = currentEntry.Text;

            if (string.IsNullOrWhiteSpace(input) || positions == null)
            {
                return;
            }

            //avoid overflow
            if (input.Length > mask.Length)
            {
                // Setting Text raises TextChanged again, so the handler then runs on the shortened
                // input.
                currentEntry.Text = input.Remove(input.Length - 1);
                return;
            }

            foreach (KeyValuePair<int, char> position in positions)
            {
                if (input.Length >= position.Key + 1)
                {
                    var value = position.Value.ToString();
                    if (input.Substring(position.Key, 1) != value)
                    {
                        // A literal is inserted only once the input reaches its index, e.g. mask
                        // "XX/XX" with input "123" gives "12/3".
                        input = input.Insert(position.Key, value);
                    }
                }
            }

            //UpdateEntry
            if (currentEntry.Text != input)
            {
                currentEntry.Text = input;
            }
        }
    }
}
