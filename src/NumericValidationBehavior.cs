using Xamarin.Forms;

namespace RenlaLor
{
    /// <summary>
    /// Shows an entry's text in red while it is not a number.
    /// </summary>
    public class NumericValidationBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            ((Entry)sender).TextColor = decimal.TryParse(args.NewTextValue, out _) ? Color.Default : Color.Red;
        }
    }
}
