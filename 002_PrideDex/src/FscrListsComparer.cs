using System.Collections.Generic;
using fscr = LantaZo.sms.fscr;
namespace PrideDex {
    internal class FscrListsComparer : IEqualityComparer<fscr> {

        /// <summary>
        /// Rules are equal only when both are non-null and have the same backupRoot and exclude
        /// flag.
        /// </summary>
        public bool Equals(fscr x, fscr y) {
            return (x != null && y != null && x.backupRoot == y.backupRoot
                && x.exclude == y.exclude);
        }

        public int GetHashCode(fscr obj) {
            // Built from the fields Equals compares, so equal rules hash alike.
            return (obj.backupRoot == null ? 0 : obj.backupRoot.GetHashCode()) ^ obj.exclude.GetHashCode();
        }
    }
}
