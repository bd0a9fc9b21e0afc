<%-- Stand-in for the screens of the hospital system that sign the user in and open the print page:
     puts HoCode, UserCode, UserName and the DataTables PrintData, IndexData, SampleData (form fields,
     each written with WriteXml(..., XmlWriteMode.WriteSchema)) into Session, then redirects to
     ~/LabResult/ResultPrintPreview.aspx? + Go. --%>
<%@ Page Language="C#" EnableViewState="false" EnableSessionState="true" ValidateRequest="false" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        foreach (string key in new[] { "HoCode", "UserCode", "UserName" })
            if (Request[key] != null) Session[key] = Request[key];
        foreach (string key in new[] { "PrintData", "IndexData", "SampleData" })
        {
            if (Request.Form[key] == null) continue;
            var table = new System.Data.DataTable();
            table.ReadXml(new System.IO.StringReader(Request.Form[key]));
            Session[key] = table;
        }
        Response.Redirect("~/LabResult/ResultPrintPreview.aspx?" + Request["Go"]);
    }
</script>
