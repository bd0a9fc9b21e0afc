/*
 * Sends JavaScript from the result print preview page to the browser. RunScript can wrap the code
 * in a jQuery ready handler, then registers it with ScriptManager under a key built from the
 * current time and a random number.
 */
using Cylaza.Sysatro.CAS.Core;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    private void RunScript(string Script, bool addScriptTag = false)
    {   
        if (addScriptTag)
        {
            // When addScriptTag is true, the code is wrapped to run once the DOM is ready.
            Script = "$(document).ready(function() {   " + Script + "});";
        }        
        // ScriptManager emits only the first block registered for a given type and key, so the key
        // varies per call. The final true makes ScriptManager add the script tags itself.
        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                                                DateTime.Now.ToString("yyyyMMddHHmmss") + Microsoft.VisualBasic.CompilerServices.Conversions.ToString(Microsoft.VisualBasic.VBMath.Rnd(1500)),
                                                  Script, true);
    }
}
