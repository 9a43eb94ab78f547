/*
 * Tracks folder backup rules for one drive behind a checkbox folder tree and keeps a running byte
 * total of the selected folders. Tree events turn check changes into include or exclude rules,
 * held in a linked list where the first matching rule decides each folder's state. A background
 * thread started by Initialize drains a FIFO queue of folder paths: it records the bytes of the
 * files directly inside each folder in the shared size cache, queues the subfolders and adjusts
 * the total. It raises BackupSelectionChanged when the total moves and BackupSelectionFinished
 * whenever the queue is empty. Initialize must run before the tree handlers, GetRules or
 * UncheckAll, since it creates the rule list and queue they lock and use;
 * StopFolderSizeCalculation ends the worker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using ValtaTra;
using Win32.Kernel32;
using ClientEntities = LantaZo.ClientEntities;
using EventLogLevel = LantaZo.EventLogLevel;

using CacheEntriesCollection =  BriroLix.CacheEntriesCollection;
using fscr = LantaZo.sms.fscr;

namespace PrideDex {
    class BackupRuleSelectionController {

        /// <summary>
        /// Raised from both the UI thread and the worker thread with the current byte total.
        /// </summary>
        public event EventHandler<BackupSelection> BackupSelectionChanged;
        /// <summary>
        /// Raised on the worker thread about every 500 ms while the size queue is empty, so
        /// handlers may run many times.
        /// </summary>
        public event EventHandler BackupSelectionFinished;

        /// <summary>
        /// The user interface component
        /// </summary>
        BackupRuleSelectionControl View;

        char DriveLetter;

        /// <summary>
        /// Rule precedence list: GetNodeCheckState uses the first rule whose regex matches, so the
        /// head wins.
        /// </summary>
        LinkedList<fscr> FscrList;
        /// <summary>
        /// Snapshot taken by Initialize, used only by RulesChanged.
        /// </summary>
        List<fscr> initialRulesList;
        /// <summary>
        /// Per folder path, true when that folder's cached size is currently added to
        /// CurrentSelectionSize; the flag prevents counting a folder twice.
        /// </summary>
        Dictionary<string, bool> NodeSelectionMap;
        /// <summary>
        /// Cached bytes of the files directly in each folder, not including subfolders; null means
        /// not measured yet.
        /// </summary>
        CacheEntriesCollection NodeSizeMap;
        /// <summary>
        /// FIFO queue of folder paths waiting to be measured or re-evaluated by the worker.
        /// </summary>
        LinkedList<string> NodeSizeUpdatePendingList;
        decimal CurrentSelectionSize;
        bool CancellationPending;
        Thread SizeUpdateThread;

        IEqualityComparer<fscr> rulesComparer = new FscrListsComparer();
        public class BackupSelection : EventArgs {
            public decimal Size { get; private set; }
            public BackupSelection(decimal size) {
                Size = size;
            }
        }


        /// <summary>
        /// Sorts the current and initial rules by backupRoot and compares them pairwise on root and
        /// exclude flag only, so renumbering by GetRules is not a change. Example: snapshot [/Users
        /// include], current [/Users exclude] gives true. False before Initialize.
        /// </summary>
        public bool RulesChanged { 
            get { 
                if (initialRulesList != null && FscrList != null) {
                    var currentRules = (from e in FscrList orderby e.backupRoot select e);
                    
                    var initialRules = from e in initialRulesList orderby e.backupRoot select e;
                    return !currentRules.SequenceEqual(initialRules, rulesComparer);
                }
                return false;
            } 
        }

        public bool RulesNotEmpty { 
            get { 
                return FscrList != null && FscrList.Count > 0;
            }
        }


        /// <summary>
        /// Главный конструктор класса
        /// </summary>
        /// <param name="view">Представление</param>
        public BackupRuleSelectionController(ValtaTra.BackupRuleSelectionControl view) {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "", null);

            View = view;
            // These handlers lock the rule list, which exists only after Initialize.
            View.QueryNodeCheckState += new EventHandler<CustomTreeView.NodeState>(View_QueryNodeCheckState);
            View.QueryNodeChildren += new EventHandler<CustomTreeView.NodeState>(View_QueryNodeChildren);
            View.NodeStateChanging += new EventHandler<CustomTreeView.NodeState>(View_NodeStateChanging);
            NodeSelectionMap = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Инициализация контроллера устройством, правилами резервного копирования и кэшем папок
        /// </summary>
        /// <param name="driveLetter">Буква раздела устройства</param>
        /// <param name="fscrList">Массив правил резервного копирования</param>
        /// <param name="cache">Объект кэширования вычисленных размеров папок</param>
        public void Initialize(char driveLetter, fscr[] fscrList, CacheEntriesCollection cache) {
            // A null rule array is treated as no rules.
            if (fscrList == null)
                fscrList = new fscr[0];


            // The snapshot holds the same rule objects, so GetRules' renumbering also changes
            // their order fields; RulesChanged ignores order.
            this.initialRulesList = fscrList.ToList();
            this.DriveLetter = driveLetter;
            // Ascending order puts the highest-precedence rule first; GetRules writes the same
            // order back.
            this.FscrList = new LinkedList<fscr>(fscrList.OrderBy(f => f.order));

            NodeSelectionMap = new Dictionary<string, bool>();
            NodeSizeMap = cache;
            NodeSizeUpdatePendingList = new LinkedList<string>();
            CurrentSelectionSize = 0M;

            foreach (fscr item in FscrList) {
                // With drive C, a root "/Users/Docs" becomes "C:\Users\Docs" and "/" becomes "C:",
                // the same form as tree node paths, so queue and cache keys line up.
                UpdateNodeSize(driveLetter + ":" + (item.backupRoot == "/" ? "" : item.backupRoot.Replace('/', '\\')));
            }


            int notifyCounter = 0;
            // Reuses sizes already cached: measured included folders are counted now and
            // unmeasured ones are queued.
            foreach (string path in NodeSizeMap.Paths) {
                if (NodeSizeMap[path] != null) {
                    // A folder measured only because a child is included adds nothing.
                    if (!IsNodeIncluded(path))
                        continue;
                    NodeSelectionMap[path] = true;
                    CurrentSelectionSize += NodeSizeMap[path].Value;
                    // The post-increment fires on the 21st counted folder and then every 21 more,
                    // giving progress without one event per folder.
                    if (notifyCounter++ >= 20) {
                        notifyCounter = 0;
                        OnBackupSelectionChanged();
                    }
                } else {
                    UpdateNodeSize(path);
                }
            }

            // The final event reports the whole total, even when it is zero.
            OnBackupSelectionChanged();


            // Thread that calculates the size of the included folders
            this.CancellationPending = false;
            // Started only after the queue is seeded; as a background thread it does not keep the
            // process alive.
            SizeUpdateThread = new System.Threading.Thread(new System.Threading.ThreadStart(SizeUpdateThread_DoWork));
            SizeUpdateThread.IsBackground = true;
            SizeUpdateThread.Start();
        }



        /// <summary>
        /// The worker checks the flag only at the top of its loop, so the current folder finishes
        /// first. Join is skipped on the worker itself, for example from a handler of an event it
        /// raised, where it would wait on itself forever.
        /// </summary>
        public void StopFolderSizeCalculation() {
            CancellationPending = true;
            if (System.Threading.Thread.CurrentThread != SizeUpdateThread)
                SizeUpdateThread.Join();
        }



        /// <summary>
        /// Опрашивает контроллер на предмет измененных правил резервного копирования
        /// </summary>
        /// <returns>Массив правил FSCR</returns>
        internal fscr[] GetRules() {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "", null);
            // Renumbers from 100 in list order so the order field records precedence; Initialize
            // sorts by it again.
            int order = 100;
            lock (FscrList) {
                foreach (fscr item in FscrList) {
                    item.order = order++;
                }
                return FscrList.ToArray();
            }
        }



        /// <summary>
        /// Builds the initial tree node for the device.
        /// </summary>
        internal void BuildView() {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "", null);
            // Runs on the UI thread; the view is disabled and redraw suspended while the drive
            // root node is added and expanded.
            View.InvokeIfRequired(delegate {
                View.Enabled = false;
                View.FolderTree.BeginUpdate();
                TreeNode deviceNode = View.AddFolder(null, DriveLetter + ":");
                deviceNode.Expand();
                View.Enabled = true;
                View.FolderTree.EndUpdate();
            });
        }


        /// <summary>
        /// Clears every rule, then the tree checks, then the queue, selection flags and total, and
        /// invalidates the cache under the size lock so the worker sees a consistent empty state.
        /// </summary>
        internal void UncheckAll() {
            
            lock (FscrList) {
                FscrList.Clear();
            }

            View.FolderTree.UncheckAll();
            lock (NodeMapLock) {
                NodeSizeUpdatePendingList.Clear();
                NodeSelectionMap.Clear();
                NodeSizeMap.Invalidate();
                CurrentSelectionSize = 0M;
            }
            OnBackupSelectionChanged();
        }



        /// <summary>
        /// Method that determines when the included folders need an update
        /// </summary>
        /// <param name="absolutePath">Absolute node path</param>
        private void UpdateNodeSelection(string absolutePath) {
            bool selectionHasChanged = false;
            bool included = IsNodeIncluded(absolutePath);
            bool thisNodeOrChild     = IsNodeOrChildIncluded(absolutePath);
            bool nodeSizeCalculated  = false;

            lock (NodeMapLock) {
                decimal? calc = NodeSizeMap[absolutePath];
                if (calc != null)
                    nodeSizeCalculated = true;
            }

            // A node that counts, or has an included descendant, but has no cached size is queued
            // instead; the worker measures it and calls this method again.
            if (thisNodeOrChild && !nodeSizeCalculated) {
                UpdateNodeSize(absolutePath);
                return;
            }

            lock (NodeMapLock) {
                // A path seen for the first time starts as not counted.
                if (!NodeSelectionMap.ContainsKey(absolutePath))
                    NodeSelectionMap[absolutePath] = false;

                // If it is now included but wasn't before, add to size. UncheckAll may have
                // dropped the size since the check above; then the node is queued again if needed.
                if (included && !NodeSelectionMap[absolutePath] && NodeSizeMap[absolutePath] != null) {
                    CurrentSelectionSize += NodeSizeMap[absolutePath].Value;
                    NodeSelectionMap[absolutePath] = true;
                    selectionHasChanged = true;
                }

                // Else if it is no longer included, subtract from size
                if (!included && NodeSelectionMap[absolutePath]) {
                    CurrentSelectionSize -= NodeSizeMap[absolutePath].Value;
                    NodeSelectionMap[absolutePath] = false;
                    selectionHasChanged = true;
                }

            }

            if(selectionHasChanged)
                OnBackupSelectionChanged();

            // The prefix uses a backslash, so "C:\Users" matches "C:\Users\Docs" but not
            // "C:\UsersOld".
            lock (NodeMapLock) {
                // Re-queue the children whose selection state differs from this node
                foreach (var iter in NodeSelectionMap.Where(n => n.Key.StartsWith(absolutePath + "\\") && n.Value != included).ToList())
                    UpdateNodeSize(iter.Key);
            }
        }



        /// <summary>
        /// Must be called whenever the current selection size has changed
        /// </summary>
        private void OnBackupSelectionChanged() {
            // The delegate is copied first so an unsubscribe between the check and the call cannot
            // leave it null.
            EventHandler<BackupSelection> handler = BackupSelectionChanged;
            if (handler != null) {
                handler(this, new BackupSelection(CurrentSelectionSize));
            }
        }



        /// <summary>
        /// Handler for when a node is checked or unchecked
        /// </summary>
        private void View_NodeStateChanging(object sender, CustomTreeView.NodeState e) {
            // "C:\Users\Docs" becomes "/Users/Docs/"; the drive node "C:" becomes "/".
            string fullPath = e.Node.FullPath.Substring(2).Replace("\\", "/") + "/";

            lock (FscrList) {
                // Remove computationally redundant rules
                foreach (fscr item in FscrList.ToList()) {
                    // Removes rules at this node or below, including the node's own rule; for the
                    // root "/" every rule is removed.
                    if (RuleMatchesChild(item, fullPath))
                        FscrList.Remove(item);
                }

                // Update the rules list
                bool includeUpdate = false;
                // The state is read after removal, so it reflects only inherited rules. A rule is
                // added only when the request differs from that: include when not yet included,
                // exclude when included. An Unchecked request adds nothing.
                switch (GetNodeCheckState(e.Node.FullPath)) {
                    case CustomTreeView.NodeCheckState.Unchecked:
                    case CustomTreeView.NodeCheckState.Parent:
                    case CustomTreeView.NodeCheckState.ParentExcluded:
                    case CustomTreeView.NodeCheckState.Excluded:
                        if (e.CheckState == CustomTreeView.NodeCheckState.Included)
                            includeUpdate = true;
                        break;

                    case CustomTreeView.NodeCheckState.ParentIncluded:
                    case CustomTreeView.NodeCheckState.Included:
                    case CustomTreeView.NodeCheckState.Partial:
                        if (e.CheckState == CustomTreeView.NodeCheckState.Excluded)
                            includeUpdate = true;
                        break;
                }

                if (includeUpdate) {
                    // With root "/Users/Docs", the filter "^/.*" yields the regex
                    // "^/Users/Docs/.*" in GetNodeCheckState; order 0 is replaced by GetRules.
                    var rule = new fscr
                    {
                        backupRoot = e.Node.FullPath.Substring(2).Replace('\\', '/'),
                        contentType = null,
                        exclude = (e.CheckState == CustomTreeView.NodeCheckState.Excluded),
                        fc = "",
                        fscrId = Guid.NewGuid().ToString(),
                        hasMaxSize = false,
                        hasMinSize = false,
                        hidden = false,
                        isFscr = false,
                        isSystem = false,
                        maxSize = 0,
                        minSize = 0,
                        notHidden = true,
                        notSystem = true,
                        order = 0,
                        pathFilter = "^/.*",
                        system = false
                    };

                    if (rule.backupRoot == "")
                        rule.backupRoot = "/";

                    // Adding at the head gives the newest rule precedence over all older ones.
                    FscrList.AddFirst(rule);
                }
                // The worker re-evaluates this node and then re-queues descendants whose counted
                // flag disagrees.
                UpdateNodeSize(e.Node.FullPath);
            }// END lock
        }



        /// <summary>
        /// Handler for when a node is expanded and needs children
        /// </summary>
        void View_QueryNodeChildren(object sender, CustomTreeView.NodeState e) {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "", null);
            try {
                // Only directory entries become tree nodes.
                var dirs = ConvenienceMethods.GetDirectoryInfo(e.Node.FullPath).Where(fi => (fi.Attributes & FileAttributes.Directory) == FileAttributes.Directory);
                foreach (var hostFileInfo in dirs) {
                    View.AddFolder(e.Node, hostFileInfo.Name);
                }
            } catch (UnauthorizedAccessException uex) {
                // Access and missing-path errors are logged; folders added before the exception
                // stay in the tree.
                ClientEntities.WriteLogEntry(EventLogLevel.Warning, "", uex);
            } catch (FileNotFoundException fnex) {
                ClientEntities.WriteLogEntry(EventLogLevel.Information, "", fnex);
            }
            
        }




        /// <summary>
        /// Handler for when a node needs to determine its check state
        /// </summary>
        void View_QueryNodeCheckState(object sender, CustomTreeView.NodeState e) {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "", null);
            e.CheckState = GetNodeCheckState(e.Node.FullPath);
        }

        /// <summary>
        /// Queues a path for folder size calculation
        /// </summary>
        private void UpdateNodeSize(string absolutePath) {
            lock (NodeMapLock) {
                // Duplicate paths are ignored, so a folder is queued once at a time.
                if (!NodeSizeUpdatePendingList.Contains(absolutePath)) {
                    NodeSizeUpdatePendingList.AddLast(absolutePath);
                }
            }
        }


        /// <summary>
        /// Calculates folder sizes of included paths
        /// </summary>
        private void SizeUpdateThread_DoWork() {
            while (!CancellationPending) {

                string path = null;
                lock (NodeMapLock) {
                    // Peeks without removing, so the path stays queued while measured and re-queue
                    // calls for it are ignored.
                    if (NodeSizeUpdatePendingList.Count > 0)
                        path = NodeSizeUpdatePendingList.First();
                }

                if (path != null) {
                    try {
                        // Folders that are neither counted nor ancestors of counted folders are
                        // not listed; cached sizes are reused.
                        if (IsNodeOrChildIncluded(path) && NodeSizeMap[path] == null) {
                            Decimal totalDirSize = 0;
                            try {
                                var fileList = ConvenienceMethods.GetDirectoryInfo(path);
                                foreach (var hostFileInfo in fileList) {
                                    if ((hostFileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory) {
                                        // Subfolders are queued rather than recursed, giving a
                                        // breadth-first walk where each folder's size covers only
                                        // its own files.
                                        UpdateNodeSize(path + "\\" + hostFileInfo.Name);
                                    } else {
                                        totalDirSize += hostFileInfo.Length;
                                    }
                                }
                            } catch {
                                // There's nothing further to do if it's not accessible
                            }
                            lock (NodeMapLock) {
                                // After a listing failure the bytes summed so far are cached, so
                                // that folder is not listed again.
                                NodeSizeMap[path] = totalDirSize;
                            }
                        }
                        // We need this to re-check whether its inclusion is pending
                        UpdateNodeSelection(path);
                    } finally {
                        lock (NodeMapLock) {
                            // The measured path is removed on every pass, even when measuring
                            // throws, so one bad path cannot stall the queue.
                            NodeSizeUpdatePendingList.Remove(path);
                        }
                    }
                } else {
                    // Idle polling: the finished event repeats every 500 ms until work arrives or
                    // cancellation is set.
                    Thread.Sleep(500);
                    EventHandler handler = BackupSelectionFinished;
                    if (handler != null) {
                        handler(this, EventArgs.Empty); 
                    }
                }
            }
        }





        /// <summary>
        /// Determines the check state of a node from a given path
        /// </summary>
        CustomTreeView.NodeCheckState GetNodeCheckState(string absoluteFolderPath) {
            ClientEntities.WriteLogEntry(EventLogLevel.Trace, "", null);

            // "C:\Users\Docs" becomes "/Users/Docs/", the form rule regexes are tested against.
            string devicePath = absoluteFolderPath.Substring(2).Replace("\\", "/") + "/";

            bool devicePathMatches = false;
            bool devicePathIncludes = false;
            bool devicePathExcludes = false;

            bool fscrMatchesIncludeChildren = false;
            bool fscrMatchesExcludeChildren = false;

            bool fscrIgnoredBecauseOfParent = false;
            bool fscrExcludedBecauseOfParent = false;

            lock (FscrList) {

                // Iterates a copy of the rule list.
                foreach (var fsr in FscrList.ToList()) {
                    string fscrDriveRoot = LantaZo.fscr.ExpandVariables(fsr.backupRoot);

                    string fscrFilter = fsr.pathFilter.TrimStart(new char[] { '^' });
                    string fscrString = fscrDriveRoot == "/" ? fscrFilter : fscrDriveRoot + fscrFilter;
                    // Root "/Users" with filter "^/.*" gives string "/Users/.*" and regex
                    // "^/Users/.*"; for root "/" the filter is used unescaped.
                    var fscrRegex = "^" + ((fscrDriveRoot == "/") ? fscrFilter : Regex.Escape(fscrDriveRoot) + fscrFilter);

                    // The fscr wildcard expression matches this exact folder (currently)
                    if(!devicePathMatches && Regex.IsMatch(devicePath, fscrRegex)) {
                        // Only the first matching rule sets the node's own include or exclude
                        // state.
                        devicePathMatches = true;

                        devicePathIncludes = !fsr.exclude;
                        devicePathExcludes = fsr.exclude;

                        // If the fscrString doesn't match exactly, then its a parent
                        if(!fscrString.StartsWith(devicePath)) {
                            // Example: rule "/Users/.*" against "/Users/Docs/" matches by regex
                            // but the string does not start with the path, so the state is
                            // inherited.
                            fscrExcludedBecauseOfParent = devicePathExcludes;
                            fscrIgnoredBecauseOfParent = devicePathIncludes;
                        }
                    }

                    // The fscr begins with devicePath (it's a child)
                    if (RuleMatchesChild(fsr, devicePath)) {
                        if (fsr.exclude) {
                            fscrMatchesExcludeChildren = true;
                        } else {
                            fscrMatchesIncludeChildren = true;
                        }
                    }
                }

                // Checked in precedence order: included with excluded rules below is Partial, then
                // inherited include, inherited exclude, direct include, include rules below only,
                // direct exclude, and otherwise Unchecked.
                if (devicePathIncludes) {
                    if (fscrMatchesExcludeChildren)
                        return CustomTreeView.NodeCheckState.Partial;
                }
                if (devicePathIncludes) {
                    if (fscrIgnoredBecauseOfParent)
                        return CustomTreeView.NodeCheckState.ParentIncluded;
                }
                if (devicePathExcludes) {
                    if (fscrExcludedBecauseOfParent)
                        return CustomTreeView.NodeCheckState.ParentExcluded;
                }
                if (devicePathIncludes)
                    return CustomTreeView.NodeCheckState.Included;

                if (fscrMatchesIncludeChildren)
                    return CustomTreeView.NodeCheckState.Parent;

                if (devicePathExcludes)
                    return CustomTreeView.NodeCheckState.Excluded;

                return CustomTreeView.NodeCheckState.Unchecked;
            }// END lock
        }// END GetNodeCheckState


        /// <summary>
        /// True when the rule targets this path or a folder beneath it. A rule string starting with
        /// the path counts, so a rule on the node itself matches too.
        /// </summary>
        private bool RuleMatchesChild(fscr fsr, string devicePath) {
            bool isChild = false;

            
            string fscrDriveRoot = LantaZo.fscr.ExpandVariables(fsr.backupRoot);


            string fscrFilter = fsr.pathFilter.TrimStart(new char[] { '^' });
            string fscrString = fscrDriveRoot == "/" ? fscrFilter : fscrDriveRoot + fscrFilter;

            // The rule begins with devicePath (it's a child)
            if(fscrString.StartsWith(devicePath)) {
                isChild = true;

            }
            else {
                // Convert regex to string
                var testString = fscrString.Replace("[^/]+", "${CURDIR}");

                // Example: "/[^/]+/AppData/.*" splits into ["", "${CURDIR}", "AppData", ".*"] and
                // "/Users/" into ["", "Users", ""]; the path has fewer parts and each compared
                // part is equal or the placeholder, so it is a child.
                string[] fscrParts = testString.Split(new char[] { '/' });
                string[] devicePathParts = devicePath.Split(new char[] { '/' });

                if (devicePathParts.Length < fscrParts.Length) {
                    isChild = true;
                    // The last path part is the empty string after the trailing slash, so it is
                    // skipped.
                    for (int i = 0; i < devicePathParts.Length - 1; ++i) {
                        // If building the string results in something that is different
                        if (devicePathParts[i] != fscrParts[i] && fscrParts[i] != "${CURDIR}") {
                            isChild = false;
                            break;
                        }
                    }
                }
            }
            return isChild;
        }

        /// <summary>
        /// Determines whether a path is included for backup
        /// </summary>
        /// <param name="absolutePath">Absolute path to a folder</param>
        /// <returns>True if the path is included in the backup selection</returns>
        bool IsNodeIncluded(string absolutePath) {
            // These states count the folder's own files in the total.
            var check = GetNodeCheckState(absolutePath);
            return (check == CustomTreeView.NodeCheckState.Partial ||
                check == CustomTreeView.NodeCheckState.Included ||
                check == CustomTreeView.NodeCheckState.ParentIncluded);
        }

        /// <summary>
        /// Determines whether a path, or any of its children, is included
        /// </summary>
        /// <param name="absolutePath">Absolute path to the folder</param>
        /// <returns>True if folder or any children are included</returns>
        bool IsNodeOrChildIncluded(string absolutePath) {
            // Parent is added so ancestors of included folders are still walked and the worker can
            // reach the included folders below them.
            var check = GetNodeCheckState(absolutePath);
            return (check == CustomTreeView.NodeCheckState.Partial ||
                check == CustomTreeView.NodeCheckState.Included ||
                check == CustomTreeView.NodeCheckState.ParentIncluded ||
                check == CustomTreeView.NodeCheckState.Parent);
        }

        /// <summary>
        /// Static, so this lock is shared by every controller instance.
        /// </summary>
        private static readonly object NodeMapLock = new object();
    }
}
