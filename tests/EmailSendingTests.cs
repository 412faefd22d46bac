/*
 * Tests StatefulEmailSender around a recording IEmailSender that keeps each sent message and
 * counts Dispose calls. One test checks that each call reaches the inner sender once and that the
 * monitor then reports Disposing. The other empties the sender's allowed-state list by reflection
 * and checks that both calls throw before reaching the inner sender.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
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
            // A monitor built anew on the inner sender still reads Disposing, so the state is
            // found through the inner sender itself.
            Assert.Equal(EmailSenderState.Disposing, new EmailSending.EmailSenderMonitor(inner).GetState());
        }

        [Fact]
        public void OperationsWhoseTargetStateIsNotAllowedThrowAndReachNothing()
        {
            var inner = new RecordingSender();
            var sender = new StatefulEmailSender(inner);
            // Empty the sender's own allowed list, as the monitor's is.
            var field = typeof(Mailing.EmailSenderBase).GetField("allowedStates", BindingFlags.Instance | BindingFlags.NonPublic);
            ((List<EmailSenderState>)field.GetValue(sender)).Clear();
            // With an empty allowed list, every transition is refused.
            Assert.Throws<InvalidOperationException>(() => sender.Send(new Message()));
            Assert.Throws<InvalidOperationException>(() => sender.Dispose());
            Assert.Empty(inner.Sent);
            Assert.Equal(0, inner.Disposed);
        }
    }
}
