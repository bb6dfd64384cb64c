// A plug-in script: run it with stubs/MesHost (see README). It calls Scripter from each job group.
using System;
using System.Data;
using Velleno.Base;

public class SampleScript
{
    public SystemAPI Scripter;

    public void ScriptLoad()
    {
        Scripter.SetParameterValue("Qty", "12");
        Console.WriteLine("Qty = " + Scripter.GetParameterValue("Qty"));
        // Stores the lot rows under the name Lots; ShowDataWindow further down reads them back by
        // that same name, so this store has to run first.
        Scripter.SetParameterDataSet("Lots", Scripter.GetLotDataSets());
        Scripter.SetControlFocus("txtQty");
        Scripter.SetControlStyle("txtQty", "BackColor=Yellow");
        Scripter.RunMethod("btnSave");

        Scripter.ShowMessage("Hello from the script");
        Scripter.ShowDataWindow(Scripter.GetParameterDataSet("Lots"));
        Scripter.ShowSOP("sop/packing.pdf");
        Scripter.SpeechText("Lot scanned");
        Scripter.SendToStatusBar("Ready");
        Scripter.ChangeProgressBar(10, 5);
        Scripter.OpenWebUrl("http://127.0.0.1/help");

        Console.WriteLine("UI text = " + Scripter.GetUIText("Save") + ", " + Scripter.GetUIText("Cancel", "取消"));

        Console.WriteLine("Lot = " + Scripter.GetLotId() + " at " + Scripter.GetWorkflowStepId());
        Console.WriteLine("Tab fields = " + Scripter.GetTabFieldValueSet().Tables[0].Rows.Count);
        Scripter.SetLotSNFocus();
        Scripter.SetNoLotScan(true);
        Scripter.SendMESTxnData("LOT-0001|PACK");

        // ds is kept because PrintMRZReport below prints from it; Tables[0] expects the query to
        // return a result table.
        DataSet ds = Scripter.GetSqlDataSet("SELECT LotId, Qty FROM Lot ORDER BY LotId");
        Console.WriteLine("SQL rows = " + ds.Tables[0].Rows.Count);

        Scripter.ActiveTab("Packing");
        Scripter.HideTab("Packing", false);
        Scripter.RunCommand("refresh");
        Scripter.PluginReset();

        // The read comes before the write, so the printed value is the one stored by the previous
        // run; the "s" pattern then stores a sortable year-month-day, T, time stamp.
        Console.WriteLine("Last run = " + Scripter.ReadRegistryKey(Scripter.ApplicationName, "LastRun"));
        Scripter.WriteRegistryKey(Scripter.ApplicationName, "LastRun", DateTime.Now.ToString("s"));

        Scripter.WriteToEventLog(EventLogType.Warning, "sample warning");
        // The string form passes the event type code itself: "1" is the value of
        // EventLogType.Normal.
        Scripter.WriteToEventLog("1", "sample note");

        Scripter.PrintZPL("ZebraLabel", "^XA^FDLOT-0001^FS^XZ");
        Scripter.PrintMRZReport("lot.mrz", ds, true);
        Console.WriteLine("Uploaded to " + Scripter.UploadFile("seed.sql", "seed.sql", "samples"));
        // PluginClose is the last call, after every other use of Scripter.
        Scripter.PluginClose();
    }
}
