/*
 * Converts between XException values, XError objects and Exceptions by carrying an XError
 * serialized as JSON in the exception message. FromException and the string ToXError reverse that
 * path by parsing the message back, and return null when parsing fails. Throw builds the exception
 * and raises it, first formatting the message with the given content when there is any.
 */
using System;
using System.Linq;
using xExceptions.Constants;
using xExceptions.Models;

namespace xCommons.Extensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Returns true when the string parses as an XError. Otherwise it falls back to a text
        /// check: the normalized content must contain both "id" and "message".
        /// </summary>
        public static bool IsXError(this string source)
        {
            if (source.IsNullOrEmpty())
                return false;

            var result = source.ToXError();
            if(result != null){
                return true;
            }

            var content = source.ToNormalString();
            return content.Contains("id") && content.Contains("message");
        }

        public static XError ToXError(this string source)
        {
            if (source.IsNullOrEmpty())
                return null;

            // Any parse failure is turned into null, so callers cannot tell invalid JSON apart
            // from empty input.
            try
            {
                var result = source.FromJSON<XError>();
                return result;
            }
            catch
            {
                return null;
            }
        }

        public static XError ToXError(this XException source)
        {
            // The Id is the numeric value of the XException, and the Message comes from its
            // GetStringValue.
            var id = (int)source;
            var message = source.GetStringValue();

            return new XError() { Id = id, Message = message };
        }

        public static Exception ToException(this XError source)
        {
            var content = source.ToJSON();
            return new Exception(content);
        }

        public static Exception ToException(this XException source)
        {
            return source.ToXError().ToException();
        }

        public static XError FromException(this Exception source)
        {
            if (source == null || source.Message.IsNullOrEmpty())
                return null;

            return source.Message.ToXError();
        }

        /// <summary>
        /// The message is used as a format string: a message "Item {0} missing" with value "42"
        /// gives "Item 42 missing". A message without a placeholder ignores the value, and stray
        /// braces make string.Format throw FormatException.
        /// </summary>
        public static XError AddContentToError(this XException exception, string value)
        {
            var result = exception.ToXError();
            result.Message = string.Format(result.Message, value);
            return result;
        }

        public static Exception AddContentToException(this XException exception, string value)
        {
            var result = exception.ToXError();
            result.Message = string.Format(result.Message, value);
            return result.ToException();
        }

        /// <summary>
        /// Null or empty content raises the unformatted message; other content goes through
        /// AddContentToException first.
        /// </summary>
        public static void Throw(this XException source, string content = null)
        {
            Exception exception = null;
            if (content.IsNullOrEmpty())
            {
                exception = source.ToException();
            } else {
                exception = source.AddContentToException(content);
            }

            throw exception;
        }
    }
}
