<%@ Page %>
<%@ Register TagPrefix="jump" Namespace="Jump.Umbraco.Controls" Assembly="Jump.Umbraco.Controls" %>
<jump:WindowsLogin runat="server" />
