/*
 * The stand-in client's plug-in object: SystemAPI calls these members by reflection, by name and
 * argument list. Each action prints one line; each answer comes from what the run stored, from a
 * registry file, or from an in-memory SQLite database made from seed.sql.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mono.Data.Sqlite;

namespace MesHost
{
    public class MesPlugin
    {
        private readonly Dictionary<string, string> parameterValues = new Dictionary<string, string>();
        private readonly Dictionary<string, DataSet> parameterDataSets = new Dictionary<string, DataSet>();
        private readonly string registryFile;
        private readonly string uploadFolder;
        private readonly SqliteConnection connection;

        /// <summary>
        /// dataFolder keeps the registry file and the upload folder; seed.sql lies beside this program.
        /// </summary>
        public MesPlugin(string dataFolder)
        {
            registryFile = Path.Combine(dataFolder, "registry.txt");
            uploadFolder = Path.Combine(dataFolder, "upload");
            connection = new SqliteConnection("Data Source=:memory:");
            connection.Open();
            using (SqliteCommand command = new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.sql")), connection))
            {
                command.ExecuteNonQuery();
            }
        }

        private static void Print(string call, params object[] args)
        {
            Console.WriteLine("{0}({1})", call, string.Join(", ", args.Select(Describe)));
        }

        private static string Describe(object value)
        {
            DataSet ds = value as DataSet;
            if (ds != null)
            {
                return "DataSet[" + string.Join(", ", ds.Tables.Cast<DataTable>().Select(t => t.TableName + ": " + t.Rows.Count + " rows")) + "]";
            }
            Control control = value as Control;
            return control != null ? control.GetType().Name : value is string ? "\"" + value + "\"" : Convert.ToString(value);
        }

        private DataSet Query(string sql, params object[] values)
        {
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                DataSet ds = new DataSet("SQLDataSet");
                new SqliteDataAdapter(command).Fill(ds);
                return ds;
            }
        }

        private string QueryValue(string sql, params object[] values)
        {
            DataTable table = Query(sql, values).Tables[0];
            return table.Rows.Count > 0 ? table.Rows[0][0].ToString() : null;
        }

        public void ActiveTab(string MESTxnName) { Print("ActiveTab", MESTxnName); }
        public void ButtonClick(Panel panel, string methodName) { Print("ButtonClick", panel, methodName); }
        public void ChangeProgressBar(int maximum, int value) { Print("ChangeProgressBar", maximum, value); }
        public void HideTab(string txnName, bool isHide) { Print("HideTab", txnName, isHide); }
        public void OpenIEURL(string url) { Print("OpenIEURL", url); }
        public void PluginClose() { Print("PluginClose"); }
        public void PluginReset() { Print("PluginReset"); }
        public void printMRZReport(string mrzFiles, DataSet sourceDataSet, bool isPreview) { Print("printMRZReport", mrzFiles, sourceDataSet, isPreview); }
        public void PrintZPL(string printerName, string zplCode) { Print("PrintZPL", printerName, zplCode); }
        public void RunCommand(string command) { Print("RunCommand", command); }
        public void SendToStatusBar(string message) { Print("SendToStatusBar", message); }
        public void SetControlFocus(Panel panel, string controlName) { Print("SetControlFocus", panel, controlName); }
        public void setUIControlStyle(Panel panel, string controlName, string styleString) { Print("setUIControlStyle", panel, controlName, styleString); }
        public void SetLotSNFocus() { Print("SetLotSNFocus"); }
        public void SetNoLotScan(bool isNoLotScan) { Print("SetNoLotScan", isNoLotScan); }
        public void showDataWindow(DataSet yourDataSet, string parentFormText) { Print("showDataWindow", yourDataSet, parentFormText); }
        public void showMessage(string yourMessage, bool isWaring) { Print("showMessage", yourMessage, isWaring); }
        public void showSOP(string sopUrl) { Print("showSOP", sopUrl); }
        public void SpeechText(string text) { Print("SpeechText", text); }
        public void WinsockMsg(string MESTxnString) { Print("WinsockMsg", MESTxnString); }
        public void WriteToEventLog(int eventLogType, string parentFormText, string eventLog) { Print("WriteToEventLog", eventLogType, parentFormText, eventLog); }

        public void setDefaultValue(Panel panel, string parameterName, string parameterValue)
        {
            Print("setDefaultValue", panel, parameterName, parameterValue);
            parameterValues[parameterName] = parameterValue;
        }

        public string getParameterValue(Panel panel, string parameterName)
        {
            return parameterValues.ContainsKey(parameterName) ? parameterValues[parameterName] : "";
        }

        public void setParameterDataSet(Panel panel, string parameterName, DataSet parameterDataSet, string columnWidthName)
        {
            Print("setParameterDataSet", panel, parameterName, parameterDataSet, columnWidthName);
            parameterDataSets[parameterName] = parameterDataSet;
        }

        public DataSet getParameterDataSet(Panel panel, string parameterName)
        {
            return parameterDataSets.ContainsKey(parameterName) ? parameterDataSets[parameterName] : null;
        }

        /// <summary>
        /// Returns the stored value when isGet is true; else stores keyValue. Kept in registry.txt.
        /// </summary>
        public string GetSetRegistryInfomation(string keyName, string keyValue, bool isGet)
        {
            Dictionary<string, string> registry = File.Exists(registryFile)
                ? File.ReadAllLines(registryFile).Select(l => l.Split(new[] { '\t' }, 2)).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();
            if (isGet)
            {
                return registry.ContainsKey(keyName) ? registry[keyName] : "";
            }
            Print("GetSetRegistryInfomation", keyName, keyValue, isGet);
            registry[keyName] = keyValue;
            File.WriteAllLines(registryFile, registry.Select(p => p.Key + "\t" + p.Value));
            return keyValue;
        }

        public DataSet GetDataSetWithSQLString(string SQLString)
        {
            return Query(SQLString);
        }

        public string GetLotId()
        {
            return QueryValue("SELECT LotId FROM Lot WHERE IsCurrent = 1");
        }

        public DataSet GetLotDataSet()
        {
            return Query("SELECT * FROM Lot WHERE IsCurrent = 1");
        }

        public DataSet GetLotDataSets()
        {
            return Query("SELECT * FROM Lot");
        }

        public string GetWorkflowStepId()
        {
            return QueryValue("SELECT WorkflowStepId FROM Lot WHERE IsCurrent = 1");
        }

        public DataSet GetTabFieldValueSet()
        {
            return Query("SELECT * FROM TabField");
        }

        public string GetUIText(string owner, string module, string controlName, string defaultText)
        {
            return QueryValue("SELECT Text FROM UIText WHERE Owner = @p0 AND Module = @p1 AND ControlName = @p2", owner, module, controlName);
        }

        /// <summary>
        /// Copies the file into uploadFilePath under the upload folder and returns the new path.
        /// </summary>
        public string UploadFile(string filename, string safeFileName, string uploadFilePath)
        {
            Print("UploadFile", filename, safeFileName, uploadFilePath);
            string folder = Path.Combine(uploadFolder, uploadFilePath);
            Directory.CreateDirectory(folder);
            string target = Path.Combine(folder, safeFileName);
            File.Copy(filename, target, true);
            return target;
        }
    }
}
