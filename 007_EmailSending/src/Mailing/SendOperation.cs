/*
 * The step before a send: it moves the sender to Preparing. The message itself is sent by the
 * caller once Execute has let this operation through.
 */
namespace Mailing
{
    using Email.Contract;

    internal class SendOperation : SenderOperation
    {
        public SendOperation(IEmailSender sender)
            : base(sender, EmailSenderState.Preparing)
        {
        }

        internal override void Run()
        {
        }
    }
}
