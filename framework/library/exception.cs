/*
 * Writes each reported exception as one line on standard error: time, page, method, message and
 * session object.
 */
using System;

namespace framework_library
{
    public static class exception
    {
        //  One line on the server's standard error
        public static void HandleException(string page, string method, string message, object sessionObject)
        {
            // A null session object prints as empty brackets.
            Console.Error.WriteLine("{0:u} {1} {2}: {3} [{4}]", DateTime.Now, page, method, message, sessionObject);
        }
    }
}
