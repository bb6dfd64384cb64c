/*
 * Fills ComboBox, ListView, TreeView and ListBox controls from one small two-row table. The tests
 * check which columns each helper writes into text, name or tag, whether earlier items are
 * replaced or kept, and what each call returns.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velleno.Base.Utils;
using Xunit;

namespace Velleno.Base.Tests
{
    public class DbToControlUtilsTests
    {
        /// <summary>
        /// Sales carries a trailing space; the assertions expect it unchanged, so the helpers do
        /// not trim cell text.
        /// </summary>
        private static DataTable Table()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Id");
            table.Columns.Add("Name");
            table.Columns.Add("Dept");
            table.Rows.Add("01", "Sales ", "North");
            table.Rows.Add("02", "Stock", "South");
            return table;
        }

        private static string[] Texts(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().Select(n => n.Name + ":" + n.Text).ToArray();
        }

        [Fact]
        public void ComboBoxes_GetAColumn_APair_OrTreeNodes_AndEnumNames()
        {
            ComboBox box = new ComboBox();

            DbToControlUtils.DataTableToComboBox(Table(), box);
            Assert.Equal(new object[] { "01", "02" }, box.Items.Cast<object>());
            // The (short) casts choose other overloads than plain ints. One short picks the column
            // and two shorts join two columns with "-", while two ints fill the box with TreeNode
            // items whose Text and Tag come from the first and second index.
            DbToControlUtils.DataTableToComboBox(Table(), box, (short)2);
            Assert.Equal(new object[] { "North", "South" }, box.Items.Cast<object>());
            DbToControlUtils.DataTableToComboBox(Table(), box, (short)0, (short)1);
            Assert.Equal(new object[] { "01-Sales ", "02-Stock" }, box.Items.Cast<object>());
            DbToControlUtils.DataTableToComboBox(Table(), box, 1, 0);
            Assert.Equal(new[] { "Sales/01", "Stock/02" }, box.Items.Cast<TreeNode>().Select(n => n.Text + "/" + n.Tag));

            ComboBox enumBox = new ComboBox();
            DbToControlUtils.EnumToComboBox(typeof(EventLogType), enumBox);
            // Names come in the order Enum.GetNames gives, Normal first.
            Assert.Equal(Enum.GetNames(typeof(EventLogType)), enumBox.Items.Cast<string>());
        }

        [Fact]
        public void ListView_GetsHeadersAndRows_AndTheAppendersAddNumberedRows()
        {
            ListView list = new ListView();

            // Clone copies the columns without rows: the empty table returns 0, and a width of 0
            // is expected to leave columns 80 wide.
            Assert.Equal(0, DbToControlUtils.DataTableToListView(Table().Clone(), list, 0));
            Assert.Equal(80, list.Columns[0].Width);
            Assert.Equal(1, DbToControlUtils.DataTableToListView(Table(), list, 120));
            // Exactly three headers after the second call, so the first call's headers are
            // replaced, not added to.
            Assert.Equal(new[] { "Id", "Name", "Dept" }, list.Columns.Cast<ColumnHeader>().Select(c => c.Text));
            Assert.Equal(120, list.Columns[2].Width);
            Assert.Equal(new[] { "02", "Stock", "South" }, list.Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));

            ListView log = new ListView();
            DbToControlUtils.StringsToListView(log, new[] { "a", "b" });
            DbToControlUtils.StringsToListViewForRow(log, new[] { "c", "d" }, 2, Color.Red);
            DbToControlUtils.StringsToListViewForLine(log, new[] { "e" }, Color.Blue);
            DbToControlUtils.StringsToListViewEx(log, new[] { "f", "g" });
            // The first three appenders number rows on from 1 across calls, while
            // StringsToListViewEx adds its strings without a number.
            Assert.Equal(new[] { "1|a|b", "2|c|d", "3|e", "f|g" }, log.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))));
            // StringsToListViewForRow colours only the sub-item at index 2 ("d"), not the rest of
            // the row; StringsToListViewForLine colours the whole item.
            Assert.Equal(Color.Red, log.Items[1].SubItems[2].ForeColor);
            Assert.NotEqual(Color.Red, log.Items[1].SubItems[1].ForeColor);
            Assert.Equal(Color.Blue, log.Items[2].ForeColor);
        }

        [Fact]
        public void TreeViewRoots_AreReplacedOrAppended()
        {
            TreeView tree = new TreeView();
            tree.Nodes.Add("old");

            // The old root is dropped; each row becomes a root with Name from column 0, Text from
            // column 1 and tool tip "[Name]Text", and the call returns 2 for the two rows.
            Assert.Equal(2, DbToControlUtils.DataTableToTreeView(Table(), tree));
            Assert.Equal(new[] { "01:Sales ", "02:Stock" }, Texts(tree.Nodes));
            Assert.Equal("[01]Sales ", tree.Nodes[0].ToolTipText);
            DbToControlUtils.DataTableToTreeViewAdd(Table(), tree);
            Assert.Equal(4, tree.Nodes.Count);
            DbToControlUtils.DataTableToTreeView(Table(), tree, (short)2);
            Assert.Equal(new[] { "01:North", "02:South" }, Texts(tree.Nodes));

            tree.Nodes[0].Nodes.Add("child");
            // With true the roots are replaced again, dropping the child added above.
            Assert.Equal(2, DbToControlUtils.DataTableToTreeViewSelectNode(Table(), tree, true));
            Assert.Equal(new[] { "01:Sales ", "02:Stock" }, Texts(tree.Nodes));
            Assert.Equal("[02]Stock", tree.Nodes[1].ToolTipText);

            tree.Nodes[0].Nodes.Add("child");
            // The int pair (2, 1) takes Name from column 2 and Text from column 1.
            Assert.Equal(2, DbToControlUtils.DataTableToTreeViewSelectNode(Table(), tree, 2, 1, true));
            Assert.Equal(new[] { "North:Sales ", "South:Stock" }, Texts(tree.Nodes));
        }

        [Fact]
        public void SelectedTreeNode_GetsItsChildrenReplacedAndExpanded()
        {
            TreeView tree = new TreeView();
            // With no selected node the helper throws NullReferenceException; once a node is
            // selected, its children are replaced and the node is expanded.
            Assert.Throws<NullReferenceException>(() => DbToControlUtils.DataTableToTreeViewSelect(Table(), tree, (short)1));
            tree.Nodes.Add("root").Nodes.Add("old");
            tree.SelectedNode = tree.Nodes[0];

            DbToControlUtils.DataTableToTreeViewSelect(Table(), tree, (short)2);
            Assert.Equal(new[] { "01:North", "02:South" }, Texts(tree.Nodes[0].Nodes));
            Assert.True(tree.Nodes[0].IsExpanded);

            Assert.Equal(2, DbToControlUtils.DataTableToTreeViewSelect(Table(), tree, 2, 0));
            Assert.Equal(new[] { "North:01", "South:02" }, Texts(tree.Nodes[0].Nodes));
        }

        [Fact]
        public void ListBox_GetsAColumn()
        {
            ListBox box = new ListBox();
            box.Items.Add("old");

            // The old item is removed, and the call returns 2 for the two rows.
            Assert.Equal(2, DbToControlUtils.DataTableToListBox(Table(), box, 1));
            Assert.Equal(new object[] { "Sales ", "Stock" }, box.Items.Cast<object>());
        }
    }
}
