/*
 * Extends ContentPage with a settable back-button action and a bindable boolean flag that defaults
 * to false and is stored through the bindable property system.
 */
using Xamarin.Forms;

namespace RenlaLor.Views
{
    public class CustomContentPage : ContentPage
    {
        #region Back Button Properties

        /// <summary>
        /// Custom Back Button handler
        /// </summary>
        public System.Action CustomBackButtonAction { get; set; }

        /// <summary>
        /// Back button override, Default setting is false
        /// </summary>
        public bool EnableBackButtonOverride
        {
            // GetValue returns the registered default of false until a value is set or bound, so
            // the cast to bool holds.
            get { return (bool)GetValue(EnableBackButtonOverrideProperty); }
            set { SetValue(EnableBackButtonOverrideProperty, value); }
        }

        /// <summary>
        /// One-way is the default binding mode, so a bound source updates this flag but the page
        /// never writes back.
        /// </summary>
        public static readonly BindableProperty EnableBackButtonOverrideProperty =
             BindableProperty.Create("EnableBackButtonOverride",
                                     typeof(bool),
                                     typeof(CustomContentPage),
                                     false,
                                     BindingMode.OneWay);

        #endregion

    }
}
