using System;
using System.Collections.Generic;

namespace zaltanix.corebase.user
{
    /// <summary>
    /// Holds the shown user and tells subscribers about its resources: a subscriber hears the
    /// current amount when it subscribes, then the amount again each time a user is shown
    /// (Show is called after every change of the model).
    /// </summary>
    public class UserController
    {
        private readonly Dictionary<string, List<Action<int>>> _subscribers = new Dictionary<string, List<Action<int>>>();

        public UserView View { get; private set; } = new UserView();

        /// <summary>
        /// Shows the user; every subscriber hears the amounts of the new model.
        /// </summary>
        public void Show(UserModel model)
        {
            View.Model = model;
            foreach (string resourceId in new List<string>(_subscribers.Keys))
            {
                Raise(resourceId);
            }
        }

        /// <summary>
        /// The amount of the resource the shown user has; 0 when none.
        /// </summary>
        public int GetResourceAmount(string resourceId)
        {
            int amount;
            View.Model.resources.TryGetValue(resourceId, out amount);
            return amount;
        }

        /// <summary>
        /// Calls onChange now with the current amount (when a user is shown) and on every change of
        /// the resource, until the returned subscription is disposed.
        /// </summary>
        public IDisposable SubscribeLocal(string resourceId, Action<int> onChange)
        {
            List<Action<int>> handlers;
            if (!_subscribers.TryGetValue(resourceId, out handlers))
            {
                handlers = new List<Action<int>>();
                _subscribers.Add(resourceId, handlers);
            }
            handlers.Add(onChange);

            if (View.Model != null)
            {
                onChange(GetResourceAmount(resourceId));
            }
            return new Subscription(handlers, onChange);
        }

        public void UnSubscribeLocal(IDisposable subscription)
        {
            subscription.Dispose();
        }

        private void Raise(string resourceId)
        {
            List<Action<int>> handlers;
            if (!_subscribers.TryGetValue(resourceId, out handlers))
            {
                return;
            }

            int amount = GetResourceAmount(resourceId);
            // A copy, so a handler may unsubscribe while it is called.
            foreach (Action<int> handler in handlers.ToArray())
            {
                handler(amount);
            }
        }

        private class Subscription : IDisposable
        {
            private readonly List<Action<int>> _handlers;
            private readonly Action<int> _handler;

            public Subscription(List<Action<int>> handlers, Action<int> handler)
            {
                _handlers = handlers;
                _handler = handler;
            }

            public void Dispose()
            {
                _handlers.Remove(_handler);
            }
        }
    }
}
