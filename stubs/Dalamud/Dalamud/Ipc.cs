// Stand-in for Dalamud (the plug-in host): the IPC call gates of Dalamud.Plugin.Ipc. A gate is one
// named channel shared by every provider and subscriber of that name: the provider registers a
// function and sends messages; subscribers invoke it and receive the messages. A registered action
// is not kept, as no subscriber here calls one.
using Dalamud.Plugin.Ipc.Exceptions;

namespace Dalamud.Plugin.Ipc.Exceptions
{
    /// <summary>Thrown when a gate is invoked before its provider registered anything.</summary>
    public class IpcNotReadyError(string name) : Exception($"IPC method {name} was not registered yet")
    {
    }
}

namespace Dalamud.Plugin.Ipc
{
    public interface ICallGateProvider<TRet>
    {
        void RegisterFunc(Func<TRet> func);
        void UnregisterFunc();
        void SendMessage();
    }

    public interface ICallGateProvider<T1, TRet>
    {
        void RegisterAction(Action<T1> action);
        void UnregisterAction();
        void SendMessage(T1 arg1);
    }

    public interface ICallGateProvider<T1, T2, T3, TRet>
    {
        void SendMessage(T1 arg1, T2 arg2, T3 arg3);
    }

    public interface ICallGateSubscriber<TRet>
    {
        void Subscribe(Action action);
        void Unsubscribe(Action action);
        TRet InvokeFunc();
    }

    public interface ICallGateSubscriber<T1, TRet>
    {
        void Subscribe(Action<T1> action);
        void Unsubscribe(Action<T1> action);
    }

    /// <summary>One named channel: the registered function and the subscribers.</summary>
    public sealed class CallGateChannel(string name)
    {
        private static readonly Dictionary<string, CallGateChannel> Channels = [];

        public Delegate? Func { get; set; }

        public List<Delegate> Subscriptions { get; } = [];

        /// <summary>The channel of that name, made on first use.</summary>
        public static CallGateChannel Get(string name)
        {
            lock (Channels)
            {
                if (!Channels.TryGetValue(name, out var channel))
                    Channels[name] = channel = new CallGateChannel(name);
                return channel;
            }
        }

        public void Send(params object?[] args)
        {
            foreach (var subscription in Subscriptions.ToArray())
                subscription.DynamicInvoke(args);
        }

        public TRet InvokeFunc<TRet>() => ((Func<TRet>)(Func ?? throw new IpcNotReadyError(name)))();
    }

    /// <summary>Both ends of a gate with no arguments.</summary>
    public sealed class CallGatePubSub<TRet>(string name) : ICallGateProvider<TRet>, ICallGateSubscriber<TRet>
    {
        private readonly CallGateChannel channel = CallGateChannel.Get(name);
        public void RegisterFunc(Func<TRet> func) => channel.Func = func;
        public void UnregisterFunc() => channel.Func = null;
        public void SendMessage() => channel.Send();
        public void Subscribe(Action action) => channel.Subscriptions.Add(action);
        public void Unsubscribe(Action action) => channel.Subscriptions.Remove(action);
        public TRet InvokeFunc() => channel.InvokeFunc<TRet>();
    }

    /// <summary>Both ends of a gate with one argument.</summary>
    public sealed class CallGatePubSub<T1, TRet>(string name) : ICallGateProvider<T1, TRet>, ICallGateSubscriber<T1, TRet>
    {
        private readonly CallGateChannel channel = CallGateChannel.Get(name);
        public void RegisterAction(Action<T1> action) { }
        public void UnregisterAction() { }
        public void SendMessage(T1 arg1) => channel.Send(arg1);
        public void Subscribe(Action<T1> action) => channel.Subscriptions.Add(action);
        public void Unsubscribe(Action<T1> action) => channel.Subscriptions.Remove(action);
    }

    /// <summary>The providing end of a gate with three arguments.</summary>
    public sealed class CallGatePubSub<T1, T2, T3, TRet>(string name) : ICallGateProvider<T1, T2, T3, TRet>
    {
        private readonly CallGateChannel channel = CallGateChannel.Get(name);
        public void SendMessage(T1 arg1, T2 arg2, T3 arg3) => channel.Send(arg1, arg2, arg3);
    }
}
