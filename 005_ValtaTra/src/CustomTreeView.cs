/*
 * A tree view that swaps plain checkboxes for a seven-value include/exclude state, drawn as the
 * node's image. The constructor builds an image list whose indexes match NodeCheckState values, so
 * assigning a state's integer to ImageIndex picks its glyph. Each node keeps its state in a
 * NodeState object held in its Tag, which GetNodeState creates on first use. A left click on the
 * node image computes the next state, raises NodeStateChanging, and then applies it through
 * SetNodeState. SetNodeState raises NodeStateChanged only when the node's Checked flag flips.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ValtaTra
{
  public class CustomTreeView : TreeView
  {
    private const int WM_LBUTTONDBLCLK = 0x0203;

    /// <summary>
    /// The numeric values double as image-list indexes, so their order must match the glyph array
    /// built in the constructor; the list holds glyphs only for 0 through 6.
    /// </summary>
    public enum NodeCheckState
    {
      NotIncluded = 0, //Node is not included explicitly and parent node is not included either
      IncludedChildren = 1, //Node is not included explicitly but children are included explicity
      IncludedByParent = 2, //Node is not included explicitly, but parent is included explicitly
      Included = 3, //Node is included explicitly by the user
      ExcludedChildren = 4, //Node is not excluded explicitly but children are excluded explicity
      ExcludedByParent = 5, //Node is not excluded explicity, but parent is excluded explicity
      Excluded = 6, //Node is excluded explicitly by the user
      Unset = 7, //Default value is set on nodestate.  This means node is not kep track of.  And will be left at default checkstate
      /// <summary>
      /// These aliases share values with the states above, so they compare equal to them and cannot
      /// be separate switch cases.
      /// </summary>
      Unchecked = NotIncluded, Parent = IncludedChildren, ParentIncluded = IncludedByParent, Partial = ExcludedChildren, ParentExcluded = ExcludedByParent
    }

    /// <summary>
    /// Serves both as the per-node record stored in Tag and as event data; handlers get clones, so
    /// changing a clone's CheckState leaves the stored record untouched.
    /// </summary>
    public class NodeState : EventArgs
    {
      public TreeNode Node;
      public NodeCheckState CheckState = NodeCheckState.Unset;

      public NodeState(TreeNode node)
      {
        this.Node = node;
      }

      public NodeState Clone()
      {
        return new NodeState(this.Node) { CheckState = this.CheckState };
      }
    }

    /// <summary>
    /// Raised only from a mouse click on the node image, before the new state is applied, and only
    /// when that state differs from the current one.
    /// </summary>
    public event EventHandler<NodeState> NodeStateChanging;
    public event EventHandler<NodeState> NodeStateChanged;

    public CustomTreeView()
    {
      ImageList states = new ImageList();
      states.ColorDepth = ColorDepth.Depth32Bit;
      Size glyphSize;
      using (var graphics = CreateGraphics())
        glyphSize = CheckBoxRenderer.GetGlyphSize(graphics, System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);

      Bitmap checkImage = null;
      // One glyph per state value in enum order, so Included (3) and IncludedByParent (2) both
      // show a checked box, and ExcludedByParent (5) and Excluded (6) show an empty one.
      foreach (System.Windows.Forms.VisualStyles.CheckBoxState state in new System.Windows.Forms.VisualStyles.CheckBoxState[] { 
                    System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal, //(Int)NodeCheckState.NotIncluded

                    System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal, //(Int)NodeCheckState.IncludedChildren
                    System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal, //(Int)NodeCheckState.IncludedByParent
                    System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal, //(Int)NodeCheckState.Included

                    System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal, //(Int)NodeCheckState.ExcludedChildren
                    System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal, //(Int)NodeCheckState.ExcludedByParent
                    System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal //(Int)NodeCheckState.Excluded
                })
      {
        checkImage = new Bitmap(glyphSize.Width, glyphSize.Height);
        using (var graphics = Graphics.FromImage(checkImage))
        {
          CheckBoxRenderer.DrawCheckBox(graphics, new Point(0, 0), state);
          graphics.Save();

          states.Images.Add(checkImage);
        }
      }

      this.ImageList = states;

      // Keeps each row tall enough for the glyph plus padding; for example, a 13-pixel glyph
      // raises ItemHeight to at least 17.
      if (ItemHeight < glyphSize.Height + 4)
        ItemHeight = glyphSize.Height + 4;
    }

    protected override void WndProc(ref Message m)
    {
      if (m.Msg == WM_LBUTTONDBLCLK)
      {
        // LParam packs the client coordinates, and Point(int) reads the low 16 bits as x and the
        // high 16 bits as y.
        TreeViewHitTestInfo info = this.HitTest(new System.Drawing.Point((int)m.LParam));
        if (info != null && info.Location == TreeViewHitTestLocations.StateImage || info.Location == TreeViewHitTestLocations.Image)
        {
          // Returning here means the base control never sees the message, so its default
          // double-click handling does not run.
          m.Result = IntPtr.Zero;
          return;
        }
      }

      base.WndProc(ref m);
    }

    public void UncheckAll()
    {
      // BeginUpdate and EndUpdate hold off repainting while the whole tree is reset.
      this.InvokeIfRequired(() =>
      {
        if (this.Nodes.Count > 0)
        {
          this.BeginUpdate();
          foreach (TreeNode node in this.Nodes)
            Uncheck(node);
          this.EndUpdate();
        }
      });
    }


    /// <summary>
    /// Checked is cleared before SetNodeState runs, so SetNodeCheckState finds nothing to flip and
    /// NodeStateChanged is not raised here. Only expanded nodes pass the reset down to their
    /// children.
    /// </summary>
    private void Uncheck(TreeNode treeNode)
    {
      treeNode.Checked = false;

      NodeState newState = GetNodeState(treeNode).Clone();
      newState.CheckState = NodeCheckState.NotIncluded;
      SetNodeState(treeNode, newState);

      if (treeNode.IsExpanded == true)
      {
        foreach (TreeNode childNode in treeNode.Nodes)
        {
          Uncheck(childNode);
        }
      }
    }

    protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
    {
      base.OnNodeMouseClick(e);
      if (e.Button != System.Windows.Forms.MouseButtons.Left)
        return;

      // Only the node image counts; clicks on the label or the state image leave the state alone.
      if (this.HitTest(e.Location).Location != TreeViewHitTestLocations.Image)
        return;

      NodeCheckState newCheck = NodeCheckState.Unset;
      NodeState state = GetNodeState(e.Node);
      NodeCheckState oldCheck = state.CheckState;

      // Any state that is not included becomes Included, and Included or IncludedByParent becomes
      // Excluded, so repeated clicks alternate between Included and Excluded.
      switch (state.CheckState)
      {
        case NodeCheckState.NotIncluded:
        case NodeCheckState.IncludedChildren:
        case NodeCheckState.ExcludedChildren:
        case NodeCheckState.ExcludedByParent:
        case NodeCheckState.Excluded:
        case NodeCheckState.Unset:
          newCheck = NodeCheckState.Included;
          break;
        case NodeCheckState.IncludedByParent:
        case NodeCheckState.Included:
          newCheck = NodeCheckState.Excluded;
          break;
      }

      // The event gets the same clone that is applied afterward, so a handler that changes its
      // CheckState changes what SetNodeState applies.
      var nodeState = GetNodeState(e.Node).Clone();
      nodeState.CheckState = newCheck;

      if (oldCheck != newCheck)
        if (NodeStateChanging != null)
          NodeStateChanging(this, nodeState);

      this.SetNodeState(e.Node, nodeState);
    }


    /// <summary>
    /// A state change that leaves Checked as it was, such as NotIncluded to Excluded, updates the
    /// glyph but raises no event.
    /// </summary>
    public void SetNodeState(TreeNode node, NodeState nodeState)
    {
      if (SetNodeCheckState(node, nodeState.CheckState))
        if (NodeStateChanged != null)
          NodeStateChanged(this, GetNodeState(node).Clone());
    }

    private bool SetNodeCheckState(TreeNode node, NodeCheckState nodeCheckState)
    {
      bool stateChanged = false;

      NodeState nodeState = GetNodeState(node);
      // This writes into the object stored in Tag, so the new state is recorded even if the UI
      // update below changes nothing.
      nodeState.CheckState = nodeCheckState;

      this.InvokeIfRequired(() =>
      {
        node.ImageIndex = (int)nodeCheckState;
        node.SelectedImageIndex = (int)nodeCheckState;

        // Only Included and IncludedByParent map to Checked = true; every other value, Unset
        // included, maps to false.
        if (nodeState.CheckState == NodeCheckState.Included || nodeState.CheckState == NodeCheckState.IncludedByParent)
        {
          if (!node.Checked)
          {
            node.Checked = true;
            stateChanged = true;
          }
        }
        else if (nodeState.CheckState != NodeCheckState.Included && nodeState.CheckState != NodeCheckState.IncludedByParent)
        {
          if (node.Checked)
          {
            node.Checked = false;
            stateChanged = true;
          }
        }
      });

      return stateChanged;
    }

    public NodeState GetNodeState(TreeNode node)
    {
      // Creates the record on first use; if Tag already holds an object of another type, the
      // method returns null.
      if (node.Tag == null)
        node.Tag = new NodeState(node);

      return node.Tag as NodeState;
    }
  }
}
