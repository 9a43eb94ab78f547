using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace LantaZo
{
    /// <summary>
    /// Binding element that makes each request of the channels below it with no synchronization
    /// context set (<see cref="ServerManager.WithoutSynchronizationContext"/>), so a call that a UI
    /// thread makes and waits for never leaves part of its work to that thread.
    /// </summary>
    public class NoSynchronizationContextBindingElement : BindingElement
    {
        public override BindingElement Clone()
        {
            return new NoSynchronizationContextBindingElement();
        }

        public override T GetProperty<T>(BindingContext context)
        {
            return context.GetInnerProperty<T>();
        }

        public override bool CanBuildChannelFactory<TChannel>(BindingContext context)
        {
            return typeof(TChannel) == typeof(IRequestChannel) && context.CanBuildInnerChannelFactory<TChannel>();
        }

        public override IChannelFactory<TChannel> BuildChannelFactory<TChannel>(BindingContext context)
        {
            return (IChannelFactory<TChannel>)new RequestChannelFactory(context.BuildInnerChannelFactory<IRequestChannel>());
        }

        private class RequestChannelFactory : ChannelFactoryBase<IRequestChannel>
        {
            private IChannelFactory<IRequestChannel> innerFactory;

            public RequestChannelFactory(IChannelFactory<IRequestChannel> innerFactory)
            {
                this.innerFactory = innerFactory;
            }

            public override T GetProperty<T>()
            {
                return innerFactory.GetProperty<T>();
            }

            protected override IRequestChannel OnCreateChannel(EndpointAddress address, Uri via)
            {
                return new RequestChannel(this, innerFactory.CreateChannel(address, via));
            }

            protected override void OnOpen(TimeSpan timeout)
            {
                innerFactory.Open(timeout);
            }

            protected override IAsyncResult OnBeginOpen(TimeSpan timeout, AsyncCallback callback, object state)
            {
                return innerFactory.BeginOpen(timeout, callback, state);
            }

            protected override void OnEndOpen(IAsyncResult result)
            {
                innerFactory.EndOpen(result);
            }

            protected override void OnClose(TimeSpan timeout)
            {
                base.OnClose(timeout);
                innerFactory.Close(timeout);
            }

            protected override void OnAbort()
            {
                base.OnAbort();
                innerFactory.Abort();
            }
        }

        private class RequestChannel : ChannelBase, IRequestChannel
        {
            private IRequestChannel innerChannel;

            public RequestChannel(ChannelManagerBase factory, IRequestChannel innerChannel) : base(factory)
            {
                this.innerChannel = innerChannel;
            }

            public EndpointAddress RemoteAddress
            {
                get { return innerChannel.RemoteAddress; }
            }

            public Uri Via
            {
                get { return innerChannel.Via; }
            }

            public override T GetProperty<T>()
            {
                return innerChannel.GetProperty<T>();
            }

            public Message Request(Message message)
            {
                return Request(message, DefaultSendTimeout);
            }

            public Message Request(Message message, TimeSpan timeout)
            {
                return ServerManager.WithoutSynchronizationContext(() => innerChannel.Request(message, timeout));
            }

            public IAsyncResult BeginRequest(Message message, AsyncCallback callback, object state)
            {
                return innerChannel.BeginRequest(message, callback, state);
            }

            public IAsyncResult BeginRequest(Message message, TimeSpan timeout, AsyncCallback callback, object state)
            {
                return innerChannel.BeginRequest(message, timeout, callback, state);
            }

            public Message EndRequest(IAsyncResult result)
            {
                return innerChannel.EndRequest(result);
            }

            protected override void OnOpen(TimeSpan timeout)
            {
                innerChannel.Open(timeout);
            }

            protected override IAsyncResult OnBeginOpen(TimeSpan timeout, AsyncCallback callback, object state)
            {
                return innerChannel.BeginOpen(timeout, callback, state);
            }

            protected override void OnEndOpen(IAsyncResult result)
            {
                innerChannel.EndOpen(result);
            }

            protected override void OnClose(TimeSpan timeout)
            {
                innerChannel.Close(timeout);
            }

            protected override IAsyncResult OnBeginClose(TimeSpan timeout, AsyncCallback callback, object state)
            {
                return innerChannel.BeginClose(timeout, callback, state);
            }

            protected override void OnEndClose(IAsyncResult result)
            {
                innerChannel.EndClose(result);
            }

            protected override void OnAbort()
            {
                innerChannel.Abort();
            }
        }
    }
}
