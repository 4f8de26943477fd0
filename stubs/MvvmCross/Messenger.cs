// Stand-in for the MvvmCross Messenger plugin: a hub that delivers each published message to the
// subscribers of its type. Subscriptions are weak by default: the token keeps the action alive.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugin.Messenger
{
    public enum MvxReference
    {
        Weak,
        Strong
    }

    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        public object Sender { get; }
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _dispose;
        private readonly object _keepAlive;

        public MvxSubscriptionToken(Guid id, Action dispose, object keepAlive)
        {
            Id = id;
            _dispose = dispose;
            _keepAlive = keepAlive;
        }

        public Guid Id { get; }

        public void Dispose() => _dispose();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly Dictionary<Type, Dictionary<Guid, Func<Action<MvxMessage>>>> _subscriptions =
            new Dictionary<Type, Dictionary<Guid, Func<Action<MvxMessage>>>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
        {
            // The tag is ignored by this stub, while MvvmCross keeps it with the subscription so
            // that subscriptions can be counted or checked by tag.
            var id = Guid.NewGuid();
            Action<MvxMessage> deliver = message => deliveryAction((TMessage)message);
            Func<Action<MvxMessage>> target;
            if (reference == MvxReference.Strong)
            {
                target = () => deliver;
            }
            else
            {
                var weak = new WeakReference<Action<MvxMessage>>(deliver);
                target = () => weak.TryGetTarget(out var alive) ? alive : null;
            }

            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var byId))
                    _subscriptions[typeof(TMessage)] = byId = new Dictionary<Guid, Func<Action<MvxMessage>>>();
                byId[id] = target;
            }

            return new MvxSubscriptionToken(id, () => Unsubscribe(typeof(TMessage), id), deliver);
        }

        /// <summary>
        /// Here delivery runs at once on the publishing thread, the same as with Subscribe, while
        /// MvvmCross dispatches each delivery to the main thread.
        /// </summary>
        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Subscribe(deliveryAction, reference, tag);

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage
            => Unsubscribe(typeof(TMessage), subscriptionToken.Id);

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<KeyValuePair<Guid, Func<Action<MvxMessage>>>> targets;
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(message.GetType(), out var byId))
                    return;
                targets = byId.ToList();
            }

            foreach (var target in targets)
            {
                var action = target.Value();
                if (action == null)
                    Unsubscribe(message.GetType(), target.Key);
                else
                    action(message);
            }
        }

        private void Unsubscribe(Type messageType, Guid id)
        {
            lock (_subscriptions)
            {
                if (_subscriptions.TryGetValue(messageType, out var byId))
                    byId.Remove(id);
            }
        }
    }
}
