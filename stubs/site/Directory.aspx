<%@ Page %>
<%@ Register TagPrefix="jump" Namespace="Jump.Umbraco.Controls" Assembly="Jump.Umbraco.Controls" %>
<jump:WindowsLogin DomainName="corp" AdUserName="svc" AdPassword="svc-pass" runat="server" />
