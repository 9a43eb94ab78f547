/*
 * Event data that carries one exception in a public, writable field.
 */
using System;

namespace ValtaTra {
    public class ErrorEventArgs : EventArgs {
        public Exception Error;

        public ErrorEventArgs(Exception error) {
            Error = error;
        }
    }
}
