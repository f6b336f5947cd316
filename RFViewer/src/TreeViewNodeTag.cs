/*
 * Tag objects that link UI items to scan data. TreeViewNodeTag ties a tree node to its Scan and,
 * when given, the form and results list shown for it. ListViewNodeTag ties one list row to a
 * ScanResults, its id and the owning tree tag.
 */
using System.Windows.Forms;
using Shared;

namespace RFViewer
{
    public class TreeViewNodeTag 
    {
        public Form NodeForm { get; set; }
        public Scan NodeScan { get; set; }
        public TreeNode Node { get; set; }
        public ListView ResultsListView { get; set; }
        public string ItemText { get; set; }

        #region Constructors
        public TreeViewNodeTag(Form nodeForm, Scan nodeScan, TreeNode node)
        {
            NodeForm = nodeForm;
            NodeScan = nodeScan;
            Node = node;
            ResultsListView = null;
            // Both constructors start ItemText as ";" and leave ResultsListView null.
            ItemText = ";";
        }
        /// <summary>
        /// This constructor leaves NodeForm null.
        /// </summary>
        public TreeViewNodeTag(Scan nodeScan, TreeNode node)
        {
            NodeScan = nodeScan;
            Node = node;
            ResultsListView = null;
            ItemText = ";";
        }       
        
        #endregion
    }

    public class ListViewNodeTag
    {

        public bool NeedUpdate { get; set; }
        public int ResultId { get; set; }
        public ScanResults Results { get; set; }
        public TreeViewNodeTag Owner { get; set; }

        #region Constructors
        /// <summary>
        /// NeedUpdate is false unless the caller asks otherwise.
        /// </summary>
        public ListViewNodeTag(TreeViewNodeTag treeViewNodeTag ,ScanResults results, int resultId, bool needUpdate = false)
        {
            Owner = treeViewNodeTag;
            ResultId = resultId;
            Results = results;
            NeedUpdate = needUpdate;
        }
        #endregion
    }
}
