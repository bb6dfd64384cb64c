/*
 * Copies DataTable rows into Windows Forms controls: combo boxes, list views, tree views and list
 * boxes, plus helpers that append one string array as a list view row. Cells are read by column
 * index and turned into text with ToString, so an index past the table's columns throws unless the
 * method swallows errors. The combo box fillers dispose the table when done, and the other methods
 * leave it alone. Tree methods either replace the root nodes or replace the children of the
 * selected node, and the second kind needs a selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace Velleno.Base.Utils
{
    public class DbToControlUtils
    {
        #region 数据集到ComboBox-cboToComboBox

        /// 将查询结果中，第一列数据显示到ComboBox的集合中-orm

        /// <param name="dataTable">数据集</param>

        /// <param name="cbox">Combox控件</param>

        public static void DataTableToComboBox(DataTable dataTable, ComboBox cbox)
        {
            cbox.Items.Clear();
            // Adding between BeginUpdate and EndUpdate keeps the box from repainting after every
            // item.
            cbox.BeginUpdate();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                cbox.Items.Add(dataTable.Rows[i][0].ToString());
            }
            cbox.EndUpdate();
            // The caller's table is disposed here, as in every ComboBox overload, so it should not
            // be used after the call.
            dataTable.Dispose();
        }

        /// 将查询结果中，指定列数据显示到ComboBox的集合中-orm

        /// <param name="dataTable">数据集</param>

        /// <param name="cbox">Combox控件</param>

        public static void DataTableToComboBox(DataTable dataTable, ComboBox cbox, short colCount)
        {
            cbox.Items.Clear();
            cbox.BeginUpdate();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                // colCount is a column index, not a count: 2 reads the third column of each row.
                cbox.Items.Add(dataTable.Rows[i][colCount].ToString());
            }
            cbox.EndUpdate();
            dataTable.Dispose();
        }

        /// 将查询结果中，数据显示到ComboBox的集合中-orm

        /// <param name="dataTable">数据集</param>

        /// <param name="cbox">Combox控件</param>

        public static void DataTableToComboBox(DataTable dataTable, ComboBox cbox, short col0, short col1)
        {
            cbox.Items.Clear();
            cbox.BeginUpdate();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                // Each item joins two columns with a hyphen: a row holding '01' and 'Sales' in
                // those columns shows as '01-Sales'.
                cbox.Items.Add(string.Format("{0}-{1}",
                     dataTable.Rows[i][col0].ToString(),
                    dataTable.Rows[i][col1].ToString()));
            }
            cbox.EndUpdate();
            dataTable.Dispose();
        }

        /// <summary>
        /// With int arguments this overload is chosen over the short pair above, so literal indexes
        /// such as (table, box, 0, 1) land here. Each item is a TreeNode whose Name and Text hold
        /// the trimmed columnsName value and whose Tag holds the columnsTag value, so a selected
        /// item can be cast back to TreeNode to read its Tag.
        /// </summary>
        public static void DataTableToComboBox(DataTable dataTable, ComboBox cBox, int columnsName, int columnsTag)
        {
            cBox.Items.Clear();
            cBox.BeginUpdate();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                TreeNode treeNode = new TreeNode();
                treeNode.Name = dataTable.Rows[i][columnsName].ToString().Trim();
                treeNode.Text = dataTable.Rows[i][columnsName].ToString().Trim();
                treeNode.Tag = dataTable.Rows[i][columnsTag].ToString();
                cBox.Items.Add(treeNode);
            }
            cBox.EndUpdate();
            dataTable.Dispose();
        }

        #endregion

        #region 数据集到ListView - cboToListView

        /// <summary>

        /// 数据集到ListView

        /// </summary>

        /// <param name="dataTable">数据集</param>

        /// <param name="listView">listView</param>

        /// <param name="columnWith">列宽</param>

        /// <returns>查询到的记录数</returns>

        public static short DataTableToListView(DataTable dataTable, ListView listView, int columnWith)
        {
            listView.Clear(); //先清空之前的记录

            listView.View = System.Windows.Forms.View.Details;//添加列的头标题

            // Clear above removes columns as well as items, so the headers are rebuilt from the
            // table's column names on every call; a width of zero or less falls back to 80 pixels.
            for (int i = 0; i < dataTable.Columns.Count; i++)
            {
                listView.Columns.Add(dataTable.Columns[i].ToString(), columnWith > 0 ? columnWith : 80, HorizontalAlignment.Left);
            }

            // The return is a flag, not a row count: 0 for an empty table, where only the headers
            // remain, and 1 otherwise.
            if (dataTable.Rows.Count == 0)
            {
                return 0;
            }

            ListViewItem listViewItem = new ListViewItem();

            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                // Column 0 becomes the item's text and the remaining columns become its subitems,
                // in table order.
                listViewItem = listView.Items.Add(dataTable.Rows[i][0].ToString());

                for (int k = 1; k < dataTable.Columns.Count; k++)
                {
                    listViewItem.SubItems.Add(dataTable.Rows[i][k].ToString());
                }
            }
            return 1;
        }

        public static void StringsToListView(ListView listView, string[] strs)
        {
            // The first column holds a running number, one more than the current item count, so
            // strs[0] lands in the second column; the list then scrolls to the new row.
            ListViewItem item = new ListViewItem((listView.Items.Count+1).ToString());
            item.SubItems.AddRange(strs);
            listView.Items.Add(item);
            listView.EnsureVisible(listView.Items.Count - 1);
        }

        public static void StringsToListViewForRow(ListView listView, string[] strs, int rowCount, Color color)
        {
            ListViewItem item = new ListViewItem((listView.Items.Count + 1).ToString());
            item.SubItems.AddRange(strs);
            listView.Items.Add(item);
            // rowCount indexes the new row's subitems: 0 is the number column and 1 is strs[0], so
            // an index above strs.Length throws.
            listView.Items[listView.Items.Count - 1].SubItems[rowCount].ForeColor = color;
            listView.EnsureVisible(listView.Items.Count - 1);
        }

        public static void StringsToListViewForLine(ListView listView, string[] strs, Color color)
        {
            ListViewItem item = new ListViewItem((listView.Items.Count + 1).ToString());
            item.SubItems.AddRange(strs);
            listView.Items.Add(item);
            // Colors the whole new row rather than a single cell.
            listView.Items[listView.Items.Count - 1].ForeColor = color;
            listView.EnsureVisible(listView.Items.Count - 1);
        }
        
        public static void StringsToListViewEx(ListView listView, string[] strs)
        {
            // There is no number column here: strs[0] becomes the item text.
            listView.Items.Add(new ListViewItem(strs));
            listView.EnsureVisible(listView.Items.Count - 1);
        }
        #endregion

        #region 数据集到TreeView - cboToTreeView

        /// <summary>

        /// 数据集到TreeView

        /// </summary>

        /// <param name="dataTable">数据集</param>

        /// <param name="treeView">treeView</param>

        public static int DataTableToTreeView(DataTable dataTable, TreeView treeView)
        {
            treeView.Nodes.Clear();
            int tableCount = dataTable.Rows.Count;
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                TreeNode treeNode = new TreeNode();

                // A failing row, for example in a table with fewer than two columns, is skipped
                // silently; the returned value is the table's row count either way, not the number
                // of nodes added.
                try
                {
                    treeNode.Name = dataTable.Rows[i][0].ToString();
                    treeNode.Text = dataTable.Rows[i][1].ToString();
                    // The tooltip shows Name in brackets before Text, so a row (7, Sales) gives
                    // '[7]Sales'.
                    treeNode.ToolTipText = string.Format("[{0}]{1}", treeNode.Name, treeNode.Text);

                    treeView.Nodes.Add(treeNode);
                }
                catch
                {
                }
            }
            return tableCount;
        }
        public static int DataTableToTreeViewAdd(DataTable dataTable, TreeView treeView)
        {
            // Appends root nodes without clearing, so repeated calls accumulate.
            int tableCount = dataTable.Rows.Count;
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                TreeNode treeNode = new TreeNode();
                treeNode.Name = dataTable.Rows[i][0].ToString();
                treeNode.Text = dataTable.Rows[i][1].ToString();

                treeView.Nodes.Add(treeNode);
            }
            return tableCount;
        }

        public static int DataTableToTreeView(DataTable dataTable, TreeView treeView, short colCount)
        {
            treeView.Nodes.Clear();
            int tableCount = dataTable.Rows.Count;
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                TreeNode treeNode = new TreeNode();
                treeNode.Name = dataTable.Rows[i][0].ToString();
                // Name always comes from column 0; only Text uses colCount.
                treeNode.Text = dataTable.Rows[i][colCount].ToString();

                treeView.Nodes.Add(treeNode);
            }

            treeView.ExpandAll();

            return tableCount;
        }

        public static int DataTableToTreeViewSelect(DataTable dataTable, TreeView treeView, short colCount)
        {
            // Works on the selected node and throws when nothing is selected; it replaces that
            // node's children, which suits loading one branch on demand.
            treeView.SelectedNode.Nodes.Clear();
            int tableCount = dataTable.Rows.Count;
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                TreeNode treeNode = new TreeNode();
                treeNode.Name = dataTable.Rows[i][0].ToString();
                treeNode.Text = dataTable.Rows[i][colCount].ToString();


                treeView.SelectedNode.Nodes.Add(treeNode);
            }

            treeView.SelectedNode.Expand();

            return tableCount;
        }


        /// <summary>
        /// Same as the overload above, except that both the Name and the Text columns are chosen by
        /// index.
        /// </summary>
        public static int DataTableToTreeViewSelect(DataTable dataTable, TreeView treeView, int nodeNameId, int textId)
        {
            treeView.SelectedNode.Nodes.Clear();
            int tableCount = dataTable.Rows.Count;
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                TreeNode treeNode = new TreeNode();
                treeNode.Name = dataTable.Rows[i][nodeNameId].ToString();
                treeNode.Text = dataTable.Rows[i][textId].ToString();


                treeView.SelectedNode.Nodes.Add(treeNode);
            }

            treeView.SelectedNode.Expand();

            return tableCount;
        }
        
        public static int DataTableToTreeViewSelectNode(DataTable dataTable, TreeView treeView, bool isExpand)
        {
            treeView.Nodes.Clear();
            int tableCount = dataTable.Rows.Count;
            try
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    TreeNode treeNode = new TreeNode();
                    treeNode.Name = dataTable.Rows[i][0].ToString();
                    treeNode.Text = dataTable.Rows[i][1].ToString();
                    treeNode.ToolTipText = string.Format("[{0}]{1}", treeNode.Name, treeNode.Text);
                    treeView.Nodes.Add(treeNode);
                }
            }catch{}
            if (isExpand)
            {
                treeView.ExpandAll();
            }
            return tableCount;
        }

        public static int DataTableToTreeViewSelectNode(DataTable dataTable, TreeView treeView, int nodeNameId, int textId, bool isExpand)
        {
            // Replaces the root nodes using the given Name and Text columns.
            treeView.Nodes.Clear();
            int tableCount = dataTable.Rows.Count;
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                TreeNode treeNode = new TreeNode();
                treeNode.Name = dataTable.Rows[i][nodeNameId].ToString();
                treeNode.Text = dataTable.Rows[i][textId].ToString();

                treeView.Nodes.Add(treeNode);
            }
            if (isExpand)
            {
                treeView.ExpandAll();
            }
            return tableCount;
        }
        #endregion

        /// 数据集到ListBox-cboToListBox

        public static int DataTableToListBox(DataTable dTab, ListBox lBox, short colCount)
        {
            lBox.Items.Clear();
            // Unlike the combo box fillers, this leaves the table undisposed and returns its row
            // count.
            int count = dTab.Rows.Count;
            for (int i = 0; i < dTab.Rows.Count; i++)
            {
                lBox.Items.Add(dTab.Rows[i][colCount].ToString());
            }
            return count;
        }
        public static void EnumToComboBox(Type enumOject, ComboBox cbox)
        {
            
            // Items are appended without clearing, so a second call lists every name twice;
            // enumOject must be an enum type or Enum.GetNames throws ArgumentException.
            foreach (string name in Enum.GetNames(enumOject))
            {
                cbox.Items.Add(name);
            }
        }
    }
}
