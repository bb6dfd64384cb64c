/*
 * Drives SystemAPI with a MesPlugin as its client and checks what reaches that client. Most tests
 * capture the console, where the calls the client receives appear as text such as
 * showMessage("Saved", False), and compare that text or the values read back. The constructor
 * gives each test a fresh SystemAPI and temp folder, and the client keeps its files there, such as
 * registry.txt and uploads. Message boxes are answered through Helpers.AnswerMessageBoxes. One
 * test builds a SystemAPI with no client to check the fallback of every call.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using MesHost;
using Xunit;

namespace Velleno.Base.Tests
{
    /// <summary>
    /// SystemAPI as the client joins it: MesHost's plug-in object as MESTxnPlugin.
    /// </summary>
    public class SystemApiTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test has its own empty folder and no
        /// state carries over through the client's files.
        /// </summary>
        private readonly string folder = Helpers.NewFolder();
        private readonly SystemAPI api;

        /// <summary>
        /// The checked output shows the panel as Panel in control calls and the form text "Packing"
        /// in showDataWindow and WriteToEventLog, while "TestApp" appears in none of the checked
        /// texts.
        /// </summary>
        public SystemApiTests()
        {
            api = new SystemAPI();
            api.MESTxnPlugin = new MesPlugin(folder);
            api.MESTxnPanel = new Panel();
            api.ParentFormText = "Packing";
            api.ApplicationName = "TestApp";
        }

        /// <summary>
        /// Builds a one-column DataSet whose table is named T, with one row per value. The client
        /// prints it as DataSet[T: n rows], so Table("a", "b") shows as DataSet[T: 2 rows]. With no
        /// values the table has zero rows.
        /// </summary>
        private static DataSet Table(params string[] values)
        {
            DataSet ds = new DataSet();
            DataTable table = ds.Tables.Add("T");
            table.Columns.Add("Value");
            foreach (string value in values)
            {
                table.Rows.Add(value);
            }
            return ds;
        }

        [Fact]
        public void ScriptExecute_RunsScriptLoadWithTheApiAndImportedDlls()
        {
            // The script compiles only if Mono.Data.Sqlite.dll from the semicolon-separated list
            // is referenced. It writes "SqliteConnection" to Qty only if ScriptExecute creates the
            // object, fills its public Scripter field with the api and calls ScriptLoad.
            string script = "using Velleno.Base; public class S { public SystemAPI Scripter; public void ScriptLoad() { "
                + "Scripter.SetParameterValue(\"Qty\", new Mono.Data.Sqlite.SqliteConnection().GetType().Name); } }";
            string errorMessage;
            object scriptObject;

            // errorMessage is passed as the failure text, so a compile error shows in the test
            // output.
            Assert.True(api.ScriptExecute(script, "System.Configuration.dll;Mono.Data.Sqlite.dll", out errorMessage, out scriptObject, false), errorMessage);

            Assert.Equal("SqliteConnection", api.GetParameterValue("Qty"));
            Assert.Same(api, scriptObject.GetType().GetField("Scripter").GetValue(scriptObject));
            // After a run, the api reports its own assembly version as OrBitScriptVersion.
            Assert.Equal(typeof(SystemAPI).Assembly.GetName().Version.ToString(), api.OrBitScriptVersion);
        }

        [Fact]
        public void ScriptExecute_ReportsCompileErrors()
        {
            string errorMessage;
            object scriptObject;

            // The \n puts the bad assignment on the script's second line, which is why the message
            // names Line: 2. The header counts the errors and ends in \r\n.
            Assert.False(api.ScriptExecute("public class S {\n int x = \"text\"; }", "", out errorMessage, out scriptObject, false));

            Assert.StartsWith("1 Errors:\r\nLine: 2 - ", errorMessage);
        }

        [Fact]
        public void Parameters_DataSetsAndControls_GoThroughTheClient()
        {
            DataSet lots = Table("LOT-1", "LOT-2");
            string output = Helpers.Capture(() =>
            {
                api.SetParameterValue("Qty", "12");
                api.SetParameterDataSet("Lots", lots);
                api.SetControlFocus("txtQty");
                api.SetControlStyle("txtQty", "BackColor=Yellow");
                api.RunMethod("btnSave");
            });

            Assert.Equal("12", api.GetParameterValue("Qty"));
            // Assert.Same checks that the client hands back the very DataSet that was set, not an
            // equal one.
            Assert.Same(lots, api.GetParameterDataSet("Lots"));
            // Control calls carry the panel, printed as Panel, and then the control name.
            // SetControlStyle reaches the client as setUIControlStyle and RunMethod as
            // ButtonClick.
            Assert.Contains("SetControlFocus(Panel, \"txtQty\")", output);
            Assert.Contains("setUIControlStyle(Panel, \"txtQty\", \"BackColor=Yellow\")", output);
            Assert.Contains("ButtonClick(Panel, \"btnSave\")", output);
        }

        [Fact]
        public void Messages_ReachTheClient_AndBlankSpeechMakesNoCall()
        {
            string output = Helpers.Capture(() =>
            {
                api.ShowMessage("Saved");
                api.ShowMessage("Careful", true);
                api.ShowDataWindow(Table("a"));
                api.ShowSOP("sop.pdf");
                api.SpeechText("Lot scanned");
                api.SpeechText("  ");
                api.SendToStatusBar("Ready");
                api.ChangeProgressBar(10, 5);
                api.OpenWebUrl("http://127.0.0.1/help");
            });

            // The one-argument ShowMessage passes False as its second value.
            Assert.Contains("showMessage(\"Saved\", False)", output);
            Assert.Contains("showMessage(\"Careful\", True)", output);
            Assert.Contains("showDataWindow(DataSet[T: 1 rows], \"Packing\")", output);
            Assert.Contains("showSOP(\"sop.pdf\")", output);
            // Splitting on "SpeechText(" gives one more piece than there are calls, so Length - 1
            // counts them. Only "Lot scanned" is spoken; the whitespace-only text makes no call.
            Assert.Equal(1, output.Split(new[] { "SpeechText(" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("SendToStatusBar(\"Ready\")", output);
            Assert.Contains("ChangeProgressBar(10, 5)", output);
            // OpenWebUrl reaches the client as OpenIEURL, with the URL unchanged.
            Assert.Contains("OpenIEURL(\"http://127.0.0.1/help\")", output);
        }

        [Fact]
        public void GetUIText_UsesTheClientsText_ElseItsFallbacks()
        {
            Button button = new Button { Name = "btnPack", Text = "Pack" };

            // The client has text for Save and Packing. It has none for Cancel, so the key comes
            // back unless a default is given, as in the second Cancel call.
            Assert.Equal("保存", api.GetUIText("Save"));
            Assert.Equal("包装", api.GetUIText("Packing", button));
            Assert.Equal("包装", api.GetUIText("Packing", "btnPack", "Pack"));
            Assert.Equal("包装", api.GetUIText("Packing", "Packing", "btnPack", "Pack"));
            Assert.Equal("Cancel", api.GetUIText("Cancel"));
            Assert.Equal("取消", api.GetUIText("Cancel", "取消"));
            // btnClose has no client text, so its given Text, Close, is used. btnPack gets the
            // client's text for Packing, whether the button or its name and text are passed.
            Assert.Equal("Close", api.GetUIText("Packing", new Button { Name = "btnClose", Text = "Close" }));
            Assert.Equal("Close", api.GetUIText("Packing", "btnClose", "Close"));
        }

        [Fact]
        public void LotData_ComesFromTheClient()
        {
            string output = Helpers.Capture(() =>
            {
                api.SetLotSNFocus();
                api.SetNoLotScan(true);
                api.SendMESTxnData("LOT-0001|PACK");
            });

            // The client answers with fixed lot data: lot LOT-0001 at STEP-10, one row for the
            // current lot and two rows each in the lot and tab-field sets.
            Assert.Equal("LOT-0001", api.GetLotId());
            Assert.Equal("STEP-10", api.GetWorkflowStepId());
            Assert.Equal(1, api.GetLotDataSet().Tables[0].Rows.Count);
            Assert.Equal(2, api.GetLotDataSets().Tables[0].Rows.Count);
            Assert.Equal(2, api.GetTabFieldValueSet().Tables[0].Rows.Count);
            Assert.Contains("SetLotSNFocus()", output);
            Assert.Contains("SetNoLotScan(True)", output);
            Assert.Contains("WinsockMsg(\"LOT-0001|PACK\")", output);
        }

        [Fact]
        public void GetSqlDataSet_ReturnsTheRows_OrShowsTheError()
        {
            DataSet ds = api.GetSqlDataSet("SELECT LotId FROM Lot ORDER BY LotId");
            // failed starts as the good result, so the Assert.Null below shows that the failing
            // call did assign null and was not skipped.
            DataSet failed = ds;

            // The bad query opens one message box whose text names the table. It is answered with
            // OK so the call can return.
            var texts = Helpers.AnswerMessageBoxes(DialogResult.OK, () => failed = api.GetSqlDataSet("SELECT * FROM NoSuchTable"));

            Assert.Equal(new object[] { "LOT-0001", "LOT-0002" }, new object[] { ds.Tables[0].Rows[0][0], ds.Tables[0].Rows[1][0] });
            Assert.Null(failed);
            Assert.Contains("NoSuchTable", Assert.Single(texts));
        }

        [Fact]
        public void TabsAndPluginControl_GoToTheClient()
        {
            string output = Helpers.Capture(() =>
            {
                api.ActiveTab("Packing");
                api.HideTab("Packing", true);
                api.PluginClose();
                api.PluginReset();
                api.RunCommand("refresh");
            });

            // The whole output is compared, so the order of the calls matters. \r is removed so
            // that both Windows and Unix line ends match.
            Assert.Equal("ActiveTab(\"Packing\")\nHideTab(\"Packing\", True)\nPluginClose()\nPluginReset()\nRunCommand(\"refresh\")\n", output.Replace("\r", ""));
        }

        [Fact]
        public void RegistryKeys_AreNamedByApplication_AndKeptByTheClient()
        {
            api.WriteRegistryKey("Packing", "Printer", "Zebra1");

            // A second SystemAPI on the same folder reads the value back, so the value is kept in
            // registry.txt and not only in memory. A section never written reads as an empty
            // string.
            SystemAPI later = new SystemAPI { MESTxnPlugin = new MesPlugin(folder) };
            Assert.Equal("Zebra1", later.ReadRegistryKey("Packing", "Printer"));
            Assert.Equal("", later.ReadRegistryKey("Other", "Printer"));
            // Each entry is stored as section.key, then a tab, then the value.
            Assert.Contains("Packing.Printer\tZebra1", File.ReadAllText(Path.Combine(folder, "registry.txt")));
        }

        [Fact]
        public void WriteToEventLog_HandsTheTypeNumberToTheClient()
        {
            string output = Helpers.Capture(() =>
            {
                // The enum value TableChanged is sent as number 5.
                api.WriteToEventLog(EventLogType.TableChanged, "by enum");
                // Codes 1 to 6 are handed on as numbers. "7" and "Error" make no call, which the
                // exact compare below checks, since expected stops at 6.
                foreach (string code in new[] { "1", "2", "3", "4", "5", "6", "7", "Error" })
                {
                    api.WriteToEventLog(code, "code " + code);
                }
            });

            string expected = "WriteToEventLog(5, \"Packing\", \"by enum\")\n";
            for (int i = 1; i <= 6; i++)
            {
                expected += "WriteToEventLog(" + i + ", \"Packing\", \"code " + i + "\")\n";
            }
            Assert.Equal(expected, output.Replace("\r", ""));
        }

        [Fact]
        public void PrintingAndUpload_GoToTheClient()
        {
            string file = Path.Combine(folder, "report.txt");
            File.WriteAllText(file, "lot report");
            string uploaded = null;
            string output = Helpers.Capture(() =>
            {
                api.PrintZPL("Zebra1", "^XA^XZ");
                api.PrintMRZReport("lot.mrz", Table("a", "b"), true);
                uploaded = api.UploadFile(file, "report.txt", "reports");
            });

            Assert.Contains("PrintZPL(\"Zebra1\", \"^XA^XZ\")", output);
            Assert.Contains("printMRZReport(\"lot.mrz\", DataSet[T: 2 rows], True)", output);
            // The upload is copied to upload/<target folder>/<name> under the client's folder, and
            // that path is returned.
            Assert.Equal(Path.Combine(folder, "upload", "reports", "report.txt"), uploaded);
            Assert.Equal("lot report", File.ReadAllText(uploaded));
        }

        [Fact]
        public void WithoutClient_EveryCallReturnsItsFallback()
        {
            // No MESTxnPlugin is set. The setters and message calls do nothing and must not throw,
            // the getters give "" or null, and GetUIText gives back its key.
            SystemAPI alone = new SystemAPI();

            alone.SetParameterValue("Qty", "1");
            alone.ShowMessage("x");
            alone.WriteToEventLog("1", "x");
            Assert.Equal("", alone.GetParameterValue("Qty"));
            Assert.Null(alone.GetParameterDataSet("Lots"));
            Assert.Equal("", alone.GetLotId());
            Assert.Null(alone.GetLotDataSets());
            Assert.Equal("", alone.ReadRegistryKey("A", "B"));
            Assert.Equal("", alone.UploadFile("a", "b", "c"));
            Assert.Equal("Save", alone.GetUIText("Save"));
        }
    }
}
