/*
 * Shows a folder tree that loads on demand and gets its contents and check states from the host
 * through events. AddFolder adds a node, and gives each named folder a blank placeholder child so
 * the node can be expanded. Expanding that node removes the placeholder and raises
 * QueryNodeChildren, so the host can fill in the real children by calling AddFolder again. Each
 * check state comes from passing a clone of the node's state to QueryNodeCheckState and writing
 * the edited copy back. Checking a node refreshes its ancestors, and also its children when it is
 * expanded.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace ValtaTra
{
    public partial class BackupRuleSelectionControl : UserControl
    {
        public event EventHandler InputComplete;
        public event EventHandler InputIncomplete;
        public event EventHandler<CustomTreeView.NodeState> QueryNodeCheckState;
        public event EventHandler<CustomTreeView.NodeState> QueryNodeChildren;
        public event EventHandler<CustomTreeView.NodeState> NodeStateChanging;

        public BackupRuleSelectionControl()
        {
            InitializeComponent();

            // Relays the tree's own state-change event, so hosts subscribe on this control instead
            // of on FolderTree.
            FolderTree.NodeStateChanging += new EventHandler<CustomTreeView.NodeState>(FolderTree_NodeStateChanging);
        }

        public TreeNode AddFolder(TreeNode parentNode, string folderName)
        {
            TreeNode childNode = new TreeNode(folderName);

            // childNode is created outside the delegate so the same reference is returned to the
            // caller. A blank name marks the placeholder: it gets no state query and no child of
            // its own, so the inner AddFolder call stops after one level.
            this.InvokeIfRequired(() =>
            {
                if (parentNode == null)
                {
                    FolderTree.Nodes.Add(childNode);
                }
                else
                {
                    parentNode.Nodes.Add(childNode);
                }

                // If the node isn't blank, check the node state for the node and add the blank node
                if (folderName != "")
                {
                    UpdateNodeCheckState(childNode);
                    AddFolder(childNode, "");
                }
            });

            return childNode;
        }

        public void Clear()
        {
            this.InvokeIfRequired(() =>
            {
                FolderTree.Nodes.Clear();
            });
        }

        private void FolderTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            TreeNode parentNode = e.Node;

            // If the parent node has any children, but only has the blank node then remove it and query the children
            if (parentNode.Nodes.Count > 0 && parentNode.Nodes[0].Text == "")
            {
                // The placeholder is removed first, so the only children left are those the
                // QueryNodeChildren handler adds; a folder with no subfolders ends with zero
                // children and its expansion is cancelled.
                parentNode.Nodes.Clear();

                if (QueryNodeChildren != null)
                {
                    QueryNodeChildren(this, FolderTree.GetNodeState(e.Node).Clone());
                }

                // If none exist, cancel the expansion so it's not an option
                if (parentNode.Nodes.Count == 0)
                {
                    e.Cancel = true;
                }
            }
            // Otherwise check the node state for all child nodes and update the check state
            else
            {
                // Children already loaded have their states queried again on every expansion, so
                // changes made while the node was collapsed show up.
                foreach (TreeNode childNode in parentNode.Nodes)
                {
                    if (QueryNodeCheckState != null)
                    {
                        CustomTreeView.NodeState childNodeState = FolderTree.GetNodeState(childNode).Clone();
                        QueryNodeCheckState(this, childNodeState);
                        FolderTree.SetNodeState(childNode, childNodeState);
                    }
                }
            }
        }

        /// <summary>
        /// Set while ancestors are being refreshed; any AfterCheck raised during that walk returns
        /// at once instead of starting its own walk.
        /// </summary>
        private bool SuppressRecursion = false;

        private void FolderTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (SuppressRecursion) return;

            SuppressRecursion = true;

            var CheckState = FolderTree.GetNodeState(e.Node).CheckState;

            // Check the parent nodes to update their check state
            TreeNode parentNode = e.Node;
            // Walks from the checked node up to the root, nearest first: for a node three levels
            // deep, the parent, grandparent and root are queried in that order.
            while (parentNode.Parent != null)
            {
                parentNode = parentNode.Parent;

                UpdateNodeCheckState(parentNode);
            }

            // Cleared before the children are refreshed, so check changes on those children can
            // start their own upward walk.
            SuppressRecursion = false;

            // If node is expanded, update child node state
            if (e.Node.IsExpanded)
            {
                foreach (TreeNode childNode in e.Node.Nodes)
                {
                    UpdateNodeCheckState(childNode);
                }
            }
        }

        /// <summary>
        /// With no QueryNodeCheckState handler, the node keeps its state; the handler edits a
        /// clone, which only SetNodeState applies to the tree.
        /// </summary>
        private void UpdateNodeCheckState(TreeNode node)
        {
            if (QueryNodeCheckState != null)
            {
                CustomTreeView.NodeState state = FolderTree.GetNodeState(node).Clone();
                QueryNodeCheckState(this, state);
                FolderTree.SetNodeState(node, state);
            }
        }

        private void FolderTree_NodeStateChanging(object sender, CustomTreeView.NodeState e)
        {
            if (NodeStateChanging != null)
            {
                // Passes the tree's state object on unchanged, with this control as the sender.
                NodeStateChanging(this, e);
            }
        }
    }
}
