<%@ Page Language="C#" AutoEventWireup="false" Inherits="LabResult_ResultPrintPreview" EnableViewState="false" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Lab Result Print Preview</title>
    <style>
        body { font-family: Arial, sans-serif; margin: 0; }
        #PrintAreaDiv { margin: 0 auto; }
        #divNoData { padding: 20px; text-align: center; font-weight: bold; }
        @media print { #LBLerror { display: none; } }
    </style>
    <script type="text/javascript">
        function SetWidth() {
            var area = document.getElementById('PrintAreaDiv');
            if (area) area.style.width = Math.min(window.innerWidth || 800, 800) + 'px';
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePartialRendering="false" />
        <asp:Label ID="LBLerror" runat="server" Visible="false" ForeColor="Red"
            Text="A panic result of this report has not been viewed by the doctor yet: it is shown but not marked printed." />
        <div id="divNoData" runat="server" style="display:none">No data to print.</div>
        <div id="PrintAreaDiv" runat="server"></div>
    </form>
</body>
</html>
