using System.Collections.Generic;
using Email.Contract;
using Mailing;
using Xunit;

namespace Tests
{
    public class EmailSendingTests
    {
        private sealed class RecordingSender : IEmailSender
        {
            public readonly List<IEmailMessage> Sent = new List<IEmailMessage>();
            public int Disposed;

            public void Send(IEmailMessage message) { Sent.Add(message); }
            public void Dispose() { Disposed++; }
        }

        private sealed class Message : IEmailMessage
        {
        }

        [Fact]
        public void SendReachesWrappedSenderOnceAndDisposeDisposesIt()
        {
            var inner = new RecordingSender();
            var sender = new StatefulEmailSender(inner);
            var message = new Message();
            sender.Send(message);
            Assert.Same(message, Assert.Single(inner.Sent));
            sender.Dispose();
            Assert.Equal(1, inner.Disposed);
            Assert.Equal(EmailSenderState.Disposing, new EmailSending.EmailSenderMonitor(inner).GetState());
        }
    }
}
