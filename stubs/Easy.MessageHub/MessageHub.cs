// Stand-in for the Easy.MessageHub package, which the registry does not serve: a small in-process
// publish/subscribe hub with the members the launcher calls. Each subscriber of T receives every T
// published after it subscribed, on the publishing thread.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Easy.MessageHub
{
    public class MessageHub
    {
        private readonly object _lock = new object();
        private readonly List<(Guid Token, Type Type, Action<object> Handler)> _subscriptions = new();

        public void Publish<T>(T message)
        {
            List<Action<object>> handlers;
            lock (_lock)
            {
                handlers = _subscriptions.Where(s => s.Type.IsAssignableFrom(typeof(T))).Select(s => s.Handler).ToList();
            }
            foreach (var handler in handlers)
            {
                handler(message);
            }
        }

        public Guid Subscribe<T>(Action<T> action)
        {
            var token = Guid.NewGuid();
            lock (_lock)
            {
                _subscriptions.Add((token, typeof(T), message => action((T)message)));
            }
            return token;
        }

        public void Unsubscribe(Guid token)
        {
            lock (_lock)
            {
                _subscriptions.RemoveAll(s => s.Token == token);
            }
        }
    }
}
