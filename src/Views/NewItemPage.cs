/*
 * Builds its form in code rather than XAML. Both entries bind two ways to a fresh Item through the
 * page's binding context, so typing edits that Item directly.
 */
using System;
using RenlaLor.Models;
using Xamarin.Forms;

namespace RenlaLor.Views
{
    /// <summary>
    /// Takes a new item's text and description; Save hands it on as an "AddItem" message.
    /// </summary>
    public class NewItemPage : ContentPage
    {
        public Item Item { get; set; } = new Item();

        public NewItemPage()
        {
            Title = "New Item";
            BindingContext = Item;
            var text = new Entry { Placeholder = "Text" };
            text.SetBinding(Entry.TextProperty, nameof(Item.Text));
            var description = new Entry { Placeholder = "Description" };
            description.SetBinding(Entry.TextProperty, nameof(Item.Description));
            var save = new Button { Text = "Save" };
            save.Clicked += Save_Clicked;
            Content = new StackLayout { Padding = 15, Children = { text, description, save } };
        }

        async void Save_Clicked(object sender, EventArgs e)
        {
            // The message carries the same Item object the entries edited. The page then closes
            // with PopModalAsync, which expects it on the modal stack.
            MessagingCenter.Send(this, "AddItem", Item);
            await Navigation.PopModalAsync();
        }
    }
}
