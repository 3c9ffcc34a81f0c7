/*
 * Routes app messages through Xamarin.Forms MessagingCenter, using the full name of the message
 * type as the message key, so a subscriber to TMessage hears only Send calls made with that same
 * type argument.
 */
using System;
using Xamarin.Forms;

namespace RenlaLor.Services
{
    /// <summary>
    /// Sends and receives app messages through MessagingCenter, keyed by the message type.
    /// </summary>
    public class FormsMessenger
    {
        public void Send<TMessage>(TMessage message, object sender)
        {
            // Both sides use object as the sender type, which MessagingCenter also matches on; a
            // null sender falls back to this messenger.
            MessagingCenter.Send(sender ?? this, typeof(TMessage).FullName, message);
        }

        public void Subscribe<TMessage>(object subscriber, Action<object, TMessage> callback)
        {
            MessagingCenter.Subscribe(subscriber, typeof(TMessage).FullName, callback);
        }
    }

    public class UpdateMessage
    {
        public UpdateMessage(bool refresh)
        {
            Refresh = refresh;
        }

        public bool Refresh { get; }
    }
}
