/*
 * Holds the page's control references, the shared GenFunction helper and per-request values such
 * as the print status and selected bill. The constructor attaches Page_Load and sets the string
 * fields to defined defaults before any handler reads them.
 */
using Cylaza.Sysatro.CAS.Core;
public partial class LabResult_ResultPrintPreview : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {

    private System.Web.UI.WebControls.Label _LBLerror;
    private System.Web.UI.HtmlControls.HtmlGenericControl _divNoData;
    private System.Web.UI.HtmlControls.HtmlGenericControl _PrintAreaDiv;
    private System.Web.UI.HtmlControls.HtmlForm _form1;
    private GenFunction _genFun;
    private string Pagebrk;
    private string PrintStat;
    private string Billno;
    private string pdcode;
    private string bmcslno;
    private string showIntprtn;
    private System.DateTime FromDate;
    private System.DateTime ToDate;

    /// <summary>
    /// Page_Load is attached here by hand. PrintStat starts as "N" and the other strings start
    /// empty, so comparisons such as PrintStat == "D" never meet null.
    /// </summary>
    public LabResult_ResultPrintPreview() {
        this.Load += new System.EventHandler(Page_Load);
        _genFun = new GenFunction();
        PrintStat = "N";
        Billno = "";
        pdcode = "";
        bmcslno = "";
        showIntprtn = "";
    }

    protected virtual System.Web.UI.WebControls.Label LBLerror {
        get {
            return _LBLerror;
        }
        set {
            _LBLerror = value;
        }
    }

    protected virtual System.Web.UI.HtmlControls.HtmlGenericControl divNoData {
        get {
            return _divNoData;
        }
        set {
            _divNoData = value;
        }
    }

    protected virtual System.Web.UI.HtmlControls.HtmlGenericControl PrintAreaDiv {
        get {
            return _PrintAreaDiv;
        }
        set {
            _PrintAreaDiv = value;
        }
    }

    protected virtual System.Web.UI.HtmlControls.HtmlForm form1 {
        get {
            return _form1;
        }
        set {
            _form1 = value;
        }
    }

    /// <summary>
    /// The cast throws if the context profile is not a DefaultProfile.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance {
        get {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }
}
