using System;

namespace BriroLix
{
    public class RulesUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// Specifies the drive whose backup rules are being updated
        /// </summary>
        public char DriveLetter = new char();
    }
}
