/*
 * Defines an exception type with the usual three constructors, which pass the message and any
 * inner exception straight to Exception.
 */
namespace Talrenia.EmailNote.Helpers
{
    public class EmailCreationException : Exception
    {
        public EmailCreationException()
        {
        }

        public EmailCreationException(string message)
            : base(message)
        {
        }

        public EmailCreationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
