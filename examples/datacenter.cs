// A plug-in script for the Datacenter jobs: start stubs/DatacenterService first (see README).
using System;
using Velleno.Base;
using Velleno.Base.Utils;

public class DatacenterScript
{
    public SystemAPI Scripter;

    public void ScriptLoad()
    {
        ApplicationUtils.OpenApplicationHelpUrl("", "MesHost");
        ApplicationUtils.CheckApplicationRevision("", "MesHost", "0.9.0.0");
        ApplicationUtils.ApplicationDataCollect("", "MesHost", Scripter.OrBitScriptVersion, true);
        Console.WriteLine("Datacenter calls done");
    }
}
