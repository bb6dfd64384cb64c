/*
 * Lets hosted scripts and plugins call back into a host plugin object without compiling against
 * it, and offers a few static helpers that talk to a data-center service or open links. SystemAPI
 * stores the host object in MESTxnPlugin and its panel in MESTxnPanel, and forwards most calls to
 * a host method of a fixed name by reflection. These forwarding methods swallow failures and
 * return a neutral value (nothing, null or ""), so a missing host method just does nothing.
 * ScriptExecute compiles C# source in memory, creates one type from the result, and gives the new
 * object this SystemAPI through its public Scripter field before calling its ScriptLoad.
 * MESTxnPlugin, and for panel-based calls MESTxnPanel, must be set before any forwarding method
 * can reach the host.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.Data;

namespace Velleno.Base
{
    /// <summary>
    /// Holds the host context as public fields and exposes the host's features through reflection,
    /// so scripts only need this class and not the host's own type.
    /// </summary>
    public class SystemAPI
    {
        public string ApplicationName;
        public string DocumentServerURL;
        public string LanguageId;
        public string MESTxnName;
        /// <summary>
        /// Passed as the first argument to the host's parameter, focus, style and button methods,
        /// so those calls act on this panel.
        /// </summary>
        public System.Windows.Forms.Panel MESTxnPanel;
        /// <summary>
        /// Target of every reflective call; while it is null, GetType throws inside each try and
        /// the method falls back to its default result.
        /// </summary>
        public object MESTxnPlugin;
        /// <summary>
        /// Overwritten by ScriptExecute with the version of the assembly that contains this class.
        /// </summary>
        public string OrBitScriptVersion;
        public string OrBitUserId;
        public string OrBitUserName;
        public string ParameterString;
        /// <summary>
        /// Used as the message-box caption in GetSqlDataSet, as the owner in two GetUIText
        /// overloads, and as a name passed to the host's data window and event log.
        /// </summary>
        public string ParentFormText;
        public string PlugInCommand;
        public string PlugInName;
        public string PluginServerURL;
        public string ResourceId;
        public string ResourceName;
        public string RightString;
        public string RptReportServerURL;
        public string WcfServerUrl;
        public EventLogType EventLogType;
        /// <summary>
        /// The parameter shadows the MESTxnName field, so the caller's value is what reaches the
        /// host.
        /// </summary>
        public void ActiveTab(string MESTxnName)
        {
            try
            {
                // InvokeMember here and in the other forwarding methods has no IgnoreCase flag, so
                // the host method name must match exactly, including the lower-case first letters
                // used by some calls below.
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("ActiveTab", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { MESTxnName });
            }
            catch { }
        }
        public void ChangeProgressBar(int maximum, int value)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("ChangeProgressBar", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { maximum, value });
            }
            catch { }
        }
        /// <summary>
        /// Returns the host's DataSet, or null when the call fails or the result cannot be cast to
        /// DataSet.
        /// </summary>
        public DataSet GetLotDataSet()
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                return (DataSet)t1.InvokeMember("GetLotDataSet", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { });
            }
            catch { return null; }
        }
        public DataSet GetLotDataSets()
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                return (DataSet)t1.InvokeMember("GetLotDataSets", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { });
            }
            catch { return null; }
        }
        /// <summary>
        /// Returns "" rather than null on failure, so callers can compare the result with ""
        /// without a null check.
        /// </summary>
        public string GetLotId()
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                return (string)t1.InvokeMember("GetLotId", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { });
            }
            catch { return ""; }
        }
        /// <summary>
        /// Calls the host's getParameterDataSet, with a lower-case g, passing the panel first.
        /// </summary>
        public DataSet GetParameterDataSet(string parameterName)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                return (DataSet)t1.InvokeMember("getParameterDataSet", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { MESTxnPanel, parameterName });
            }
            catch { return null; }
        }
        public string GetParameterValue(string parameterName)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                return (string)t1.InvokeMember("getParameterValue", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { MESTxnPanel, parameterName });
            }
            catch { return ""; }
        }
        /// <summary>
        /// Unlike the other getters, a failure here is shown to the user as a message box holding
        /// the full exception text, captioned with ParentFormText, and then null is returned.
        /// </summary>
        public DataSet GetSqlDataSet(string SQLString)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                return (DataSet)t1.InvokeMember("GetDataSetWithSQLString", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { SQLString });
            }
            catch (Exception e) { MessageBox.Show(e.ToString(), this.ParentFormText, MessageBoxButtons.OK, MessageBoxIcon.Hand); return null; }
        }
        public DataSet GetTabFieldValueSet()
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                return (DataSet)t1.InvokeMember("GetTabFieldValueSet", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { });
            }
            catch { return null; }
        }
        /// <summary>
        /// Looks the text up under the "[Public Text]" owner with no control name and "" as the
        /// default; if the trimmed result is empty, the module string itself is returned, e.g. a
        /// host answer of "  " gives back module.
        /// </summary>
        public string GetUIText(string module)
        {
            string s = this.GetUIText("[Public Text]", module, "", "").Trim();
            if (s == string.Empty)
            {
                return module;
            }
            return s;
        }
        /// <summary>
        /// Same "[Public Text]" lookup as above, but an empty trimmed result falls back to
        /// defaultText.
        /// </summary>
        public string GetUIText(string module, string defaultText)
        {
            string s = this.GetUIText("[Public Text]", module, "", defaultText).Trim();
            if (s == string.Empty)
            {
                return defaultText;
            }
            return s;
        }
        /// <summary>
        /// Uses the control's Name as the key and its current Text as the default; the result is
        /// not trimmed, so only an exactly empty string falls back to control.Text.
        /// </summary>
        public string GetUIText(string module, System.Windows.Forms.Control control)
        {
            string s = this.GetUIText(this.ParentFormText, module, control.Name, control.Text);
            if (s == string.Empty)
            {
                return control.Text;
            }
            return s;
        }
        /// <summary>
        /// Like the control overload, but with the name and default text given directly; an empty
        /// answer returns defaultText.
        /// </summary>
        public string GetUIText(string module, string controlName, string defaultText)
        {
            string s = this.GetUIText(this.ParentFormText, module, controlName, defaultText);
            if (s == string.Empty)
            {
                return defaultText;
            }
            return s;
        }
        /// <summary>
        /// Every other GetUIText overload ends here; a null host answer or any exception gives back
        /// defaultText, so the result is null only if defaultText is null.
        /// </summary>
        public string GetUIText(string owner, string module, string controlName, string defaultText)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                string s = (string)t1.InvokeMember("GetUIText", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { owner, module, controlName, defaultText });
                if (s != null)
                {
                    return s;
                }
                else
                {
                    return defaultText;
                }
            }
            catch
            {
                return defaultText;
            }
        }
        /// <summary>
        /// Returns "" when the host call fails.
        /// </summary>
        public string GetWorkflowStepId()
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                return (string)t1.InvokeMember("GetWorkflowStepId", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { });
            }
            catch { return ""; }
        }
        /// <summary>
        /// Passes the tab name and the hide flag through unchanged; what the flag does is up to the
        /// host.
        /// </summary>
        public void HideTab(string txnName, bool isHide)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("HideTab", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { txnName, isHide });
            }
            catch { }
        }
        /// <summary>
        /// Sets a field by name through InvokeMember with SetField; the value must be a string, and
        /// any failure is ignored.
        /// </summary>
        private void invokeMember(Type t, object o, string plugInVariable, string plugInValue)
        {
            try
            {
                t.InvokeMember(plugInVariable, BindingFlags.SetField, null, o, new object[] { plugInValue });
            }
            catch { }
        }
        /// <summary>
        /// Sets a public instance field by name to any object; GetField with no flags finds public
        /// fields only, and a missing field throws inside the try and is ignored.
        /// </summary>
        private void invokeMemberObj(Type t, object o, string plugInVariable, object plugInValue)
        {
            try
            {
                t.GetField(plugInVariable).SetValue(o, plugInValue);
            }
            catch { }
        }
        public void OpenWebUrl(string url)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("OpenIEURL", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { url });
            }
            catch { }
        }
        /// <summary>
        /// Asks the host to close the plugin; the host decides what that involves.
        /// </summary>
        public void PluginClose()
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("PluginClose", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { });
            }
            catch { }
        }
        public void PluginReset()
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("PluginReset", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { });
            }
            catch { }
        }
        public void PrintMRZReport(string mrzFiles, DataSet sourceDataSet, bool isPreview)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("printMRZReport", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { mrzFiles, sourceDataSet, isPreview });
            }
            catch { }
        }
        public void PrintZPL(string printerName, string zplCode)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("PrintZPL", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { printerName, zplCode });
            }
            catch { }
        }
        /// <summary>
        /// The ApplicationName parameter shadows the field of the same name; the host key is the
        /// two parts joined by a dot, e.g. "App" and "Port" give "App.Port".
        /// </summary>
        public string ReadRegistryKey(string ApplicationName, string keyName)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                // The host method both reads and writes; the true flag with an empty value selects
                // a read, while WriteRegistryKey passes false.
                return (string)t1.InvokeMember("GetSetRegistryInfomation", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { ApplicationName + "." + keyName, "", true });
            }
            catch { return ""; }
        }
        public void RunCommand(string command)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("RunCommand", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { command });
            }
            catch { }
        }
        /// <summary>
        /// The name is passed to the host's ButtonClick together with the panel, so a script can
        /// trigger a button handler by name.
        /// </summary>
        public void RunMethod(string methodName)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("ButtonClick", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { MESTxnPanel, methodName });
            }
            catch { }
        }
        /// <summary>
        /// Returns true once an object has been created from the compiled source; otherwise
        /// errorMessage holds the reason and the result is false.
        /// </summary>
        public bool ScriptExecute(string csScript, string scriptImportDll, out string errorMessage, out object scriptObject, bool isFM40)
        {
            errorMessage = "";
            // scriptObject starts as an empty string, not null, so after a failed compile it is
            // still a non-null value.
            scriptObject = "";
            this.OrBitScriptVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // scriptImportDll must not be null, because Trim runs here outside any try.
            scriptImportDll = scriptImportDll.Trim();
            CSharpCodeProvider o = new CSharpCodeProvider();
            CompilerParameters p = new CompilerParameters();
            // These references are always added, so scripts can use the standard data, forms, XML,
            // web, drawing and host-script assemblies without listing them.
            p.ReferencedAssemblies.Add("System.dll");
            p.ReferencedAssemblies.Add("System.Data.dll");
            p.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            p.ReferencedAssemblies.Add("System.Xml.dll");  //System.Xml.XmlDocument等
            p.ReferencedAssemblies.Add("OrBitScript.dll");
            p.ReferencedAssemblies.Add("System.Web.Services.dll");
            p.ReferencedAssemblies.Add("System.Web.dll");
            p.ReferencedAssemblies.Add("System.Drawing.dll");
            // The extra UI grid, chart and editor assemblies are referenced only when the first of
            // them is found in the current working directory; the others are assumed to sit beside
            // it.
            if (File.Exists("Infragistics2.Win.v9.1.dll"))
            {
                p.ReferencedAssemblies.Add("Infragistics2.Win.v9.1.dll");
                p.ReferencedAssemblies.Add("Infragistics2.Shared.v9.1.dll");
                p.ReferencedAssemblies.Add("Infragistics2.Excel.v9.1.dll");
                p.ReferencedAssemblies.Add("Infragistics2.Win.Misc.v9.1.dll");
                p.ReferencedAssemblies.Add("Infragistics2.Win.UltraWinChart.v9.1.dll");
                p.ReferencedAssemblies.Add("Infragistics2.Win.UltraWinEditors.v9.1.dll");
                p.ReferencedAssemblies.Add("Infragistics2.Win.UltraWinGrid.v9.1.dll");
                p.ReferencedAssemblies.Add("Infragistics2.Win.UltraWinGrid.ExcelExport.v9.1.dll");
                p.ReferencedAssemblies.Add("Infragistics2.Win.UltraWinTabControl.v9.1.dll");
            }
            // Extra references are read only when the list contains ".DLL" in any letter case; any
            // other text is ignored entirely.
            if (scriptImportDll.ToUpper().IndexOf(".DLL") > -1)
            {
                // Semicolons become commas and a trailing comma is added, so every entry ends with
                // a comma, e.g. "a.dll;b.dll" becomes "a.dll,b.dll,".
                scriptImportDll = scriptImportDll.Replace(";", ",") + ",";
                for (int i = 0; i < scriptImportDll.Length; i++)
                {
                    // Each pass takes the text before the first comma and drops it and the comma
                    // from the list, e.g. "a.dll,b.dll," yields a.dll and leaves "b.dll,", then
                    // yields b.dll and leaves "".
                    string scriptDll = scriptImportDll.Substring(0, scriptImportDll.IndexOf(","));
                    scriptImportDll = scriptImportDll.Substring(scriptImportDll.IndexOf(",") + 1);
                    // Blank entries and entries without ".DLL" are skipped.
                    if (scriptDll.Trim() != "" && scriptDll.ToUpper().IndexOf(".DLL") > -1)
                    {
                        p.ReferencedAssemblies.Add(scriptDll);
                    }
                }
            }
            // The assembly is loaded straight into this process and no output path is set.
            p.GenerateInMemory = true;
            CompilerResults r = o.CompileAssemblyFromSource(p, csScript);
            // Each compiler error adds its line number and text, e.g. two errors give "2 Errors:"
            // followed by two "Line: n - text" lines separated by CR LF.
            if (r.Errors.HasErrors)
            {
                string s = r.Errors.Count.ToString() + " Errors:";
                for (int x = 0; x < r.Errors.Count; x++)
                {
                    s = s + "\r\nLine: " + r.Errors[x].Line.ToString() + " - " + r.Errors[x].ErrorText;
                }
                errorMessage = s;
                o.Dispose();
                return false;
            }
            Assembly assembly = r.CompiledAssembly;
            string typeName = "";

            // Only the name of the last type returned by GetTypes is kept, so the source is
            // expected to define the class to run as its last or only type.
            foreach (Type t in assembly.GetTypes())
            {
                typeName = t.ToString();
            }
            // CreateInstance needs a public parameterless constructor; it returns null when the
            // type name is not found, which is checked next.
            scriptObject = assembly.CreateInstance(typeName);
            if (scriptObject == null)
            {
                errorMessage = "Error: Couldn't load class.";
                o.Dispose();
                return false;
            }
            // The script gets this SystemAPI through a public field named Scripter; if there is no
            // such field, the step is silently skipped.
            invokeMemberObj(scriptObject.GetType(), scriptObject, "Scripter", this);
            try
            {
                // ScriptLoad is matched ignoring case and called with no arguments; a missing
                // method or an exception thrown inside it is swallowed, so it does not change the
                // true result.
                scriptObject.GetType().InvokeMember("ScriptLoad", BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, scriptObject, null);
            }
            catch { }
            // The provider is disposed on each path before returning.
            o.Dispose();
            System.GC.Collect();
            return true;
        }
        /// <summary>
        /// Hands the string to the host's WinsockMsg method as it is.
        /// </summary>
        public void SendMESTxnData(string MESTxnString)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("WinsockMsg", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { MESTxnString });
            }
            catch { }
        }
        public void SendToStatusBar(string message)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("SendToStatusBar", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { message });
            }
            catch { }
        }
        /// <summary>
        /// Passes the panel along with the control name, so the host looks the control up on that
        /// panel.
        /// </summary>
        public void SetControlFocus(string controlName)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("SetControlFocus", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { MESTxnPanel, controlName });
            }
            catch { }
        }
        /// <summary>
        /// Calls the host's setUIControlStyle; the format of styleString is defined by the host.
        /// </summary>
        public void SetControlStyle(string controlName, string styleString)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("setUIControlStyle", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { MESTxnPanel, controlName, styleString });
            }
            catch { }
        }
        public void SetLotSNFocus()
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("SetLotSNFocus", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { });
            }
            catch { }
        }
        public void SetNoLotScan(bool isNoLotScan)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("SetNoLotScan", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { isNoLotScan });
            }
            catch { }
        }
        /// <summary>
        /// Passes "" as the column-width name.
        /// </summary>
        public void SetParameterDataSet(string parameterName, DataSet parameterDataSet)
        {
            SetParameterDataSet(parameterName, parameterDataSet, "");
        }
        /// <summary>
        /// Calls the host's setParameterDataSet with the panel, name, data and column-width name,
        /// in that order.
        /// </summary>
        public void SetParameterDataSet(string parameterName, DataSet parameterDataSet, string columnWidthName)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("setParameterDataSet", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { MESTxnPanel, parameterName, parameterDataSet, columnWidthName });
            }
            catch { }
        }
        /// <summary>
        /// Forwards to the host's setDefaultValue, which receives the panel, the parameter name and
        /// the value.
        /// </summary>
        public void SetParameterValue(string parameterName, string parameterValue)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("setDefaultValue", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { MESTxnPanel, parameterName, parameterValue });
            }
            catch { }
        }
        /// <summary>
        /// ParentFormText goes with the data so the host can label the window it shows.
        /// </summary>
        public void ShowDataWindow(DataSet yourDataSet)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("showDataWindow", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { yourDataSet, ParentFormText });
            }
            catch { }
        }
        /// <summary>
        /// Sends the message with the warning flag false.
        /// </summary>
        public void ShowMessage(string yourMessage)
        {
            ShowMessage(yourMessage, false);
        }
        public void ShowMessage(string yourMessage, bool isWaring)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("showMessage", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { yourMessage, isWaring });
            }
            catch { }
        }
        public void ShowSOP(string sopUrl)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("showSOP", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { sopUrl });
            }
            catch { }
        }
        /// <summary>
        /// text must not be null, because Trim runs before the try; blank or whitespace-only text
        /// is never sent to the host.
        /// </summary>
        public void SpeechText(string text)
        {
            if (text.Trim() != "")
            {
                try
                {
                    Type t1 = MESTxnPlugin.GetType();
                    t1.InvokeMember("SpeechText", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { text });
                }
                catch { }
            }
        }
        public string UploadFile(string filename, string safeFileName, string uploadFilePath)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                return (string)t1.InvokeMember("UploadFile", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { filename, safeFileName, uploadFilePath });
            }
            catch { return ""; }
        }
        /// <summary>
        /// Shares the host method with ReadRegistryKey; false selects a write of keyValue under
        /// "ApplicationName.keyName".
        /// </summary>
        public void WriteRegistryKey(string ApplicationName, string keyName, string keyValue)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                t1.InvokeMember("GetSetRegistryInfomation", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { ApplicationName + "." + keyName, keyValue, false });
            }
            catch { }
        }
        public void WriteToEventLog(EventLogType eventLogType, string eventLog)
        {
            try
            {
                Type t1 = MESTxnPlugin.GetType();
                // The enum goes to the host as its int value, followed by ParentFormText as the
                // source and then the log text.
                t1.InvokeMember("WriteToEventLog", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, MESTxnPlugin, new object[] { (int)eventLogType, ParentFormText, eventLog });
            }
            catch { }
        }
        /// <summary>
        /// Maps "1" to "6" onto Normal, Warning, Error, FatalError, TableChanged and Other; any
        /// other string, including " 1" or null, writes nothing.
        /// </summary>
        public void WriteToEventLog(string eventLogType, string eventLog)
        {
            if (eventLogType == "1")
            {
                WriteToEventLog(Velleno.Base.EventLogType.Normal, eventLog);
            }
            if (eventLogType == "2")
            {
                WriteToEventLog(Velleno.Base.EventLogType.Warning, eventLog);
            }
            if (eventLogType == "3")
            {
                WriteToEventLog(Velleno.Base.EventLogType.Error, eventLog);
            }
            if (eventLogType == "4")
            {
                WriteToEventLog(Velleno.Base.EventLogType.FatalError, eventLog);
            }
            if (eventLogType == "5")
            {
                WriteToEventLog(Velleno.Base.EventLogType.TableChanged, eventLog);
            }
            if (eventLogType == "6")
            {
                WriteToEventLog(Velleno.Base.EventLogType.Other, eventLog);
            }
        }
    }
}

/// <summary>
/// ApplicationUtils 
/// </summary>

namespace Velleno.Base.Utils
{
    /// <summary>
    /// Each method opens a fresh data-center service client for one call and shuts it down in
    /// finally.
    /// </summary>
    public class ApplicationUtils
    {
        /// <summary>
        /// Gets the help address from the service and opens it with the system's default handler
        /// for that name.
        /// </summary>
        public static void OpenApplicationHelpUrl(string ticket, string productName)
        {
            string fileUrl = "";
            Velleno.Base.DatacenterService.DatacenterServiceClient client = new Velleno.Base.DatacenterService.DatacenterServiceClient();
            try
            {
                fileUrl = client.GetApplicationHelpUrl(ticket, productName);
                System.Diagnostics.Process openHelpFile = new System.Diagnostics.Process();
                openHelpFile.StartInfo.FileName = fileUrl;
                openHelpFile.Start();
            }
            catch (System.Exception e)
            {
                // Only the message is kept in the new exception; the original exception type and
                // stack trace are not passed on.
                throw new System.Exception(e.Message);
            }
            finally
            {
                // A WCF client in the Faulted state throws on Close, so it is aborted instead;
                // every other state is closed normally.
                if (client.State == System.ServiceModel.CommunicationState.Faulted)
                    client.Abort();
                else
                    client.Close();
            }
        }

        /// <summary>
        /// Compares the service's latest version with productVersion and offers to open the
        /// download when they differ.
        /// </summary>
        public static void CheckApplicationRevision(string ticket, string productName, string productVersion)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            Velleno.Base.DatacenterService.DatacenterServiceClient client = new Velleno.Base.DatacenterService.DatacenterServiceClient();
            try
            {
                ds = client.GetApplicationNewRevisionFileDownUrl(ticket, productName);
                // Only a first table with exactly one row is acted on; zero or several rows end
                // the method silently.
                if (ds.Tables[0].Rows.Count == 1)
                {
                    // Column 1 holds the version, compared as an exact string, so "1.0" and
                    // "1.0.0" count as different.
                    if (ds.Tables[0].Rows[0][1].ToString() != productVersion)
                    {
                        // Asks a yes/no question; only Yes opens the download, and answering No
                        // does nothing.
                        if (System.Windows.Forms.MessageBox.Show("有新的版本,是否下载?", "Message", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            System.Diagnostics.Process openDocument = new System.Diagnostics.Process();
                            // Column 0 holds the address or path of the new revision, opened with
                            // the system's default handler.
                            openDocument.StartInfo.FileName = ds.Tables[0].Rows[0][0].ToString();
                            openDocument.Start();
                        }
                    }
                    else
                    {
                        // Shown when the versions match, telling the user the current version is
                        // already the latest.
                        System.Windows.Forms.MessageBox.Show("已经是最新版本!");
                    }
                }
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
            finally
            {
                if (client.State == System.ServiceModel.CommunicationState.Faulted)
                    client.Abort();
                else
                    client.Close();
            }
        }

        /// <summary>
        /// Reports this machine and user to the service; any failure, including failing to reach
        /// the service, is ignored, so this never throws to the caller.
        /// </summary>
        public static void ApplicationDataCollect(string ticket, string productName, string productVersion, bool isLogin) 
        {
            Velleno.Base.DatacenterService.DatacenterServiceClient client = new Velleno.Base.DatacenterService.DatacenterServiceClient();
            try
            {
                // All machine details are read from the ComputerUtils.Instance properties and sent
                // with the product, version and login flag.
                client.ApplicationCollect(productName, productVersion, ComputerUtils.Instance.AutoUserName, ComputerUtils.Instance.LoginUserName, ComputerUtils.Instance.CpuId, ComputerUtils.Instance.ProcessorCount.ToString(), ComputerUtils.Instance.Ip4Address, ComputerUtils.Instance.NetIP, ComputerUtils.Instance.NetStation, ComputerUtils.Instance.TotalPhysicalMemory, isLogin);
            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (client.State == System.ServiceModel.CommunicationState.Faulted)
                    client.Abort();
                else
                    client.Close();
            }
        }
    }
}

/// <summary>
/// Summary description for CommonUtils
/// </summary>

namespace Velleno.Base.Utils
{
    public class CommonUtils
    {
        public static void OpenUrlOrExe(string urlOrFilePath)
        {
            // Passes the string to Process.Start, so the shell chooses how to open it, whether it
            // is a URL, a document or a program.
            System.Diagnostics.Process.Start(urlOrFilePath);
        }
    }
}
